/*
 * A loader contract tagged with a DocumentType: CanLoad gives a yes/no test on the arguments, and
 * Load returns a Document.
 */
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.DocumentLoad
{
	public interface IDocumentLoad
	{
		DocumentType Type { get; }

		Document Load(DocumentLoadArgs pLoadArgs);
		bool CanLoad(DocumentLoadArgs pLoadArgs);
	}
}
