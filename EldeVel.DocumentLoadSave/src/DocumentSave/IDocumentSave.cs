/*
 * A saver contract tagged with a DocumentType: CanSave gives a yes/no test, and Save acts on the
 * same argument type.
 */
using System;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.DocumentSave
{
	public interface IDocumentSave
	{
		DocumentType Type { get; }

		void Save(DocumentSaveArgs pSaveArgs);
		bool CanSave(DocumentSaveArgs pSaveArgs);
	}
}
