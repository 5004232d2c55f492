/*
 * Writes a color property value as the base element plus one child for each byte channel, in the
 * order A, R, G, B. The caller's progress goes 0, 20, 40, 60, 80, 100, and each step gets args
 * from GetLimitedBuilderArgs ending at the next mark minus one.
 */
using EldeVel.Model.Property;
using System.Xml;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder {
	internal sealed class ColorPropertyValueXMLBuilder: AbstractPropertyValueXMLBuilder<ColorPropertyValue> {

		public override XmlElement CreateElement (XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, ColorPropertyValue pObject)
		{
			pBuilderArgs.CurrSaveProgress = 0;

			XMLBuilderArgs currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(19);
			XmlElement rootElement = base.CreateElement (currBuilderArgs, pParent, pElementName, pObject);

			pBuilderArgs.CurrSaveProgress = 20;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(39);
			// Each channel is written separately from the Color value, so a reader must rebuild
			// the color from all four children.
			BuildElement (currBuilderArgs, rootElement, "A", pObject.Color.A);

			pBuilderArgs.CurrSaveProgress = 40;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(59);
			BuildElement (currBuilderArgs, rootElement, "R", pObject.Color.R);

			pBuilderArgs.CurrSaveProgress = 60;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(79);
			BuildElement (currBuilderArgs, rootElement, "G", pObject.Color.G);

			pBuilderArgs.CurrSaveProgress = 80;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
			BuildElement (currBuilderArgs, rootElement, "B", pObject.Color.B);

			pBuilderArgs.CurrSaveProgress = 100;

			return rootElement;
		}
	}
}
