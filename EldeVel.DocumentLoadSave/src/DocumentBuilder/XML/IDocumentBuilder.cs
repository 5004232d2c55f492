/*
 * Builds a model object from an XML node; callers receive an object and must cast it.
 */
using System.Xml;
namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML
{
	internal interface IDocumentBuilder
	{
		object BuildObject(DocumentBuilderArgs pBuilderArgs, XmlNode node);
	}
}
