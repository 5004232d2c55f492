using System.Collections.Generic;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.DocumentLoad.M2
{
	/// <summary>
	/// Loader of the older M2 document: unpacked as the current format, built by the M2 builders.
	/// </summary>
	internal sealed class DocumentLoad : M3.DocumentLoad
	{
		public override DocumentType Type
		{
			get { return DocumentType.Document_2_0; }
		}

		protected override Document Deserialize(DocumentLoadArgs pLoadArgs, string pXMLFileName, Dictionary<string, string> pFiles)
		{
			return DocumentDeserializer.Deserialize(pLoadArgs, pXMLFileName, pFiles);
		}
	}
}
