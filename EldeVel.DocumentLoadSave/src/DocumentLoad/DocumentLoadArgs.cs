using System;

namespace EldeVel.DocumentLoadSave.DocumentLoad
{
	/// <summary>
	/// Arguments of a document load: the file, whether an already loaded file is refused, the
	/// temporary directory the document is unpacked into, and the load progress.
	/// </summary>
	public sealed class DocumentLoadArgs
	{
		private decimal m_CurrLoadProgress;

		public DocumentLoadArgs(string pFileName) : this(pFileName, true, null)
		{
		}

		public DocumentLoadArgs(string pFileName, bool pCheckFileOpened, string pTempDir)
		{
			FileName = pFileName;
			CheckFileOpened = pCheckFileOpened;
			TempDir = pTempDir;
		}

		public event EventHandler<ProgressEventArgs> LoadProgress;

		public string FileName { get; private set; }

		public bool CheckFileOpened { get; private set; }

		public string TempDir { get; set; }

		public decimal CurrLoadProgress
		{
			get { return m_CurrLoadProgress; }
			set
			{
				m_CurrLoadProgress = value;
				LoadProgress?.Invoke(this, new ProgressEventArgs((int)value));
			}
		}
	}
}
