using System;
using EldeVel.DocumentLoadSave.XMLBuilder.Clipboard.ObjectsBuilder;

namespace EldeVel.DocumentLoadSave.XMLBuilder.Clipboard
{
	/// <summary>
	/// Writers of the clipboard format: the M3 writers, with images and attachments written by
	/// the names of their files rather than into a zip.
	/// </summary>
	internal sealed class XMLBuildersRepository : DocumentLoadSave.XMLBuilder.XMLBuildersRepository
	{
		private static XMLBuildersRepository m_instance;

		private XMLBuildersRepository()
		{
		}

		public static XMLBuildersRepository Instance
		{
			get { return m_instance ?? (m_instance = new XMLBuildersRepository()); }
		}

		public override IXMLBuilder GetXMLBuilder(Type pType)
		{
			return GetXMLBuilder(DocumentLoadSave.M3.ModelTypes.Instance.GetXMLElementName(pType));
		}

		protected override IXMLBuilder CreateXMLBuilder(string pTypeName)
		{
			switch (pTypeName)
			{
				case "ImageObject": return new ImageObjectXMLBuilder();
				case "Attachment": return new AttachmentXMLBuilder();
				default: return base.CreateXMLBuilder(pTypeName);
			}
		}
	}
}
