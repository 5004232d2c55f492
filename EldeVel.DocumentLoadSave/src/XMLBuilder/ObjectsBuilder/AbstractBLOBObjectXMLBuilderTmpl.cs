/*
 * Serializes objects that carry a binary source. The sealed entry first stores the source in the
 * zip through Utility.AddBlobSourceToZip, which hands back the original and temporary file names.
 * It then builds the element through a virtual overload that media builders extend. The element
 * starts with the common object properties and the blob hash; media objects add a loop flag and
 * the file names. The zip step gets progress up to 89, and element building gets 90 to 99.
 */
using System.Xml;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.XMLBuilder;
using EldeVel.Model;

using EldeVel.Model.Abstractions;


namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	internal abstract class AbstractBLOBObjectXMLBuilderTmpl<T> : ObjectWithPropertiesXMLBuilderTmpl<T>
		where T : Model.Abstractions.AbstractBLOBObject
	{
        #region public methods

        public sealed override XmlElement CreateElement(XMLBuilderArgs builderArgs, XmlNode parent, string elementName, T obj)
        {
            builderArgs.CurrSaveProgress = 0;

            var tmpBuilderArgs = builderArgs.GetLimitedBuilderArgs(89);
            string origFileName, tmpFileName;
            // The out names are passed on in the order tmpFileName, origFileName, matching the
            // parameters of the overload below.
            Utility.AddBlobSourceToZip(tmpBuilderArgs, obj.Source, out origFileName, out tmpFileName);

            builderArgs.CurrSaveProgress = 89 + 1;

            tmpBuilderArgs = builderArgs.GetLimitedBuilderArgs(89 + 9 + 1);
            var result = CreateElement(tmpBuilderArgs, parent, elementName, obj, tmpFileName, origFileName);

            builderArgs.CurrSaveProgress = 99 + 1;

            return result;
        }

		#endregion

        #region private methods

        protected virtual XmlElement CreateElement(XMLBuilderArgs builderArgs, XmlNode parent, string elementName,
            T obj, string tmpFileName, string origFileName)
		{
            // Here base is the properties builder's CreateElement, called non-virtually, so the
            // call does not loop back into the sealed override above.
            var result = base.CreateElement(builderArgs, parent, elementName, obj);
            // The object cast compares references, bypassing any == operator that Source's type
            // may define; a missing source passes null as the hash.
            BuildElement(builderArgs, result, "szBlobObjectHash", 
                    (object)obj.Source == null ? null : obj.Source.Hash);
			return result;
		}
        #endregion
    }

	internal abstract class BaseMediaObjectXMLBuilder<T> : AbstractBLOBObjectXMLBuilderTmpl<T>
        where T : Model.Drawn.BaseMediaObject
    {
        #region private methods

        protected override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, 
            T pObject, string pTmpFileName, string pOrigFileName)
        {
            // The element is built in five slices of 20: the base element with its hash takes 0 to
            // 19, followed by the loop flag, the file name and the two zip names.
            pBuilderArgs.CurrSaveProgress = 0;

            XMLBuilderArgs builderArgs = pBuilderArgs.GetLimitedBuilderArgs(19);
            
            XmlElement result = base.CreateElement(builderArgs, pParent, pElementName, pObject, pTmpFileName, pOrigFileName);

            pBuilderArgs.CurrSaveProgress = 20;
			builderArgs = pBuilderArgs.GetLimitedBuilderArgs(39);
            BuildElement(builderArgs, result, "m_bLoop", pObject.Loop);

            pBuilderArgs.CurrSaveProgress = 40;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(59);
            BuildElement(builderArgs, result, "m_pFileName", pObject.FileName);

			pBuilderArgs.CurrSaveProgress = 60;
			builderArgs = pBuilderArgs.GetLimitedBuilderArgs(79);
            // The temporary name is stored under m_pFileNameXML and the original name under
            // m_pFileNameXMLTemporary; a loader must read them with this same mapping.
            BuildElement(builderArgs, result, "m_pFileNameXML", pTmpFileName);

            pBuilderArgs.CurrSaveProgress = 80;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            BuildElement(builderArgs, result, "m_pFileNameXMLTemporary", pOrigFileName);

            pBuilderArgs.CurrSaveProgress = 100;

            return result;
        }

        #endregion
    }
}
