namespace EldeVel.DocumentLoadSave.DocumentLoad
{
	/// <summary>
	/// Result codes of Utility.LoadDocument.
	/// </summary>
	public enum EDocumentLoadResults
	{
		DOCUMENT_LOAD_SUCCESSFUL = 0,
		DOCUMENT_LOAD_INVALID_FILE = -1,
		DOCUMENT_LOAD_FAILED = -2,
		DOCUMENT_LOAD_ACCESS_DENIED = -3
	}
}
