using EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2
{
	/// <summary>
	/// Builders of the older M2 document format: the common builders with the M2 versions of the
	/// objects whose markup changed.
	/// </summary>
	internal sealed class DocumentBuildersRepository : XML.DocumentBuildersRepository
	{
		private static DocumentBuildersRepository m_Instance;

		private DocumentBuildersRepository()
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
				case "Pen": return new PenBuilder();
				case "Highliter": return new HighliterBuilder();
				case "Video": return new VideoBuilder();
				case "ImageObject": return new ImageObjectBuilder();
				default: return base.CreateObjectBuilder(pTypeName);
			}
		}
	}
}
