/*
 * Receives Windows Forms drag-and-drop events together with the view they happened on. IAction
 * extends this interface, and IView registers listeners through AddDragDropListener.
 */
using System.Windows.Forms;

namespace EldeVel.Model.Interface
{
    public interface IDragDropListener
    {
        void DragDrop_list(IView view, object sender, DragEventArgs e);
        void DragEnter_list(IView view, object sender, DragEventArgs e);
        void DragLeave_list(IView view, object sender, System.EventArgs e);
        void DragOver_list(IView view, object sender, DragEventArgs e);
    }
}
