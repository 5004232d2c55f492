/*
 * Serializes markers as the common object properties followed by an Objects element holding the
 * marker's points. Each of the two parts takes half of the progress.
 */
using System.Xml;
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	internal abstract class BaseMarkerXMLBuilder<T> : ObjectWithPropertiesXMLBuilderTmpl<T>
		where T : BaseMarker
	{
        #region public methods

        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, T pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;

            XMLBuilderArgs builderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);

            XmlElement result = base.CreateElement(builderArgs, pParent, pElementName, pObject);

            pBuilderArgs.CurrSaveProgress = 50;
			builderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            // The cast to object sends Points through the repository lookup by runtime type
            // instead of through any typed overload.
            BuildElement(builderArgs, result, "Objects", (object)pObject.Points);

            pBuilderArgs.CurrSaveProgress = 100;

            return result;
        }

        #endregion
    }
}
