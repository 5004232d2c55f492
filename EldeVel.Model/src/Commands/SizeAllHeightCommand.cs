/*
 * Resizes the height of each selected object by the distance the user drags, measured along the
 * rotated vertical axis of the object the mouse was pressed on. The constructor stores the current
 * scales and positions and builds clones of the selection. ProcessNewObjectOutline rescales and
 * moves those clones as a live preview. Execute recomputes the same numbers from the final points,
 * writes them to the real objects through FinalizeExecute, disposes the clones and records an undo
 * point. The per-object arrays follow the order of m_OldObjects, and the clones are built in that
 * order too, so index i names the same object in every list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using AbstractRectangle = EldeVel.Model.Abstractions.AbstractRectangle;


namespace EldeVel.Model.Commands
{
    internal sealed class SizeAllHeightCommand : BasePageCommand
    {
        #region Fields
        /// <summary>
        /// Its angle defines the axes the drag is measured in; the constructor throws if there is
        /// none.
        /// </summary>
        private readonly ObjectWithProperties m_MainObject;
        /// <summary>
        /// Snapshot of the selected objects in selection order; these are the objects that receive
        /// the final values.
        /// </summary>
        private readonly List<ObjectWithProperties> m_OldObjects;
        /// <summary>
        /// Per-object old and new values; entries for Line objects stay zero because the
        /// constructor skips them.
        /// </summary>
        private readonly float[] m_PosXnew;
        private readonly float[] m_PosXold;
        private readonly float[] m_PosYnew;
        private readonly float[] m_PosYold;
        private readonly float[] m_ScaleXnew;
        private readonly float[] m_ScaleXold;
        private readonly float[] m_ScaleYnew;
        private readonly float[] m_ScaleYold;
        /// <summary>
        /// Clones shown in place of the selection during the drag; Execute disposes and clears
        /// them.
        /// </summary>
        private readonly List<ObjectWithProperties> m_VisibleObjects;
        #endregion


        #region Constructors
        public SizeAllHeightCommand(Page pPage, Selection pSelection)
            : base(CommandName.SizeAllHeightCommand, pPage)
        {
            CurrentSelection = pSelection;

            m_OldObjects = new List<ObjectWithProperties>(pSelection);

            m_MainObject = pSelection.MousePressedFigure;
            if (m_MainObject == null)
                throw new System.ArgumentNullException();

            m_VisibleObjects = new List<ObjectWithProperties>();
            foreach (ObjectWithProperties obj in m_OldObjects)
            {
                // The clones are built in the same order, so m_VisibleObjects[i] is the preview of
                // m_OldObjects[i].
                m_VisibleObjects.Add(obj.Clone());
            }

            foreach (ObjectWithProperties obj in m_VisibleObjects)
            {
                obj.RenewMediaRegion();
            }

            m_ScaleXold = new float[m_OldObjects.Count];
            m_ScaleYold = new float[m_OldObjects.Count];
            m_ScaleXnew = new float[m_OldObjects.Count];
            m_ScaleYnew = new float[m_OldObjects.Count];
            m_PosXold = new float[m_OldObjects.Count];
            m_PosYold = new float[m_OldObjects.Count];
            m_PosXnew = new float[m_OldObjects.Count];
            m_PosYnew = new float[m_OldObjects.Count];

            // Lines keep zero in every array, and FinalizeExecute depends on this: zero times any
            // scale is never negative, so a Line's flip flags are never toggled.
            for (int i = 0; i < m_OldObjects.Count; ++i)
            {
                ObjectWithProperties f = m_OldObjects[i];
                if (f is Line)
                    continue;

                m_ScaleXold[i] = f.Scale.X;
                m_ScaleYold[i] = f.Scale.Y;
                m_ScaleXnew[i] = f.Scale.X;
                m_ScaleYnew[i] = f.Scale.Y;
                m_PosXold[i] = f.Position.X;
                m_PosYold[i] = f.Position.Y;
                m_PosXnew[i] = f.Position.X;
                m_PosYnew[i] = f.Position.Y;
            }

            // The old bounds are queued first; Execute later adds the new bounds and merges the
            // two, so the repaint covers both areas.
            AbstractRectangle recOld = ObjectWithProperties.GetSelectionBoundFor(m_OldObjects);
            UpdateRegion.Add(recOld);
        }
        #endregion

        #region Methodes

        #region Override

        protected override void InitializeNewObjectOutline()
        {
            base.InitializeNewObjectOutline();

            ShowTempObjHideSelection(this.m_VisibleObjects);
        }

        public override void Cancel()
        {
            RestoreSelection(m_VisibleObjects, m_OldObjects);

            base.Cancel();
        }

        protected override void UninitializeNewObjectOutline()
        {
            // Takes the preview clones off the page before the base cleanup runs.
            this.m_CurPage.RemoveTemporaryObjects(this.m_VisibleObjects);
            base.UninitializeNewObjectOutline();
        }

        public override bool CanExecute(PointF pPoint1, PointF
                                                       pPoint2)
        {
            return base.CanExecute(pPoint1, pPoint2) && !(m_OldObjects == null || m_VisibleObjects == null) &&
                   m_CurPage != null;
        }

        /// <summary>
        /// The loop below must stay arithmetically identical to ProcessNewObjectOutline, or the
        /// committed result would differ from the preview.
        /// </summary>
        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            //Source calculations
            PointF[] lpStructPoints = new PointF[ 1 ]
                {
                    new PointF( pPoint2.X - pPoint1.X, pPoint2.Y - pPoint1.Y )
                };

            Matrix worldRevertMatrix = new Matrix();
            worldRevertMatrix.Reset();
            // Rotating the drag by minus the main object's angle expresses it in that object's own
            // axes; only its Y component is used afterwards.
            worldRevertMatrix.RotateAt( -m_MainObject.Angle, new PointF( 0, 0 ) );

            worldRevertMatrix.TransformPoints( lpStructPoints );

            worldRevertMatrix.Reset();
            // The same matrix is reused with the opposite angle to turn each local offset back
            // into page directions.
            worldRevertMatrix.RotateAt( m_MainObject.Angle, new PointF( 0, 0 ) );
            //End of source calculations

            for (int i = 0; i < this.m_OldObjects.Count; i++)
            {
                ObjectWithProperties obj = this.m_OldObjects[i];

                // Groups are skipped here, so their new-value entries keep the copies made by the
                // constructor, and FinalizeExecute writes back unchanged scale and position.
                if (obj is Line || obj is Group)
                    continue;

                // For a vertically flipped object the drag has the opposite effect on size, so its
                // sign is inverted before the scale is computed.
                float height = obj.FlippedV ? -lpStructPoints[0].Y : lpStructPoints[0].Y;

                m_ScaleXnew[i] = this.m_ScaleXold[i];

                // Frame height times scale is the displayed height; the drag is added and the
                // result divided by frame height. Example: a frame height of 100 with scale 1 and
                // a drag of 50 gives 1.5; a drag of -150 gives -0.5, and that sign change makes
                // FinalizeExecute toggle FlippedV. A zero frame height would divide by zero, so
                // the old scale is kept.
                if (obj.Frame.Point2.Y != 0)
                {
                    this.m_ScaleYnew[i] =
                        ((obj.Frame.Point2.Y*this.m_ScaleYold[i]) + height)/
                        obj.Frame.Point2.Y;
                }
                else
                    m_ScaleYnew[i] = m_ScaleYold[i];

                // The sign is flipped back so the position shift follows the actual drag direction
                // on the page.
                if (obj.FlippedV)
                    height = -height;

                PointF[] lpStructPoints2 = new PointF[ 1 ]
                {
                    new PointF( 0, height )
                };

                worldRevertMatrix.TransformPoints( lpStructPoints2 );
                // The position moves by half the growth, rotated back to page axes; with angle 0
                // and a drag of 50 down, Y moves by 25.
                this.m_PosXnew[i] = this.m_PosXold[i] + (lpStructPoints2[ 0 ].X / 2.0f);
                this.m_PosYnew[i] = this.m_PosYold[i] + (lpStructPoints2[ 0 ].Y / 2.0f);
            }

            // The real objects must carry their new values before the new bounds are measured
            // below.
            FinalizeExecute(null);

            base.Execute(pPoint1, pPoint2);

            AbstractRectangle recNew = ObjectWithProperties.GetSelectionBoundFor(this.m_OldObjects);
            UpdateRegion.Add(recNew);
            UnionUpdateRectangles();

            List<ObjectWithProperties> objs = new List<ObjectWithProperties>();
            // The clones are no longer needed after the commit; each collected object is disposed
            // and the list emptied.
            Utility.GetUngroupedObjects(m_VisibleObjects, objs, true);

            foreach (ObjectWithProperties obj in objs)
            {
                obj.Dispose();
            }

            m_VisibleObjects.Clear();

            System.GC.Collect();

            // The undo point comes last, once the real objects hold their final values.
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
        {
            // The originals leave the selection while their clones stand in for them.
            ExcludeFromSelection(m_OldObjects);

            //Source calculations
            PointF[] lpStructPoints = new PointF[ 1 ]
                {
                    new PointF( pPoint2.X - pPoint1.X, pPoint2.Y - pPoint1.Y )
                };

            Matrix worldRevertMatrix = new Matrix();
            worldRevertMatrix.Reset();
            worldRevertMatrix.RotateAt( -m_MainObject.Angle, new PointF( 0, 0 ) );

            worldRevertMatrix.TransformPoints( lpStructPoints );

            worldRevertMatrix.Reset();
            worldRevertMatrix.RotateAt( m_MainObject.Angle, new PointF( 0, 0 ) );
            //End of source calculations

            for (int i = 0; i < m_VisibleObjects.Count; i++)
            {
                // Values are always computed from the old arrays, so each mouse move restates the
                // full change from the start point rather than adding to the previous preview.
                ObjectWithProperties f = m_VisibleObjects[i];

                if (f is Line || f is Group)
                    continue;

                float height = f.FlippedV ? -lpStructPoints[0].Y : lpStructPoints[0].Y;
                float scaleX = m_ScaleXold[i];
                float scaleY;


                if (f.Frame.Point2.Y != 0)
                {
                    scaleY = ((f.Frame.Point2.Y * m_ScaleYold[i]) + height) /
                            f.Frame.Point2.Y;
                }
                else
                    scaleY = m_ScaleYold[i];

                f.Scale = new PointF(scaleX, scaleY);

                if (f.FlippedV)
                    height = -height;

                PointF[] lpStructPoints2 = new PointF[ 1 ]
                            {
                                new PointF( 0, height )
                            };

                worldRevertMatrix.TransformPoints(lpStructPoints2);
                float posX1New = m_PosXold[i] + (lpStructPoints2[0].X / 2.0f);
                float posX2New = m_PosYold[i] + (lpStructPoints2[0].Y / 2.0f);

                f.Position = new PointF(posX1New, posX2New);

            }

            // Only the clones' new bounds are invalidated here.
            pEngine.InvalidateRegion(pView, m_CurPage, ObjectWithProperties.GetSelectionBoundFor(this.m_VisibleObjects));
        }

        /// <summary>
        /// Writes the computed scales and positions to the real objects and reselects them; Execute
        /// calls it with null.
        /// </summary>
        public void FinalizeExecute(IView pView)
        {
            for (int i = 0; i < m_OldObjects.Count; i++)
            {
                ObjectWithProperties obj = m_OldObjects[i];

                // A negative product means the new scale has the opposite sign from the current
                // one; for example, going from 1 to -0.5 gives -0.5, so the flip flag is toggled.
                if (m_ScaleXnew[i] * obj.Scale.X < 0)
                {
                    obj.FlippedH = !obj.FlippedH;
                }

                if (m_ScaleYnew[i] * obj.Scale.Y < 0)
                {
                    obj.FlippedV = !obj.FlippedV;
                }

                // Lines go through the flip checks but get no scale or position.
                if (obj is Line)
                    continue;

                obj.Scale = new PointF( m_ScaleXnew[ i ], m_ScaleYnew[ i ] );
                obj.Position = new PointF( m_PosXnew[ i ], m_PosYnew[ i ] );
            }

            RestoreSelection(m_OldObjects);
        }

        /// <summary>
        /// Collapses every rectangle in UpdateRegion into one union; an empty list is left as it
        /// is.
        /// </summary>
        private void UnionUpdateRectangles()
        {
            if (UpdateRegion.Count == 0)
                return;
                       
            RectangleF result = UpdateRegion[0];

            for (int i = 1; i < UpdateRegion.Count; i++)
                result = RectangleF.Union(result, UpdateRegion[i]);

            UpdateRegion.Clear();

            UpdateRegion.Add(result);
        }
        #endregion

        #endregion
    }
}
