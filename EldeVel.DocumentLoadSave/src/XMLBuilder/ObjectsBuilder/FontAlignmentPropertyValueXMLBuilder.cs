/*
 * Writes a font alignment property value as the base element plus an Align child. The caller's
 * progress moves 0, 50, 100, and the two steps get args limited to 49 and 99.
 */
using EldeVel.Model.Property;
using System.Xml;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder {
	internal sealed class FontAlignmentPropertyValueXMLBuilder: AbstractPropertyValueXMLBuilder<FontAlignmentPropertyValue> {

		public override XmlElement CreateElement (XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, FontAlignmentPropertyValue pObject)
		{
			pBuilderArgs.CurrSaveProgress = 0;

			XMLBuilderArgs currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
			XmlElement rootElement = base.CreateElement (currBuilderArgs, pParent, pElementName, pObject);

			pBuilderArgs.CurrSaveProgress = 50;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
			BuildElement (currBuilderArgs, rootElement, "Align", pObject.Align);

			pBuilderArgs.CurrSaveProgress = 100;

			return rootElement;
		}
	}
}
