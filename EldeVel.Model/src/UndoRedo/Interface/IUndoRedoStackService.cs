/*
 * Looks up an IUndoRedoStack for each Page and prepares a new Document.
 */
namespace EldeVel.Model.UndoRedo.Interface
{
	public interface IUndoRedoStackService
	{
		IUndoRedoStack GetStack( Page page );

		bool HasStack( Page page );

		void InitNewDocument( Document document );
	}
}
