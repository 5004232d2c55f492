using System;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.DocumentSave
{
	/// <summary>
	/// Arguments of a document save: the document, the target file, whether the file mapping that
	/// marks the file as loaded follows the saved name, the temporary directory and the progress.
	/// </summary>
	public sealed class DocumentSaveArgs
	{
		private decimal m_CurrSaveProgress;

		public DocumentSaveArgs(Document pDocument, string pFileName) : this(pDocument, pFileName, true)
		{
		}

		public DocumentSaveArgs(Document pDocument, string pFileName, bool pCorrectFileMapping) : this(pDocument, pFileName, pCorrectFileMapping, null)
		{
		}

		public DocumentSaveArgs(Document pDocument, string pFileName, bool pCorrectFileMapping, string pTempDir)
		{
			Document = pDocument;
			FileName = pFileName;
			CorrectFileMapping = pCorrectFileMapping;
			TempDir = pTempDir;
		}

		public event EventHandler<ProgressEventArgs> SaveProgress;

		public Document Document { get; private set; }

		public string FileName { get; private set; }

		public bool CorrectFileMapping { get; private set; }

		public string TempDir { get; private set; }

		public decimal CurrSaveProgress
		{
			get { return m_CurrSaveProgress; }
			set
			{
				m_CurrSaveProgress = value;
				SaveProgress?.Invoke(this, new ProgressEventArgs((int)value));
			}
		}
	}
}
