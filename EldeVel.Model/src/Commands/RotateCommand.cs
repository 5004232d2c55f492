/*
 * Rotates a page object by mouse drag. While the drag is in progress only a preview clone is
 * turned; the original object gets the new angle only when Execute runs. The constructor clones
 * the object and records its starting angle. ProcessNewObjectOutline sets the clone's angle from
 * the two points and repaints around it. Execute repeats the same angle calculation and copies the
 * result into the original object. It then disposes the clone and records an undo point.
 * UpdateRegion gathers the bounds before and after the rotation so the caller can repaint both
 * areas.
 */
namespace EldeVel.Model.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using EldeVel.Model.Abstractions;
    using EldeVel.Model.Interface;
    using EldeVel.Model.SingletonRepository;
    using EldeVel.Utility;

    /// <summary>
    /// Rotate-object command
    /// </summary>
    internal sealed class RotateCommand : BasePageCommand
    {
        #region Fields

        /// <summary>
        /// Object being rotated.
        /// </summary>
        private readonly ObjectWithProperties m_Object;

        /// <summary>
        /// Old angle of this object.
        /// </summary>
        private readonly float m_OldAngle;

        /// <summary>
        /// New angle of this object.
        /// </summary>
        private float m_NewAngle;

        /// <summary>
        /// Object being rotated (visible object).
        /// </summary>
        private ObjectWithProperties m_VisibleObject;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="RotateCommand" /> class.
        /// </summary>
        /// <param name="pParent">Parent page</param>
        /// <param name="pObjectWithProperties">Object for rotation</param>
        public RotateCommand(Page pParent, ObjectWithProperties pObjectWithProperties)
            : base(CommandName.RotateObject, pParent)
        {
            // The selection is captured before anything changes, so RestoreSelection and Cancel
            // can later bring it back.
            this.CurrentSelection = ServiceManager.GetController().ActiveView.GetSelection();

            this.m_Object = pObjectWithProperties;
            // The clone is the preview the user sees while dragging, so the original object is
            // left untouched until Execute.
            this.m_VisibleObject = this.m_Object.Clone();
            this.m_VisibleObject.RenewMediaRegion();
            // Both angles start at the current angle, so finalizing without any drag leaves the
            // object's angle unchanged.
            this.m_OldAngle = this.m_Object.Angle;
            this.m_NewAngle = this.m_Object.Angle;
            
            // The bounds before rotation are recorded so that the area the object leaves is
            // repainted.
            AbstractRectangle ar = this.m_VisibleObject.GetSelectionBounds();
            this.UpdateRegion.Add((RectangleF)ar);
        }

        #endregion Constructors

        #region Methods (6)

        /// <summary>
        /// Initializes the new object outline
        /// </summary>
        protected override void InitializeNewObjectOutline()
        {
            base.InitializeNewObjectOutline();

            // The preview clone is put on the page as a temporary object while the real selection
            // is hidden.
            this.ShowTempObjHideSelection(this.m_VisibleObject);
        }

        /// <summary>
        /// Cancels the command, restoring the original state
        /// </summary>
        public override void Cancel()
        {
            // Both the preview clone and the original are passed back so the selection captured in
            // the constructor is restored before the base cancel runs.
            this.RestoreSelection(this.m_VisibleObject, this.m_Object);

            base.Cancel();
        }

        /// <summary>
        /// Uninitializes the new object outline
        /// </summary>
        protected override void UninitializeNewObjectOutline()
        {
            // The preview clone is taken off the page's temporary objects before the base cleanup
            // runs.
            this.m_CurPage.RemoveTemporaryObjects(new[] { this.m_VisibleObject });

            base.UninitializeNewObjectOutline();
        }

        /// <summary>
        /// Determines weather or not the command can be executed
        /// with the points specified
        /// </summary>
        /// <param name="pPoint1">First point</param>
        /// <param name="pPoint2">Second point</param>
        /// <returns>
        /// <code>true</code> if the command is executable;
        /// otherwise <code>false</code>
        /// </returns>
        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // Execute sets m_VisibleObject to null, so once the command has run this returns false
            // and blocks a second execution.
            return base.CanExecute(pPoint1, pPoint2) && this.m_Object != null && this.m_VisibleObject != null && this.m_CurPage != null;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="pPoint1">First point</param>
        /// <param name="pPoint2">Second point</param>
        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            PointF p = this.m_VisibleObject.Position;
            // Computes the angle of pPoint1 around the object's Position, with the Y difference
            // taken as Position minus point so that upward on screen counts as positive. Atan
            // alone gives only -90 to 90 degrees; the branches below turn it into a full 0 to 360
            // value.
            float valA = (float)Math.Atan((p.Y - pPoint1.Y) / (pPoint1.X - this.m_VisibleObject.Position.X));

            valA = MathHelper.RadiansToDegrees(valA);

            // Left of centre and above it gives the second quadrant: Atan(10/-10) is -45, so the
            // angle becomes 180 - 45 = 135. If the point is level with Position, no branch applies
            // and the raw Atan value is kept.
            if ((pPoint1.X - this.m_VisibleObject.Position.X) < 0)
            {
                PointF it = this.m_VisibleObject.Position;

                if ((it.Y - pPoint1.Y) > 0)
                {
                    valA = 180 - Math.Abs(valA);
                }
            }

            if ((pPoint1.X - this.m_VisibleObject.Position.X) < 0)
            {
                PointF it2 = this.m_VisibleObject.Position;

                if ((it2.Y - pPoint1.Y) < 0)
                {
                    valA = 180 + Math.Abs(valA);
                }
            }

            // Right of centre and below it gives the fourth quadrant, so -45 becomes 315. Right
            // and above needs no change.
            if ((pPoint1.X - this.m_VisibleObject.Position.X) > 0)
            {
                PointF it3 = this.m_VisibleObject.Position;

                if ((it3.Y - pPoint1.Y) < 0)
                {
                    valA = 360 - Math.Abs(valA);
                }
            }
            {
                PointF it = this.m_VisibleObject.Position;
                // The same quadrant mapping is applied to pPoint2, the current drag point.
                float valB = (float)Math.Atan((it.Y - pPoint2.Y) / (pPoint2.X - this.m_VisibleObject.Position.X));

                valB = MathHelper.RadiansToDegrees(valB);

                if ((pPoint2.X - this.m_VisibleObject.Position.X) < 0)
                {
                    PointF it2 = this.m_VisibleObject.Position;

                    if ((it2.Y - pPoint2.Y) > 0)
                    {
                        valB = 180 - Math.Abs(valB);
                    }
                }

                if ((pPoint2.X - this.m_VisibleObject.Position.X) < 0)
                {
                    PointF it3 = this.m_VisibleObject.Position;

                    if ((it3.Y - pPoint2.Y) < 0)
                    {
                        valB = 180 + Math.Abs(valB);
                    }
                }

                if ((pPoint2.X - this.m_VisibleObject.Position.X) > 0)
                {
                    if ((this.m_VisibleObject.Position.Y - pPoint2.Y) < 0)
                    {
                        valB = 360 - Math.Abs(valB);
                    }
                }
                
                // The rotation is the start angle minus the current angle. For example, with
                // Position (0,0), pPoint1 (10,-10) gives 45 and pPoint2 (-10,-10) gives 135, so
                // the new angle is the old angle minus 90.
                this.m_NewAngle = this.m_OldAngle + valA - valB;

                // Apply the new angle to the original object
                this.FinalizeExecute(null);

                // The base execution runs only after FinalizeExecute has already written
                // m_NewAngle into the original object.
                base.Execute(pPoint1, pPoint2);

                // Invalidate
                AbstractRectangle ar = this.m_Object.GetSelectionBounds();

                // The bounds after rotation are added next to the ones saved in the constructor.
                // They are then merged so that a single rectangle covers both the old and the new
                // position.
                this.UpdateRegion.Add((RectangleF)ar);
                this.UnionUpdateRectangles();

                // Delete temporary object
                List<ObjectWithProperties> ungroup = new List<ObjectWithProperties>();
                // The clone may be a group, so it is flattened into its member objects and each of
                // them is disposed.
                Utility.GetUngroupedObjects(new List<ObjectWithProperties> { this.m_VisibleObject }, ungroup, true);

                foreach (ObjectWithProperties o in ungroup)
                {
                    o.Dispose();
                }

                // Clearing the clone here makes CanExecute fail from now on.
                this.m_VisibleObject = null;
                GC.Collect();

                // The undo point is created only after the original object holds its final angle.
                this.m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
            }
        }

        /// <summary>
        /// Processes the new object outline
        /// </summary>
        /// <param name="pView">Active view</param>
        /// <param name="pEngine">Rendering engine</param>
        /// <param name="pPoint1">First point</param>
        /// <param name="pPoint2">Second point</param>
        protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
        {
            // Only the clone turns while dragging, so the original is kept out of the selection.
            this.ExcludeFromSelection(this.m_Object);
            PointF p = this.m_VisibleObject.Position;
            // The angle math is the same as in Execute, but here the result is applied only to the
            // preview clone.
            float valA = (float)Math.Atan((p.Y - pPoint1.Y) / (pPoint1.X - this.m_VisibleObject.Position.X));

            valA = MathHelper.RadiansToDegrees(valA);

            if ((pPoint1.X - this.m_VisibleObject.Position.X) < 0)
            {
                PointF it = this.m_VisibleObject.Position;

                if ((it.Y - pPoint1.Y) > 0)
                {
                    valA = 180 - Math.Abs(valA);
                }
            }

            if ((pPoint1.X - this.m_VisibleObject.Position.X) < 0)
            {
                PointF it2 = this.m_VisibleObject.Position;

                if ((it2.Y - pPoint1.Y) < 0)
                {
                    valA = 180 + Math.Abs(valA);
                }
            }

            if ((pPoint1.X - this.m_VisibleObject.Position.X) > 0)
            {
                PointF it3 = this.m_VisibleObject.Position;

                if ((it3.Y - pPoint1.Y) < 0)
                {
                    valA = 360 - Math.Abs(valA);
                }
            }
            {
                PointF it = this.m_VisibleObject.Position;
                float valB = (float)Math.Atan((it.Y - pPoint2.Y) / (pPoint2.X - this.m_VisibleObject.Position.X));

                valB = MathHelper.RadiansToDegrees(valB);

                if ((pPoint2.X - this.m_VisibleObject.Position.X) < 0)
                {
                    PointF it2 = this.m_VisibleObject.Position;

                    if ((it2.Y - pPoint2.Y) > 0)
                    {
                        valB = 180 - Math.Abs(valB);
                    }
                }

                if ((pPoint2.X - this.m_VisibleObject.Position.X) < 0)
                {
                    PointF it3 = this.m_VisibleObject.Position;

                    if ((it3.Y - pPoint2.Y) < 0)
                    {
                        valB = 180 + Math.Abs(valB);
                    }
                }

                if ((pPoint2.X - this.m_VisibleObject.Position.X) > 0)
                {
                    PointF it3 = this.m_VisibleObject.Position;

                    if ((it3.Y - pPoint2.Y) < 0)
                    {
                        valB = 360 - Math.Abs(valB);
                    }
                }

                // Rotate
                this.m_VisibleObject.Angle = this.m_OldAngle + (valA - valB);
                AbstractRectangle ar = this.m_VisibleObject.GetSelectionBounds();
                // The bounds are widened by 30 units on each side before invalidating. With bounds
                // from (0,0) to (100,50), the repainted area runs from (-30,-30) to (130,80).
                ar = new AbstractRectangle(new PointF(ar.Point1.X - 30, ar.Point1.Y - 30), new PointF(ar.Point2.X + 30, ar.Point2.Y + 30));
                pEngine.InvalidateRegion(pView, this.m_CurPage, ar);
            }
        }

        /// <summary>
        /// Finalizes the execution of the command
        /// </summary>
        /// <param name="pView">View</param>
        public void FinalizeExecute(IView pView)
        {
            // This is the only place the original object's angle changes. The selection captured
            // in the constructor is restored afterwards.
            this.m_Object.Angle = this.m_NewAngle;
            this.RestoreSelection(this.m_Object);
        }

        /// <summary>
        /// Unions all rectangles in update region into one rectangle
        /// </summary>
        private void UnionUpdateRectangles()
        {
            // With an empty region there is nothing to merge, so the region stays empty.
            if (this.UpdateRegion.Count == 0)
            {
                return;
            }

            // The union starts from the first rectangle and grows over the rest. For example,
            // (0,0,10,10) and (20,20,5,5) merge to (0,0,25,25), which replaces the whole list.
            RectangleF result = this.UpdateRegion[0];

            for (int i = 1; i < this.UpdateRegion.Count; i++)
            {
                result = RectangleF.Union(result, this.UpdateRegion[i]);
            }

            this.UpdateRegion.Clear();
            this.UpdateRegion.Add(result);
        }

        #endregion Methods (6)
    }
}
