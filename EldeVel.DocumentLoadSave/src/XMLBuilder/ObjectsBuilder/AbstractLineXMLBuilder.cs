/*
 * Writes an abstract line as an XML element: the base element comes first, then Point1 and Point2
 * children. The caller's progress moves through 0, 33, 66 and 100, and each step gets args from
 * GetLimitedBuilderArgs with the next mark minus one (32, 65, 99).
 */
using EldeVel.Model.Abstractions;
using System.Xml;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder {
	internal sealed class AbstractLineXMLBuilder : AbstractObjectXMLBuilderTmpl<AbstractLine> {

		public override XmlElement CreateElement (XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, AbstractLine pObject)
		{
			pBuilderArgs.CurrSaveProgress = 0;

			// Progress is set on the caller's args, and the nested call gets limited args.
			XMLBuilderArgs currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(32);
			XmlElement rootElement = base.CreateElement (currBuilderArgs, pParent, pElementName, pObject);

			pBuilderArgs.CurrSaveProgress = 33;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(65);
			BuildElement (currBuilderArgs, rootElement, "Point1", pObject.Point1);

			pBuilderArgs.CurrSaveProgress = 66;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
			BuildElement (currBuilderArgs, rootElement, "Point2", pObject.Point2);

			pBuilderArgs.CurrSaveProgress = 100;

			return rootElement;
		}
	}
}
