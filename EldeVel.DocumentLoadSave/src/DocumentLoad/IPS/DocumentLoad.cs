using System;
using System.IO;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.DocumentLoad.IPS
{
	/// <summary>
	/// Loader of the binary IPS document, read by the binary IPS document builder.
	/// </summary>
	internal sealed class DocumentLoad : BaseDocumentLoad
	{
		public override DocumentType Type
		{
			get { return DocumentType.IPS; }
		}

		public override Document Load(DocumentLoadArgs pLoadArgs)
		{
			try
			{
				pLoadArgs.CurrLoadProgress = 0;
				CheckLoadParams(pLoadArgs);
				using (FileStream stream = new FileStream(pLoadArgs.FileName, FileMode.Open, FileAccess.Read))
				{
					Document document = DocumentBuilder.Bin.IPS.DocumentBuilder.Build(stream);
					document.Filename = pLoadArgs.FileName;
					return document;
				}
			}
			finally
			{
				pLoadArgs.CurrLoadProgress = 100;
			}
		}

		public override bool CanLoad(DocumentLoadArgs pLoadArgs)
		{
			return !string.IsNullOrEmpty(pLoadArgs.FileName)
				&& ".ips".Equals(Path.GetExtension(pLoadArgs.FileName), StringComparison.OrdinalIgnoreCase);
		}
	}
}
