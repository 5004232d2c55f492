using EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3
{
	/// <summary>
	/// Builders of the current (M3) document format.
	/// </summary>
	internal class DocumentBuildersRepository : XML.DocumentBuildersRepository
	{
		private static DocumentBuildersRepository m_Instance;

		protected DocumentBuildersRepository()
		{
		}

		public static DocumentBuildersRepository Instance
		{
			get { return m_Instance ?? (m_Instance = new DocumentBuildersRepository()); }
		}

		protected override IDocumentBuilder CreateObjectBuilder(string pTypeName)
		{
			switch (pTypeName)
			{
				case "Document": return new ObjectsBuilder.DocumentBuilder();
				case "Attachment": return new AttachmentBuilder();
				case "ColorPropertyValue": return new ColorPropertyValueBuilder();
				case "AbstractPropertySet": return new AbstractPropertySetBuilder();
				case "ListObjectWithProperties": return new ObjectWithPropertiesListBuilder();
				case "Flash": return new FlashBuilder();
				case "Video": return new VideoBuilder();
				case "ImageObject": return new ImageObjectBuilder();
				default: return base.CreateObjectBuilder(pTypeName);
			}
		}
	}
}
