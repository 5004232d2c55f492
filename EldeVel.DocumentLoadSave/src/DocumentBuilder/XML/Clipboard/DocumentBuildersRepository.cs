using EldeVel.DocumentLoadSave.DocumentBuilder.XML.Clipboard.ObjectsBuilder;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.Clipboard
{
	/// <summary>
	/// Builders of the clipboard format: the M3 builders, with the media objects read from the
	/// files the clipboard names.
	/// </summary>
	internal sealed class DocumentBuildersRepository : M3.DocumentBuildersRepository
	{
		private static DocumentBuildersRepository m_Instance;

		private DocumentBuildersRepository()
		{
		}

		public static new DocumentBuildersRepository Instance
		{
			get { return m_Instance ?? (m_Instance = new DocumentBuildersRepository()); }
		}

		protected override IDocumentBuilder CreateObjectBuilder(string pTypeName)
		{
			switch (pTypeName)
			{
				case "Flash": return new FlashBuilder();
				case "ImageObject": return new ImageObjectBuilder();
				default: return base.CreateObjectBuilder(pTypeName);
			}
		}
	}
}
