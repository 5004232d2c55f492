/*
 * Changes the width of every selected object by the horizontal part of a drag. The drag is
 * measured in the rotated frame of the object under the mouse. The constructor stores each
 * object's scale and position in arrays that share indices with m_OldObjects. It also clones the
 * objects for a transparent preview that ProcessNewObjectOutline resizes on each drag step.
 * Execute computes the final values into the "new" arrays, and FinalizeExecute writes them to the
 * original objects. Execute then disposes the clones and records an undo point, while Cancel
 * restores the originals to the selection instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using System.Drawing.Drawing2D;
using EldeVel.Localization;

namespace EldeVel.Model.Commands
{
    internal sealed class SizeAllWidthCommand : BasePageCommand
    {

        /// <summary>
        /// This is a copy of the selection taken at construction. The other arrays are indexed in
        /// parallel with it.
        /// </summary>
        readonly private List<ObjectWithProperties> m_OldObjects;
        /// <summary>
        /// The object whose angle defines the drag axis. It must not be null.
        /// </summary>
        readonly private ObjectWithProperties m_MainObject;
        // Temporary copies that are resized while the user drags
        readonly private List<ObjectWithProperties> m_VisibleObjects;

        /// <summary>
        /// The values before the drag are captured once, and the values to apply are filled by
        /// Execute. Entries for Line objects stay at zero.
        /// </summary>
        readonly private float[] m_ScaleXold, m_ScaleYold, m_ScaleXnew, m_ScaleYnew;
        readonly private float[] m_PosXold, m_PosYold, m_PosXnew, m_PosYnew;

        public SizeAllWidthCommand(Page pPage, Selection pSelection):
            base(CommandName.eSizeAll, pPage)
        {
            this.CurrentSelection = pSelection;
            // The list is copied, so later changes to the selection do not alter which objects are
            // resized.
            m_OldObjects = new List<ObjectWithProperties>(pSelection);
            m_MainObject = pSelection.MousePressedFigure;
            if (this.m_MainObject == null)
            {
                throw new ArgumentNullException();
            }
            this.m_VisibleObjects = new List<ObjectWithProperties>();
            foreach (ObjectWithProperties o in m_OldObjects)
            {
                this.m_VisibleObjects.Add(o.Clone());
            }
            foreach (ObjectWithProperties o in m_VisibleObjects)
            {
                o.RenewMediaRegion();
            }

            this.m_ScaleXold = new float[this.m_OldObjects.Count];
            this.m_ScaleYold = new float[this.m_OldObjects.Count];
            this.m_ScaleXnew = new float[this.m_OldObjects.Count];
            this.m_ScaleYnew = new float[this.m_OldObjects.Count];
            this.m_PosXold = new float[this.m_OldObjects.Count];
            this.m_PosYold = new float[this.m_OldObjects.Count];
            this.m_PosXnew = new float[this.m_OldObjects.Count];
            this.m_PosYnew = new float[this.m_OldObjects.Count];
            // Groups are captured too. Execute skips them, so their "new" values stay equal to the
            // old ones.
            for (int i = 0; i < this.m_OldObjects.Count; i++)
            {
                ObjectWithProperties CurObj = this.m_OldObjects[i];
                if (CurObj != null)
                {
                    if (!(CurObj is Line))
                    {
                        this.m_ScaleXold[i] = CurObj.Scale.X;
                        this.m_ScaleYold[i] = CurObj.Scale.Y;
                        this.m_ScaleXnew[i] = CurObj.Scale.X;
                        this.m_ScaleYnew[i] = CurObj.Scale.Y;
                        this.m_PosXold[i] = CurObj.Position.X;
                        this.m_PosYold[i] = CurObj.Position.Y;
                        this.m_PosXnew[i] = CurObj.Position.X;
                        this.m_PosYnew[i] = CurObj.Position.Y;
                    }
                }
            }
            {
                // The bounds before resizing go into the update region. Execute adds the bounds
                // after resizing, and the two are then merged.
                AbstractRectangle r =
                    ObjectWithProperties.GetSelectionBoundFor(m_OldObjects);
                this.UpdateRegion.Add(r);
            }
        }

        protected override void InitializeNewObjectOutline()
        {
            base.InitializeNewObjectOutline();
            // User don't see old objects and can see new objects (as
            // shown transparently).
            // Hide all selected objects:
            ShowTempObjHideSelection(m_VisibleObjects);

        }

        public override void Cancel()
        {
            // The clones are swapped back out of the selection for the untouched originals.
            RestoreSelection(m_VisibleObjects, m_OldObjects);

            base.Cancel();
        }

        protected override void UninitializeNewObjectOutline()
        {
            m_CurPage.RemoveTemporaryObjects(m_VisibleObjects);
            base.UninitializeNewObjectOutline();
        }

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // All three fields are required. The constructor sets both lists, so in practice only
            // the page reference can fail this check.
            return base.CanExecute(pPoint1, pPoint2) &&
                this.m_OldObjects != null & this.m_VisibleObjects != null &&
                this.m_CurPage != null;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            PointF[] Points = { new PointF(pPoint2.X - pPoint1.X,
                                           pPoint2.Y - pPoint1.Y) };

            // The first rotation maps the drag vector into the main object's unrotated frame. The
            // matrix is then reset to the opposite rotation, which maps each local shift back to
            // page space. At angle 0 both rotations leave the vectors unchanged.
            Matrix m = new Matrix();
            m.Reset();
            m.RotateAt(-this.m_MainObject.Angle, new PointF(0, 0),
                       MatrixOrder.Append);
            m.TransformPoints(Points);
            m.Reset();
            m.RotateAt(this.m_MainObject.Angle, new PointF(0, 0));
            for (int i = 0; i < this.m_OldObjects.Count; i++)
            {
                ObjectWithProperties CurObj = this.m_OldObjects[i];
                if (!(CurObj is Line) && !(CurObj is Group))
                {

                    float dx;

                    // The width change is reversed when the object is flipped horizontally or the
                    // locale is right-to-left. When both hold, the two reversals cancel.
                    if (Locale.IsRightToLeft)
                        dx = (CurObj.FlippedH) ? Points[0].X : -Points[0].X;
                    else
                        dx = (CurObj.FlippedH) ? -Points[0].X : Points[0].X;

                    this.m_ScaleYnew[i] = this.m_ScaleYold[i];
                    if (CurObj.Frame.Point2.X != 0)
                    {
                        // The new scale equals the scaled extent plus dx, divided by the unscaled
                        // extent Point2.X. For example, with Point2.X of 50, an old scale of 1 and
                        // dx of 10, the scale is (50+10)/50 = 1.2. A large negative dx can produce
                        // a negative scale, which FinalizeExecute turns into a flip.
                        this.m_ScaleXnew[i] =
                            (CurObj.Frame.Point2.X * this.m_ScaleXold[i] + dx) /
                            CurObj.Frame.Point2.X;
                    }
                    else
                    {
                        this.m_ScaleXnew[i] = this.m_ScaleXold[i];
                    }

                    // The sign is undone for the position shift. Traced through all four flip and
                    // locale cases, the shift always uses the local drag X as it was before the
                    // first sign change.
                    if (Locale.IsRightToLeft)
                    {
                        if (CurObj.FlippedH == false)
                            dx = -dx;
                    }
                    else
                    {
                        if (CurObj.FlippedH == true)
                            dx = -dx;
                    }
                    PointF[] ppp = { new PointF(dx, 0) };
                    m.TransformPoints(ppp);
                    // The centre moves by half the width change along the object's rotated x axis.
                    // For example, with dx of 10 at angle 0, the position X increases by 5.
                    this.m_PosXnew[i] = this.m_PosXold[i] + ppp[0].X / 2;
                    this.m_PosYnew[i] = this.m_PosYold[i] + ppp[0].Y / 2;
                }
            }
            m.Dispose();
            // The new values go onto the originals before the base Execute runs. The bounds taken
            // afterwards therefore reflect the resized objects.
            this.FinalizeExecute(null);

            base.Execute(pPoint1, pPoint2);

            {
                AbstractRectangle r =
                    ObjectWithProperties.GetSelectionBoundFor(m_OldObjects);
                this.UpdateRegion.Add(r);
                this.UnionUpdateRectangles();
            }

            // I.e. dispose of all temporary objects:
            List<ObjectWithProperties> l = new List<ObjectWithProperties>();
            // The clones, including objects nested inside cloned groups, are disposed. The list is
            // cleared so no clone is touched after this.
            Utility.GetUngroupedObjects(m_VisibleObjects, l, true);
            foreach (ObjectWithProperties o in l)
                o.Dispose();
            m_VisibleObjects.Clear();

            GC.Collect(); // Not the usual pattern, but makes sense here.

            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        protected override void ProcessNewObjectOutline(IView pView,
                                                 IEngine pEngine,
                                                 PointF pPoint1, PointF pPoint2)
        {
            // The originals are taken out of the selection on each preview step, so only the
            // resized clones are shown.
            this.ExcludeFromSelection(m_OldObjects);

            PointF[] Points = { new PointF(pPoint2.X - pPoint1.X,
                                           pPoint2.Y - pPoint1.Y) };

            Matrix m = new Matrix();
            m.Reset();
            m.RotateAt(-this.m_MainObject.Angle, new PointF(0, 0),
                       MatrixOrder.Append);
            m.TransformPoints(Points);
            m.Reset();
            m.RotateAt(this.m_MainObject.Angle, new PointF(0, 0));
            for (int i = 0; i < this.m_VisibleObjects.Count; i++)
            {
                ObjectWithProperties CurObj = this.m_VisibleObjects[i];
                if (!(CurObj is Line) && !(CurObj is Group))
                {
                    float dx;
                    if (Locale.IsRightToLeft)
                        dx = (CurObj.FlippedH) ? Points[0].X : -Points[0].X;
                    else
                        dx = (CurObj.FlippedH) ? -Points[0].X : Points[0].X;

                    float snx;
                    if (CurObj.Frame.Point2.X != 0)
                    {
                        snx = (CurObj.Frame.Point2.X * this.m_ScaleXold[i] + dx) /
                               CurObj.Frame.Point2.X;
                    }
                    else
                    {
                        snx = this.m_ScaleXold[i];
                    }
                    // The preview changes only the X scale. The Y scale stays at its value before
                    // the drag.
                    CurObj.Scale = new PointF(snx, this.m_ScaleYold[i]);
                    if (Locale.IsRightToLeft)
                    {
                        if (CurObj.FlippedH == false)
                            dx = -dx;
                    }
                    else
                    {
                        if (CurObj.FlippedH == true)
                            dx = -dx;
                    }
                    PointF[] ppp = { new PointF(dx, 0) };
                    m.TransformPoints(ppp);
                    CurObj.Position =
                        new PointF(this.m_PosXold[i] + ppp[0].X / 2,
                                   this.m_PosYold[i] + ppp[0].Y / 2);
                }
            }

            m.Dispose();
            // Only the clones' current bounds are invalidated.
            pEngine.InvalidateRegion(pView, m_CurPage,
                ObjectWithProperties.GetSelectionBoundFor(m_VisibleObjects));
        }

        public void FinalizeExecute(IView pView)
        {
            for (int i = 0; i < this.m_OldObjects.Count; i++)
            {
                ObjectWithProperties CurObj = this.m_OldObjects[i];
                // A product below zero means the new X scale has the opposite sign from the
                // current one, so FlippedH is toggled. For example, a new scale of −0.5 against a
                // current scale of 1 toggles the flip. Line entries hold 0, so the product is 0
                // and lines are never toggled.
                if (m_ScaleXnew[i] * CurObj.Scale.X < 0)
                {
                    CurObj.FlippedH = !CurObj.FlippedH;
                }
                if (m_ScaleYnew[i] * CurObj.Scale.Y < 0)
                {
                    CurObj.FlippedV = !CurObj.FlippedV;
                }
                if (!(CurObj is Line))
                {
                    CurObj.Scale = new PointF(this.m_ScaleXnew[i],
                                              this.m_ScaleYnew[i]);
                    CurObj.Position =
                        new PointF(this.m_PosXnew[i],
                                   this.m_PosYnew[i]);
                }
            }

            // The resized originals become the selection again.
            this.RestoreSelection(this.m_OldObjects);
        }

        /// <summary>
        /// Collapses the update region into one bounding rectangle. For example, (0,0,10,10) and
        /// (5,5,10,10) become (0,0,15,15). An empty region is left as it is.
        /// </summary>
        private void UnionUpdateRectangles()
        {
            if (UpdateRegion.Count == 0)
                return;
            RectangleF r = UpdateRegion[0];
            for (int i = 1; i < UpdateRegion.Count; i++)
                r = RectangleF.Union(r, UpdateRegion[i]);
            UpdateRegion.Clear();
            UpdateRegion.Add(r);
        }
    }
}
