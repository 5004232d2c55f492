/*
 * Changes an object's width by dragging, keeping its vertical scale. A clone is shown as a
 * temporary preview while the original is kept out of the selection. ProcessNewObjectOutline
 * recomputes the clone's scale and position on each move. Execute repeats the same math on the old
 * values and writes the result to the original through FinalizeExecute. It then unions the dirty
 * rectangles, disposes the clone and records an undo point. The old and new scale and position
 * fields hold both states of the original object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Factory;
using EldeVel.Model.Drawn;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Commands;
using EldeVel.Localization;
using System.Windows.Forms;
using EldeVel.Model.SingletonRepository;

namespace EldeVel.Model.Commands
{
    sealed class SizeWidthCommand : BasePageCommand
    {
        ObjectWithProperties m_Object;
        ObjectWithProperties m_VisibleObject;
        float m_PosXold, m_PosXnew;
        float m_PosYold, m_PosYnew;
        float m_ScaleXold, m_ScaleXnew;
        float m_ScaleYold, m_ScaleYnew;

        public SizeWidthCommand(Page pParent, ObjectWithProperties pObjectWithProperties)
            : base(CommandName.Width, pParent)
        {
            CurrentSelection = ServiceManager.GetController().ActiveView.GetSelection();
            m_Object = pObjectWithProperties;
            // The clone is the preview that the drag changes; the original is modified only in
            // Execute.
            m_VisibleObject = m_Object.Clone();
            m_VisibleObject.RenewMediaRegion();

            m_ScaleXold = m_Object.Scale.X;
            m_ScaleYold = m_Object.Scale.Y;
            m_ScaleXnew = m_Object.Scale.X;
            m_ScaleYnew = m_Object.Scale.Y;
            m_PosXold = m_Object.Position.X;
            m_PosYold = m_Object.Position.Y;
            m_PosXnew = m_Object.Position.X;
            m_PosYnew = m_Object.Position.Y;
            AbstractRectangle lBounds = m_VisibleObject.GetSelectionBounds();
            // The starting bounds are stored so that the later union covers both the old and the
            // new area.
            UpdateRegion.Add((RectangleF)lBounds);
        }

        protected override void InitializeNewObjectOutline()
        {
            base.InitializeNewObjectOutline();

            ShowTempObjHideSelection(m_VisibleObject);
        }

        public override void Cancel()
        {
            RestoreSelection(m_VisibleObject, m_Object);
            base.Cancel();
        }

        protected override void UninitializeNewObjectOutline()
        {
            m_CurPage.RemoveTemporaryObjects(
                        new ObjectWithProperties[]{
                           m_VisibleObject
                        });
            base.UninitializeNewObjectOutline();
        }

        public override bool CanExecute(System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
        {
            return (base.CanExecute(pPoint1, pPoint2) &&
                (m_Object != null) &&
                (m_VisibleObject != null) &&
                (m_CurPage != null));
        }

        public override void Execute(System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
        {
            // The drag vector is rotated by -Angle into the object's own axes. X is negated when
            // the object is flipped horizontally, or in a right-to-left locale when it is not. Y
            // is zeroed because only the width changes.
            PointF[] points = new PointF[] { new PointF((pPoint2.X - pPoint1.X), (pPoint2.Y - pPoint1.Y)) };
            Matrix mx = new Matrix();
            mx.Reset();
            mx.RotateAt(-m_VisibleObject.Angle, new PointF(0.0f, 0.0f), MatrixOrder.Append);
            mx.TransformPoints(points);
            if (Locale.IsRightToLeft)
            {
                if (!m_VisibleObject.FlippedH)
                {
                    points[0].X = -points[0].X;
                }
            }
            else
            {
                if (m_VisibleObject.FlippedH)
                {
                    points[0].X = -points[0].X;
                }
            }
            points[0].Y = 0;
            m_ScaleYnew = m_ScaleYold;

            if (m_Object.Frame.Point2.X != 0)
            {
                // New scale X = (frame width * old scale + dx) / frame width. For example, width
                // 100, scale 1 and dx 50 give 1.5. A zero frame width keeps the old scale instead
                // of dividing by zero.
                m_ScaleXnew = ((m_Object.Frame.Point2.X * m_ScaleXold + points[0].X) / m_Object.Frame.Point2.X);
            }
            else
            {
                m_ScaleXnew = m_ScaleXold;
            }

            // The mirroring is undone and the vector rotated back by Angle to get a world
            // displacement. The center moves by half of it, so the opposite edge stays put: at
            // angle 0, dx 50 moves position X by 25.
            if (Locale.IsRightToLeft)
            {
                if (!m_VisibleObject.FlippedH)
                {
                    points[0].X = -points[0].X;
                }
            }
            else
            {
                if (m_VisibleObject.FlippedH)
                {
                    points[0].X = -points[0].X;
                }
            }

            mx.Reset();
            mx.RotateAt(m_VisibleObject.Angle, new PointF(0.0f, 0.0f));
            mx.TransformPoints(points);
            mx.Dispose();
            m_PosXnew = m_PosXold + (points[0].X / 2);
            m_PosYnew = m_PosYold + (points[0].Y / 2);

            // The original gets its new scale and position before the base Execute; its new bounds
            // are added afterwards.
            FinalizeExecute(null);

            base.Execute(pPoint1, pPoint2);
            AbstractRectangle lBounds = m_Object.GetSelectionBounds();
            UpdateRegion.Add((RectangleF)lBounds);

            UnionUpdateRectangles();

            // The preview clone and its ungrouped parts are disposed. The field is then nulled, so
            // CanExecute is false from here on.
            List<ObjectWithProperties> lSelectableObjects = new List<ObjectWithProperties>();
            Utility.GetUngroupedObjects(new List<ObjectWithProperties> { m_VisibleObject }, lSelectableObjects, true);
            foreach (ObjectWithProperties lSelectableObject in lSelectableObjects)
            {
                lSelectableObject.Dispose();
            }

            m_VisibleObject = null;
            System.GC.Collect();

            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        protected override void ProcessNewObjectOutline(EldeVel.Model.Interface.IView pView, EldeVel.Model.Interface.IEngine pEngine, System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
        {
            // The original is kept out of the selection while the clone previews the resize.
            ExcludeFromSelection(m_Object);

            PointF[] points = new PointF[] { new PointF((pPoint2.X - pPoint1.X), (pPoint2.Y - pPoint1.Y)) };
            
            Matrix mx = new Matrix();
            mx.Reset();
            mx.RotateAt(-m_VisibleObject.Angle, new PointF(0.0f, 0.0f), MatrixOrder.Append);
            mx.TransformPoints(points);
            if (Locale.IsRightToLeft)
            {
                if (!m_VisibleObject.FlippedH)
                {
                    points[0].X = -points[0].X;
                }
            }
            else
            {
                if (m_VisibleObject.FlippedH)
                {
                    points[0].X = -points[0].X;
                }
            }
            points[0].Y = 0;

            float a;

            if (m_Object.Frame.Point2.X != 0)
            {
                a = ((m_Object.Frame.Point2.X * m_ScaleXold + points[0].X) / m_Object.Frame.Point2.X);
            }
            else
            {
                a = m_ScaleXold;
            }

            m_VisibleObject.Scale = new PointF(a, m_ScaleYold);

            if (Locale.IsRightToLeft)
            {
                if (!m_VisibleObject.FlippedH)
                {
                    points[0].X = -points[0].X;
                }
            }
            else
            {
                if (m_VisibleObject.FlippedH)
                {
                    points[0].X = -points[0].X;
                }
            }

            mx.Reset();
            mx.RotateAt(m_VisibleObject.Angle, new PointF(0.0f, 0.0f));
            mx.TransformPoints(points);
            mx.Dispose();

            m_VisibleObject.Position = new PointF(m_PosXold + (points[0].X / 2), m_PosYold + (points[0].Y / 2));

            AbstractRectangle lInvalidSelection = m_VisibleObject.GetSelectionBounds();
            // The invalidated area is grown by 30 units on every side, so handles and outline
            // around the preview are repainted too.
            lInvalidSelection = new AbstractRectangle(
                new PointF(lInvalidSelection.Point1.X - 30, lInvalidSelection.Point1.Y - 30),
                new PointF(lInvalidSelection.Point2.X + 30, lInvalidSelection.Point2.Y + 30));

            pEngine.InvalidateRegion(pView, m_CurPage, lInvalidSelection);
        }

        public void FinalizeExecute(IView pView)
        {
            // A sign change between the current and new scale toggles the flip flag. For example,
            // width 100, scale 1 and dx -150 give scale -0.5, so FlippedH toggles.
            if ((m_ScaleXnew * m_Object.Scale.X) < 0)
            {
                m_Object.FlippedH = !m_Object.FlippedH;
            }
            if ((m_ScaleYnew * m_Object.Scale.Y) < 0)
            {
                m_Object.FlippedV = !m_Object.FlippedV;
            }
            m_Object.Scale = new PointF(m_ScaleXnew, m_ScaleYnew);
            m_Object.Position = new PointF(m_PosXnew, m_PosYnew);

            RestoreSelection(m_Object);
        }

        /// <summary>
        /// Collapses all stored update rectangles into their single bounding rectangle; an empty
        /// list is left as it is.
        /// </summary>
        void UnionUpdateRectangles()
        {
            if (UpdateRegion.Count == 0)
                return;

            RectangleF lUpdateRect = UpdateRegion[0];
            for (int i = 1; i < UpdateRegion.Count; ++i)
            {
                lUpdateRect = RectangleF.Union(lUpdateRect, UpdateRegion[i]);
            }
            UpdateRegion.Clear();
            UpdateRegion.Add(lUpdateRect);
        }
    }
}
