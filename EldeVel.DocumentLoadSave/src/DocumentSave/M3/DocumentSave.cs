using System.IO;
using DotZLib;

namespace EldeVel.DocumentLoadSave.DocumentSave.M3
{
	/// <summary>
	/// Saver of the current document format: the objects' files and Document.xml in one zip.
	/// </summary>
	internal sealed class DocumentSave : BaseDocumentSave
	{
		public override DocumentType Type
		{
			get { return DocumentType.Document_4_0; }
		}

		public override void Save(DocumentSaveArgs pSaveArgs)
		{
			try
			{
				pSaveArgs.CurrSaveProgress = 0;
				CheckSaveParams(pSaveArgs);
				MakeDocumentInfo(pSaveArgs);
				pSaveArgs.CurrSaveProgress = 2;
				using (ZipWriter zip = new ZipWriter(pSaveArgs.FileName))
				{
					MemoryStream xml = new MemoryStream();
					DocumentSerializer.Serialize(zip, xml, pSaveArgs);
					zip.AddEntry(new ZipEntry(DocumentLoad.M3.DocumentLoad.XmlEntryName));
					zip.Write(xml.GetBuffer(), 0, (int)xml.Length);
				}
				pSaveArgs.CurrSaveProgress = 97;
				if (pSaveArgs.CorrectFileMapping)
					Utility.CorrectFileMappings(pSaveArgs.FileName);
			}
			finally
			{
				pSaveArgs.CurrSaveProgress = 100;
			}
		}

		public override bool CanSave(DocumentSaveArgs pSaveArgs)
		{
			return true;
		}
	}
}
