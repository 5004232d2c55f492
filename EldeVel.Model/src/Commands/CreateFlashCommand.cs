/*
 * Finishes or previews a drag-to-size placement of the object held in CreatedObject. Execute runs
 * the base step, then turns the two drag corners into a rectangle, squaring it first when Style is
 * Proportionated. It centres the object on that rectangle and sizes it, either by scaling against
 * its existing Frame or by giving it a Frame the size of the drag. It then adds the object to
 * Parent, refreshes the active view and records an undo point. ProcessNewObjectOutline repeats the
 * same geometry on each drag step and invalidates the object's new selection bounds instead of
 * committing anything.
 */
using System;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    sealed class CreateFlashCommand : BaseCreateObjectCommand
    {
        #region Construction and destruction
        public CreateFlashCommand(Page pParent, CreationFactory pFactory, CommandStyle pStyle)
            : base(CommandName.CreateFlash, pParent, pFactory, pStyle)
        {

        }
        #endregion //Construction and destruction
        #region ICommand overriden methods

        public override void Dispose()
        {
        }

        //-----------------------------------------------------
        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            base.Execute(pPoint1, pPoint2);

            float x2 = pPoint2.X;
            float y2 = pPoint2.Y;

            // When CreatedObject is null after the base step, nothing is placed, added or recorded
            // for undo.
            if (CreatedObject == null)
            {
                return;
            }

            // proportionate version of using this command
            if (Style == CommandStyle.Proportionated)
            {
                // The longer side wins and the other coordinate is rebuilt from it with its
                // original sign, e.g. pPoint1 (0,0), pPoint2 (10,-4) gives y2 = 0 + 10 * Sign(-4)
                // = -10, a 10x10 square; if the drag had no vertical movement, Sign returns 0 and
                // the height stays zero.
                if (Math.Abs(x2 - pPoint1.X) > Math.Abs(y2 - pPoint1.Y))
                {
                    y2 = pPoint1.Y + Math.Abs(x2 - pPoint1.X) * Math.Sign(y2 - pPoint1.Y);
                }
                else
                {
                    x2 = pPoint1.X + Math.Abs(y2 - pPoint1.Y) * Math.Sign(x2 - pPoint1.X);
                }
            }

            // make coordinates from left, right, top and bottom
            float left = pPoint1.X;
            // Min/max of the two corners gives a normalised rectangle whatever direction the drag
            // went, e.g. (0,0) and (10,-10) give left 0, top -10, right 10, bottom 0.
            if (x2 < left)
            {
                left = x2;
            }

            float top = pPoint1.Y;
            if (y2 < top)
            {
                top = y2;
            }

            float right = pPoint1.X;
            if (x2 > right)
            {
                right = x2;
            }

            float bottom = pPoint1.Y;
            if (y2 > bottom)
            {
                bottom = y2;
            }

            // With the example above, w = h = 10 and the position becomes (5,-5).
            float w = right - left;
            float h = bottom - top;
            // setting position, that equal center of rect (top, left) and (right, bottom)
            CreatedObject.Position = new PointF(left + w / 2, top + h / 2);

            // scaling object, if it's width and height more then zero
            if (w > 1.0f && h > 1.0f)
            {
                // Reached only when both sides exceed one unit, so a click or thin drag keeps the
                // object's current scale and frame; scale is drag size over frame size, e.g. a
                // 20x40 frame dragged to 10x10 gives scale (0.5, 0.25).
                if (CreatedObject.Frame != null)
                {
                    float scaleX = CreatedObject.Frame.Point2.X - CreatedObject.Frame.Point1.X;
                    float scaleY = CreatedObject.Frame.Point2.Y - CreatedObject.Frame.Point1.Y;

                    CreatedObject.Scale = new PointF(w / scaleX, h / scaleY);
                }
                else
                {
                    // Without a frame the object gets one as large as the drag, anchored at the
                    // origin, and its scale is left unchanged.
                    CreatedObject.Frame = new AbstractRectangle(PointF.Empty, new PointF(w, h));
                }
            }
            // With no Parent the object is not added, but the view is still refreshed and the undo
            // point still recorded.
            if (Parent != null)
            {
                Parent.Add(CreatedObject);
            }
            ServiceManager.GetController().ActiveView.UpdateView();

            // The undo point is created last, after the object is positioned and added.
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        //-----------------------------------------------------


        protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
        {
            // Same squaring and normalising as Execute; both copies must change together or the
            // preview will not match the placed object.
            float x2 = pPoint2.X;
            float y2 = pPoint2.Y;

            if (Style == CommandStyle.Proportionated)
            {
                if (Math.Abs(x2 - pPoint1.X) > Math.Abs(y2 - pPoint1.Y))
                {
                    y2 = pPoint1.Y + Math.Abs(x2 - pPoint1.X) * Math.Sign(y2 - pPoint1.Y);
                }
                else
                {
                    x2 = pPoint1.X + Math.Abs(y2 - pPoint1.Y) * Math.Sign(x2 - pPoint1.X);
                }
            }

            float left = pPoint1.X;
            if (x2 < left)
            {
                left = x2;
            }

            float top = pPoint1.Y;
            if (y2 < top)
            {
                top = y2;
            }

            float right = pPoint1.X;
            if (x2 > right)
            {
                right = x2;
            }

            float bottom = pPoint1.Y;
            if (y2 > bottom)
            {
                bottom = y2;
            }

            float w = right - left;
            float h = bottom - top;
            CreatedObject.Position = new PointF(left + w / 2, top + h / 2);

            // Only an object that already has a frame is rescaled and invalidated here; without
            // one the preview moves the position but requests no redraw.
            if (w > 1.0f && h > 1.0f)
            {
                if (CreatedObject.Frame != null)
                {
                    float scaleX = CreatedObject.Frame.Point2.X - CreatedObject.Frame.Point1.X;
                    float scaleY = CreatedObject.Frame.Point2.Y - CreatedObject.Frame.Point1.Y;

                    CreatedObject.Scale = new PointF(w / scaleX, h / scaleY);

                    // The bounds are read after the new scale is applied, so the invalidated
                    // region matches the updated object.
                    AbstractRectangle bounds = CreatedObject.GetSelectionBounds();

                    pEngine.InvalidateRegion(pView, Parent, bounds);
                }
            }
        }

        #endregion //ICommand overriden methods
    }
}
