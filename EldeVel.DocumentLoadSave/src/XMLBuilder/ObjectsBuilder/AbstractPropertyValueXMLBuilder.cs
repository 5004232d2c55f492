/*
 * Writes a property value as an element holding its Type, followed by an OnlyOnce element that is
 * always true. The first half takes progress 0 to 49 and the second 50 to 99.
 */
using System;
using System.Xml;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	internal abstract class AbstractPropertyValueXMLBuilder<T> : BaseXMLBuilderTmpl<T>
		where T : AbstractPropertyValue
	{
        #region public methods

        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, T pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;

			XMLBuilderArgs builderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
            XmlElement result = base.CreateElement(builderArgs, pParent, pElementName, pObject);

            // Type uses the same limited args as the base element and shares its slice up to 49.
            BuildElement(builderArgs, result, "Type", pObject.Type);

            pBuilderArgs.CurrSaveProgress = 49 + 1;

            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(49 + 49 + 1);
            BuildElement(builderArgs, result, "OnlyOnce", true);

			pBuilderArgs.CurrSaveProgress = 99 + 1;

			return result;
		}

        #endregion
    }
}
