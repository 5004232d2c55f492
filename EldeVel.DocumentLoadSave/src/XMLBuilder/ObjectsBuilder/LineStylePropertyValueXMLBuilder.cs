/*
 * Extends the property-value layout, Type and OnlyOnce, with a Style element. The inherited output
 * takes progress 0 to 49 and Style takes 50 to 99.
 */
using System.Xml;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	internal sealed class LineStylePropertyValueXMLBuilder : AbstractPropertyValueXMLBuilder<LineStylePropertyValue>
	{
        #region public methods

        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, LineStylePropertyValue pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;

            XMLBuilderArgs builderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
            // The base call resets the limited args' own progress to 0 and runs its two slices
            // inside this call's first half.
            XmlElement result = base.CreateElement(builderArgs, pParent, pElementName, pObject);

            pBuilderArgs.CurrSaveProgress = 49 + 1;

            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(49 + 49 + 1);
			BuildElement(builderArgs, result, "Style", pObject.Style);

			pBuilderArgs.CurrSaveProgress = 99 + 1;

			return result;
		}

        #endregion
    }
}
