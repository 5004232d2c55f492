using System.Xml;
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	/// <summary>
	/// Writes the image's name in the zip and, when that name had to be replaced, its original
	/// name, as the M3 image builder reads them.
	/// </summary>
	internal sealed class ImageObjectXMLBuilder : AbstractBLOBObjectXMLBuilderTmpl<ImageObject>
	{
		protected override XmlElement CreateElement(XMLBuilderArgs builderArgs, XmlNode parent, string elementName,
			ImageObject obj, string tmpFileName, string origFileName)
		{
			XmlElement result = base.CreateElement(builderArgs, parent, elementName, obj, tmpFileName, origFileName);
			BuildElement(builderArgs, result, "m_FileName", tmpFileName);
			BuildElement(builderArgs, result, "m_FileNameTemporary", origFileName);
			return result;
		}
	}
}
