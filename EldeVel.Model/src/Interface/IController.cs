/*
 * Central controller over a document of pages. It exposes the current page and the page list,
 * zoom, undo and redo, object creation, auto-grouping per pen id, media playback on the current
 * page, and finding views. The Fire methods send out notices of model, selection, zoom, page-index
 * and document-load changes. IForm, the listener type that AddModelChangedListener takes, declares
 * matching callbacks for these notices. The controller is disposable, so its owner should dispose
 * it when done.
 */
using System;
using EldeVel.Model.Commands;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Utility;
using System.Drawing;
using System.Collections.Generic;
using System.IO;

namespace EldeVel.Model.Interface
{
    public interface IController : IDisposable
    {
        bool UpdateViewFocusOnActiveViewChange { get; set; }
        IView ActiveView { get; set; }
        MouseCursor CreationMouseCursor { get; set; }

        bool IsManipulationsAllowed { get; set; }
        bool CanExecuteLinkByDoubleClick { get; }

        /// <summary>
        /// Carries PageIndexChangedEventArgs, while FirePageIndexChanged takes the old and new
        /// indexes as two ints.
        /// </summary>
        event System.EventHandler<PageIndexChangedEventArgs> PageIndexChanged;

        event System.EventHandler<ModelChangedEventArgs> ModelChanged;

        /// <summary>
        /// Pen ids here are uint, the same type as IPerson.PersonID and the argument of
        /// IPersonManager.GetPersonByID.
        /// </summary>
        void AddLastObjectOfPageToAutoGroup(uint pPenId);
        void AddModelChangedListener(IForm pListener);
        void AddObjectToCheckAudioTimer(ObjectWithProperties pOwp);
        void AddPage(Page pNewPage, int pIndex);
        void AddToAutoGroup(ObjectWithProperties pObj, uint pPenId);
        bool CanRedo();
        bool CanUndo();
        /// <summary>
        /// CheckZoom and GetMaxZoom each have one form that takes a page index and one that takes
        /// none.
        /// </summary>
        void CheckZoom(int pPageIndex);
        void CheckZoom();
        void ClearAllSelections();
        void ClearDocument();
        /// <summary>
        /// Every creation method takes a PointF position. CreateFlash and CreateVideo return the
        /// new object, and the image and text methods return nothing.
        /// </summary>
        Flash CreateFlash(PointF pPosition, BGPageSource pSource);
        void CreateImage(ImageBlobSource pSource, PointF pPosition, float pScale);
        /// <summary>
        /// Text creation has two paths: this one takes a BGPageSource and a file name for a new
        /// attachment, and the next one reuses an existing Attachment.
        /// </summary>
        void CreateTextWithNewAttach(PointF pPosition, BGPageSource pSource, string pFileName);
        void CreateTextWithOldAttach(PointF pPosition, Attachment pSource);
        Video CreateVideo(PointF pPosition, BGPageSource pSource, MemoryStream pScreenShot);
        void DoAutoGroup(uint pPenId);
        void DoAutoGroup();
        /// <summary>
        /// CacheAutoGroup and RestoreAutoGroup take the same kind of pen id as the other auto-group
        /// methods.
        /// </summary>
        void CacheAutoGroup(uint pPenId);
        void RestoreAutoGroup(uint pPenId);
        void DropFromOtherPresenter(Page pPage);
        /// <summary>
        /// Each Fire method takes the data that goes with its notice: a Document, an ICommand, the
        /// page indexes, a Selection or the new zoom.
        /// </summary>
        void FireDocumentLoaded(Document pDocument);
        void FireModelChanged(ICommand pCommand);
        void FirePageIndexChanged(int pOldIndex, int pNewIndex);
        void FireSelectionChanged(Selection pSelection);
        void FireVideoMenuChanged(Selection pSelection);
        void FireZoomChanged(int pNewZoom);
        void FireZoomOptionsChanged();
        List<IView> GetAvailableViews();
        Page GetCurrentPage();
        int GetCurrentPageIndex();
        Document GetDocument();
        int GetMaxZoom(int pIndex);
        int GetMaxZoom();
        int GetMinZoom();
        Page GetPage(int pPageIndex);
        int GetPagesCount();
        /// <summary>
        /// The three overloads share the page index and the integer width and height. The longer
        /// ones add a redraw flag and then a print flag.
        /// </summary>
        Image GetThumbnailImage(int pPageIndex, int pWidth, int pHeight, bool pRedraw, bool pForPrint);
        Image GetThumbnailImage(int pPageIndex, int pWidth, int pHeight, bool pRedraw);
        Image GetThumbnailImage(int pPageIndex, int pWidth, int pHeight);
        IView GetViewForPage(Page pPage);
        /// <summary>
        /// Returns an untyped System.Delegate, so a caller must know its signature to call it, for
        /// example through IView.Invoke.
        /// </summary>
        System.Delegate GetwmHideShowDelegate();
        /// <summary>
        /// GetZoom returns uint, while SetZoom, GetMaxZoom and GetMinZoom use int, so comparing
        /// these values needs a cast.
        /// </summary>
        uint GetZoom();
        void MovePage(int pOldIndex, int pNewIndex);
        /// <summary>
        /// Audio pause and resume each have a form with no argument and a form scoped to one IView.
        /// </summary>
        void PauseAudioPlayback();
        void PauseAudioPlayback(IView pView);
        void Redo();
        void RemoveModelChangedListener(IForm pListener);
        void RemovePage(int pPageIndex);
        void ResumeAudioPlayback();
        void ResumeAudioPlayback(IView pView);
        /// <summary>
        /// ResumeCurPageMedia and StopCurPageMedia each also take an optional reason object.
        /// </summary>
        void ResumeCurPageMedia();
        void ResumeCurPageMedia(object pReason);
        void SetAllViewsMouseCursor(MouseCursor pMouseCursor);
        void SetAutoGroup(uint pPenId, bool pValue);
        void SetCurrentPage(int pPageNumber);
        void SetDocument(Document pDoc, int pPageIndex);
        void SetZoom(int pZoomK);
        void StopCurPageMedia();
        void StopCurPageMedia(object pReason);
        void Undo();
        void UnPinnAllViews();
        void UpdateView(IView pView);
        void UpdateViewForCommand(ICommand pCommand);
        void ZoomIn();
        void ZoomOut();

        /// <summary>
        /// Takes an integer Point, while most position parameters in this interface are PointF.
        /// </summary>
        IView GetViewForPoint(Point pPoint);
        void UpdateZoomMenu();
        void UpdateZoomMenu(int pPageIndex);
        bool GetInkDisableFileExistVal();
    }
}
