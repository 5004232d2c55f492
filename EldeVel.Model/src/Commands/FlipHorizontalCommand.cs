/*
 * Flips the non-media objects of a selection horizontally on a page as an undoable command. The
 * constructor picks the affected objects, precomputes their flipped scales, records the region to
 * redraw and creates an undo point before anything changes. Execute then mirrors each object and
 * creates a second undo point with the true flag once the change is applied. Lines are mirrored by
 * swapping the X coordinates of their endpoints. Other objects toggle FlippedH and get their X
 * scale negated.
 */
using System.Collections.Generic;
using System.Drawing;

namespace EldeVel.Model.Commands
{
    #region using ...

    using EldeVel.Model.Abstractions;
    using EldeVel.Model.Drawn;
    using EldeVel.Model.Property;
    using EldeVel.Utility;

    #endregion

    internal sealed class FlipHorizontalCommand : BasePageCommand
    {
        #region Fields

        private readonly float[] m_NewScaleX;
        private readonly float[] m_NewScaleY;
        /// <summary>
        /// Selected objects other than BaseMediaObject instances, in selection order; the four
        /// scale arrays are indexed in parallel with this list.
        /// </summary>
        private readonly List<ObjectWithProperties> m_Objects;
        private readonly float[] m_OldScaleX;
        private readonly float[] m_OldScaleY;

        #endregion

        #region Constructors and Destructors

        public FlipHorizontalCommand(Page pPage, Selection pSelection)
            : base(CommandName.FlipHorizontal, pPage)
        {
            this.m_Objects = new List<ObjectWithProperties>();
            foreach (ObjectWithProperties obj in pSelection)
            {
                if (!(obj is BaseMediaObject))
                {
                    this.m_Objects.Add(obj);
                }
            }
            this.m_OldScaleX = new float[this.m_Objects.Count];
            this.m_OldScaleY = new float[this.m_Objects.Count];
            this.m_NewScaleX = new float[this.m_Objects.Count];
            this.m_NewScaleY = new float[this.m_Objects.Count];
            // Only X is negated, so Scale (2, 1) becomes (-2, 1); a null entry leaves its slots in
            // every array at 0.
            for (int j = 0; j < this.m_Objects.Count; j++)
            {
                ObjectWithProperties obj = this.m_Objects[j];
                if (obj != null)
                {
                    this.m_OldScaleX[j] = obj.Scale.X;
                    this.m_OldScaleY[j] = obj.Scale.Y;
                    this.m_NewScaleX[j] = -obj.Scale.X;
                    this.m_NewScaleY[j] = obj.Scale.Y;
                }
            }

            // The redraw region is the bounding box of the objects before they are flipped.
            AbstractRectangle iScreenRectangle = ObjectWithProperties.GetSelectionBoundFor(this.m_Objects);
            this.UpdateRegion.Add((RectangleF)iScreenRectangle);
            // This undo point is taken in the constructor, so it records the state before Execute
            // runs.
            this.m_CurPage.UndoRedoStack.CreateUndoPoint(this);
        }

        #endregion

        #region Public Methods and Operators

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // The list is empty when every selected object was a media object, and then there is
            // nothing to flip.
            return base.CanExecute(pPoint1, pPoint2) && this.m_CurPage != null && this.m_Objects.Count > 0;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            base.Execute(pPoint1, pPoint2);

            for (int i = 0; i < this.m_Objects.Count; i++)
            {
                var obj = this.m_Objects[i];
                if (obj != null)
                {
                    if (obj is Line)
                    {
                        var line = obj as Line;
                        if (line.AbstractLine != null)
                        {
                            // Only X values trade places and each endpoint keeps its Y, so
                            // (1,5)-(9,7) becomes (9,5)-(1,7); lines get no scale change.
                            var p1 = line.AbstractLine.Point1;
                            var p2 = line.AbstractLine.Point2;
                            line.AbstractLine.Point1 = new PointF(p2.X, p1.Y);
                            line.AbstractLine.Point2 = new PointF(p1.X, p2.Y);
                        }
                    }
                    else
                    {
                        obj.FlippedH = !obj.FlippedH;
                        // Assigns the scale computed in the constructor instead of negating the
                        // object's current scale.
                        obj.Scale = new PointF(this.m_NewScaleX[i], this.m_NewScaleY[i]);

                        if (obj is Group)
                        {
                            (obj as Group).RotateChildren();
                        }
                    }
                }
            }

            this.m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        #endregion
    }
}
