/*
 * Engine for drawing pages and hit-testing them in views. It paints a page into a view's Graphics
 * within a clip rectangle, and draws pages to images or bitmaps at a target size given relative to
 * an original size. It refreshes a view after a page changes, optionally with an update region and
 * an optimize flag. It also answers hit tests at a world point for markers, icons, widgets, media
 * and figures. It is disposable.
 */
using System;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;
using System.Drawing;
using System.Collections.Generic;

namespace EldeVel.Model.Interface
{
    public interface IEngine : IDisposable
    {
        bool CanPaint { get; set; }

        void DrawPoint(IView pControl, Point p);
        void SetPage(Page pPage);
        void OnPaint(IView pControl, Page pPage, Graphics pGraphics, Rectangle pClip);
        /// <summary>
        /// ToImage draws into a Graphics that the caller supplies, while ToImageEx and
        /// ToTransparentBitmap return a new image. Each of them takes both the target and the
        /// original width and height.
        /// </summary>
        void ToImage(Page pPage, Graphics pGraphics, int pWidth, int pHeight, int pOriginalWidth, int pOriginalHeight, bool pIsTransparent);

        Image ToImageEx(Page pPage, int width, int height, int originalWidth, int originalHeight, bool transparent);
        Image ToImageEx(Page pPage, int width, int height, int originalWidth, int originalHeight, bool transparent, bool resetZoom);
        Bitmap ToTransparentBitmap(Page pPage, int width, int height, int originalWidth, int originalHeight);

        void OnUpdatePage(IView control, Page pPage);
        /// <summary>
        /// Four overloads combine an optional update Region with an optional optimize flag.
        /// </summary>
        void OnUpdatePage(IView pControl, Page pPage, bool bOptimize);
        void OnUpdatePage(IView pControl, Page pPage, Region pUpdateRegion, bool bOptimize);
        void OnUpdatePage(IView control, Page pPage, Region updateRegion);
        void OnResize(IView control, Page pPage);
        void OnNewZoomK(float newZoomK);

        void DrawSelectionRectangle(IView pControl, PointF pStart, PointF pEnd, bool pRedrawBackground, Page pParent);
        void InvalidateRegion(IView pView, Page pPage, AbstractRectangle pRegion);
        MarkerType IsPointOnMarker(IView pControl, PointF pPoint);
        /// <summary>
        /// pStrIconType is a ref parameter, so the method can write the kind of icon that was hit
        /// back to the caller, along with the returned object.
        /// </summary>
        ObjectWithProperties IsPointOnIcon(IList<ObjectWithProperties> pObjects, PointF pPoint, ref string pStrIconType);
        bool IsAboveObjectWidget(IView view, PointF worldCoordinates);
        bool IsAboveMediaObject(IView view, PointF worldCoordinates);
        ObjectWithProperties GetFigureAtPoint(IView control, PointF pPoint, Page pPage);
        /// <summary>
        /// Returns a Guid rather than the object that was hit.
        /// </summary>
        Guid HitTestTouch(IView control, PointF pPoint, Page pPage);
    }
}
