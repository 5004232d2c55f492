using System;
using System.IO;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.DocumentLoad.IPB
{
	/// <summary>
	/// Reader of the binary backup file (IPB) that the IPB loader hands a new document to. The file
	/// holds the same PB header, slides and strokes that the binary IPS builder reads.
	/// </summary>
	internal static class UnmPNSFile
	{
		/// <returns>0 when the file was read into pDocument, -1 otherwise.</returns>
		public static int UnmReadIPBFile(string pFileName, Document pDocument)
		{
			try
			{
				Document read;
				using (FileStream stream = new FileStream(pFileName, FileMode.Open, FileAccess.Read))
					read = DocumentBuilder.Bin.IPS.DocumentBuilder.Build(stream);
				pDocument.Pages = read.Pages;
				return 0;
			}
			catch (DocumentBuilderException)
			{
				return -1;
			}
			catch (IOException)
			{
				return -1;
			}
		}
	}
}
