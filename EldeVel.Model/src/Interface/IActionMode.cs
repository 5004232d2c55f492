/*
 * An action mode with begin and end hooks, handlers for alternative and double clicks,
 * drag-and-drop handlers that receive the view involved, and an action-processing step.
 */
using System.Windows.Forms;

namespace EldeVel.Model.Interface
{
    public interface IActionMode
    {
        void BeginAction();
        void EndAction();
        void HandleAlternativeClick();
        void HandleDoubleClick();
        void HandleDragDrop(DragEventArgs e, IView view);
        void HandleDragLeave(System.EventArgs e, IView view);
        void HandleDragEnter(DragEventArgs e, IView view);
        void HandleDragOver(DragEventArgs e, IView view);
        void ProcessAction();
    }
}
