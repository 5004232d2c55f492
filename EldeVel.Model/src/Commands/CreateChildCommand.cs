/*
 * Finishes creating a drawn object from a drag between two points and adds it to the parent page.
 * Execute sets the final position, scale or frame and records an undo point.
 * ProcessNewObjectOutline repeats the same geometry on each drag step to resize the preview and
 * repaint its bounds. In the eByAnyChoice style both methods force the drag box to be square.
 */
using System;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.Drawn;
using EldeVel.Utility;
using System.Drawing;

namespace EldeVel.Model.Commands
{
	internal sealed class CreateChildCommand : BaseCreateObjectCommand
	{
		public CreateChildCommand(Page pParent, CreationFactory pFactory,
                                  CommandStyle pStyle)
            : base(CommandName.eInsertChild, pParent, pFactory, pStyle)
		{
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            // CreatedObject is checked only after the base Execute has run.
            base.Execute(pPoint1, pPoint2);
            float x = pPoint2.X;
            float y = pPoint2.Y;
            // A short drag is treated as a click and replaced by a 10×10 box. For example, a drag
            // from (0,0) to (5,2) has |dx|=5, which is between 3 and 10, and |dy|=2, so the end
            // point becomes (10,10). A drag to (2,2) passes neither test and is kept.
            if ((Math.Abs(x - pPoint1.X) > 3 && Math.Abs(x - pPoint1.X) < 10 &&
                Math.Abs(y - pPoint1.Y) < 10) ||
                (Math.Abs(y - pPoint1.Y) > 3 && Math.Abs(y - pPoint1.Y) < 10 &&
                Math.Abs(x - pPoint1.X) < 10))
            {
                x = pPoint1.X + 10;
                y = pPoint1.Y + 10;
            }

            if (this.CreatedObject != null)
            {
                if (this.Style == CommandStyle.eByAnyChoice)
                {
                    // Makes the box square using the larger side while keeping the drag direction.
                    // For example, a drag from (0,0) to (20,-5) gives y = 0 + 20·(−1) = −20.
                    if (Math.Abs(x - pPoint1.X) > Math.Abs(y - pPoint1.Y))
                    {
                        y = pPoint1.Y +
                            Math.Abs(x - pPoint1.X) * Math.Sign(y - pPoint1.Y);
                    }
                    else
                    {
                        x = pPoint1.X +
                            Math.Abs(y - pPoint1.Y) * Math.Sign(x - pPoint1.X);
                    }
                }

                // The box is normalised so that it does not depend on drag direction. (x1,y1) is
                // the top-left corner and (x2,y2) is the bottom-right corner.
                float x1 = pPoint1.X;
                if (x < x1)
                    x1 = x;
                float y1 = pPoint1.Y;
                if (y < y1)
                    y1 = y;
                float x2 = pPoint1.X;
                if (x > x2)
                    x2 = x;
                float y2 = pPoint1.Y;
                if (y > y2)
                    y2 = y;
                float w = (x2 - x1);
                float h = (y2 - y1);

                // The object is centred in the box. For example, a box from (0,0) to (20,10) gives
                // the position (10,5).
                this.CreatedObject.Position =
                    new PointF(x1 + w / 2, y1 + h / 2);
                if (this.CreatedObject.Frame != null)
                {
                    // sx and sy are the frame's unscaled extent. The scale is the box size divided
                    // by this extent.
                    float sx =
                        this.CreatedObject.Frame.Point2.X -
                        this.CreatedObject.Frame.Point1.X;
                    float sy =
                        this.CreatedObject.Frame.Point2.Y -
                        this.CreatedObject.Frame.Point1.Y;
                    // The scale changes only when both sides exceed 3. Otherwise the object keeps
                    // its current scale.
                    if (!(w <= 3 || h <= 3))
                        this.CreatedObject.Scale =
                            new PointF(w / sx, h / sy);
                }
                else
                {
                    // Without a frame, the unnormalised drag corners become the frame.
                    this.CreatedObject.Frame =
                        new AbstractRectangle(pPoint1, new PointF(x, y));
                }

                if (this.Parent != null)
                    this.Parent.Add(this.CreatedObject);
            }

            // The undo point is recorded whether or not an object was created.
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        /// <summary>
        /// This is the live preview for each drag step. It uses the same squaring and centring as
        /// Execute but has no click snapping, and it uses a size threshold of 1 instead of 3.
        /// </summary>
        protected override void ProcessNewObjectOutline(IView pView,
                                                        IEngine pEngine,
                                                        PointF pPoint1,
                                                        PointF pPoint2)
        {
            float x = pPoint2.X;
            float y = pPoint2.Y;
            if (this.CreatedObject != null)
            {
                if (this.Style == CommandStyle.eByAnyChoice)
                {
                    if (Math.Abs(x - pPoint1.X) > Math.Abs(y - pPoint1.Y))
                    {
                        y = pPoint1.Y +
                            Math.Abs(x - pPoint1.X) * Math.Sign(y - pPoint1.Y);
                    }
                    else
                    {
                        x = pPoint1.X +
                            Math.Abs(y - pPoint1.Y) * Math.Sign(x - pPoint1.X);
                    }
                }

                float x1 = pPoint1.X;
                if (x < x1)
                    x1 = x;
                float y1 = pPoint1.Y;
                if (y < y1)
                    y1 = y;
                float x2 = pPoint1.X;
                if (x > x2)
                    x2 = x;
                float y2 = pPoint1.Y;
                if (y > y2)
                    y2 = y;
                float w = (x2 - x1);
                float h = (y2 - y1);

                this.CreatedObject.Position =
                    new PointF(x1 + w / 2, y1 + h / 2);
                if (CreatedObject.Frame != null)
                {
                    float sx =
                        this.CreatedObject.Frame.Point2.X -
                        this.CreatedObject.Frame.Point1.X;
                    float sy =
                        this.CreatedObject.Frame.Point2.Y -
                        this.CreatedObject.Frame.Point1.Y;
                    if (w > 1 && h > 1)
                    {
                        this.CreatedObject.Scale =
                            new PointF(w / sx, h / sy);

                        // Only the new selection bounds of the preview object are invalidated.
                        pEngine.InvalidateRegion(pView, Parent,
                            this.CreatedObject.GetSelectionBounds());
                    }
                }
            }
        }
    }
}
