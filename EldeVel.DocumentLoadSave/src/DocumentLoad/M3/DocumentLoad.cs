using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.DocumentLoad.M3
{
	/// <summary>
	/// Loader of the current document format: a zip holding Document.xml and the objects' files,
	/// unpacked into a new folder of the temporary directory before the XML is built.
	/// </summary>
	internal class DocumentLoad : BaseDocumentLoad
	{
		internal const string XmlEntryName = "Document.xml";

		public override DocumentType Type
		{
			get { return DocumentType.Document_4_0; }
		}

		public override Document Load(DocumentLoadArgs pLoadArgs)
		{
			try
			{
				pLoadArgs.CurrLoadProgress = 0;
				CheckLoadParams(pLoadArgs);
				if (pLoadArgs.CheckFileOpened && Utility.CheckIfAlreadyLoaded(pLoadArgs.FileName, true))
				{
					Utility.ReleaseMutex();
					throw new AlreadyLoadedException("This file is already loaded");
				}
				Utility.ReleaseMutex();
				Utility.CorrectFileMappings(pLoadArgs.FileName);
				Dictionary<string, string> files;
				string xmlFileName = Extract(pLoadArgs, out files);
				pLoadArgs.CurrLoadProgress = 30;
				Document document = Deserialize(pLoadArgs, xmlFileName, files);
				document.Filename = pLoadArgs.FileName;
				return document;
			}
			finally
			{
				pLoadArgs.CurrLoadProgress = 100;
			}
		}

		protected virtual Document Deserialize(DocumentLoadArgs pLoadArgs, string pXMLFileName, Dictionary<string, string> pFiles)
		{
			return DocumentDeserializer.Deserialize(pLoadArgs, pXMLFileName, pFiles);
		}

		public override bool CanLoad(DocumentLoadArgs pLoadArgs)
		{
			string ext = Path.GetExtension(pLoadArgs.FileName ?? string.Empty);
			return string.Equals(ext, EBConfigManager.Instance().GetProperties().PEBXextension, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(ext, GlobalSettings.GITEMExtension, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(ext, GlobalSettings.PWBExtension, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Unpacks the document and maps each unpacked file's name to its path. A file that is no
		/// zip, or lacks the document entry, is reported as DocumentLoadException.
		/// </summary>
		private static string Extract(DocumentLoadArgs pLoadArgs, out Dictionary<string, string> pFiles)
		{
			string dir = Path.Combine(pLoadArgs.TempDir ?? EBConfigManager.Instance().GetProperties().TempDirectory, Path.GetRandomFileName());
			pFiles = new Dictionary<string, string>();
			string xmlFileName = null;
			try
			{
				using (ZipArchive zip = ZipFile.OpenRead(pLoadArgs.FileName))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						string name = entry.FullName.Replace('\\', '/');
						string path = Path.Combine(dir, name.Replace('/', Path.DirectorySeparatorChar));
						Directory.CreateDirectory(Path.GetDirectoryName(path));
						entry.ExtractToFile(path, true);
						if (name == XmlEntryName)
							xmlFileName = path;
						else
							pFiles[Path.GetFileName(path)] = path;
					}
				}
			}
			catch (InvalidDataException ex)
			{
				throw new DocumentLoadException(string.Format("File '{0}' is damaged", pLoadArgs.FileName), ex);
			}
			if (xmlFileName == null)
				throw new DocumentLoadException(string.Format("File '{0}' holds no document", pLoadArgs.FileName));
			return xmlFileName;
		}
	}
}
