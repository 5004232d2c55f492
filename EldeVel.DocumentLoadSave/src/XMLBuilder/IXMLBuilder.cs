/*
 * Contract for producing an XmlElement named pElementName from an object, given the parent node.
 */
using System.Xml;
namespace EldeVel.DocumentLoadSave.XMLBuilder
{
	internal interface IXMLBuilder
	{
		XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, object pObject);
	}
}
