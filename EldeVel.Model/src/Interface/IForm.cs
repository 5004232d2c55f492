/*
 * Listener for controller notices: model changes from a command or a selection, zoom and
 * page-index changes, view-rectangle changes, drops from another presenter, and document loads.
 */
using System.Drawing;


using EldeVel.Utility;
using EldeVel.Model;
using EldeVel.Model.Commands;


namespace EldeVel.Model.Interface
{
    public interface IForm
    {
        void ModelChanged(ICommand command);
        void ZoomChanged(int newZoom);
        void ZoomOptionsChanged();
        void ModelChanged(Selection selection);
        /// <summary>
        /// newPageIndex comes before oldPageIndex, the reverse of the argument order in
        /// IController.FirePageIndexChanged.
        /// </summary>
        void PageIndexChanged(object sender, int newPageIndex, int oldPageIndex);
        void CheckVideoMenu(Selection selection);
        void ViewRectangleChangedListener(object owner, RectangleF newRect);
        void DropFromOtherPresenter(object sender, Page fromPage);
        void DocumentLoaded(object pSender, Document pDocument);
    }
}
