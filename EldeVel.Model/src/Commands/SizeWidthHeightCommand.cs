/*
 * Resizes a drawn object on a page by turning a mouse drag into a new scale, a new position and,
 * for proportional resizing of text, a new font size in its RTF. The constructor clones the target
 * into a preview object and records its old scale, position and RTF. While dragging,
 * ProcessNewObjectOutline reshapes that preview and invalidates the area around it. Execute
 * computes the same values for the real object, applies them through FinalizeExecute, disposes the
 * preview and pushes an undo point. Both drag paths take the rotation and flips out of the drag
 * vector, compute scales in the object's own axes, then put flips and rotation back to find the
 * position shift.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using EldeVel.Localization;
using EldeVel.Utility;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;

#endregion

namespace EldeVel.Model.Commands
{
    /// <summary>
    /// Command class which will be issued if the user resizes a graphic object.
    /// </summary>
    internal sealed class SizeWidthHeightCommand : BasePageCommand
    {
        #region Variables

        /// <summary>
        /// The real object that receives the final scale, position and text; it is set once in the
        /// constructor.
        /// </summary>
        private readonly ObjectWithProperties m_Object;
        /// <summary>
        /// Preview clone shown during the drag; Execute disposes it and sets it to null, after
        /// which CanExecute returns false.
        /// </summary>
        private ObjectWithProperties m_VisibleObject;

        /// <summary>
        /// Position and scale captured at construction; every drag computation starts from these,
        /// so repeated mouse moves recompute from the original state instead of adding up.
        /// </summary>
        private readonly float m_PosXold;
        private readonly float m_PosYold;
        private readonly float m_ScaleXold;
        private readonly float m_ScaleYold;
        private readonly CommandStyle m_Style;

        /// <summary>
        /// RTF of the object's textual part at construction; it stays null when the object has no
        /// textual part.
        /// </summary>
        private readonly string m_OldRTF;
        /// <summary>
        /// New values start equal to the old ones in the constructor and are overwritten by
        /// Execute.
        /// </summary>
        private float m_PosXnew;
        private float m_PosYnew;
        private float m_ScaleXnew;
        private float m_ScaleYnew;
        private string m_NewRTF;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SizeWidthHeightCommand" /> class.
        /// </summary>
        /// <param name="pParent">Object page.</param>
        /// <param name="pObjectWithProperties">Object to be resized.</param>
        /// <param name="pStyle">Resizing style.</param>
        public SizeWidthHeightCommand(Page pParent, ObjectWithProperties pObjectWithProperties,
                                      CommandStyle pStyle) : base(CommandName.SizeWidthHeightCommand, pParent)
        {
            // Stores the active view's selection in the base-class property before the resize
            // starts.
            CurrentSelection = SingletonRepository.ServiceManager.GetController().ActiveView.GetSelection();
            m_Object = pObjectWithProperties;

            // The drag only ever changes this clone, so m_Object keeps its state until Execute or
            // Cancel.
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

            // The bounds before resizing go into UpdateRegion so the old area is repainted;
            // Execute later adds the new bounds and merges both.
            AbstractRectangle region = m_VisibleObject.GetSelectionBounds();
            UpdateRegion.Add((RectangleF)region);

            m_Style = pStyle;
            // Text and FilledObject can both carry an AbstractTextualObject; for any other type
            // both RTF fields stay null.
            if (pObjectWithProperties is Text)
            {
                Text t = (Text)pObjectWithProperties;
                if (t.AbstractTextualObject != null)
                {
                    m_OldRTF = t.AbstractTextualObject.RTFText;
                    m_NewRTF = t.AbstractTextualObject.RTFText;
                }
            }
            else if (pObjectWithProperties is FilledObject)
            {
                AbstractTextualObject atext = ((FilledObject)pObjectWithProperties).AbstractTextualObject;
                if (atext != null)
                {
                    m_OldRTF = atext.RTFText;
                    m_NewRTF = atext.RTFText;
                }
            }

        }

        #endregion

        #region Overrides

        /// <summary>
        /// After the redo the new object outline will be displayed on the engine and its frame will be followed by the mouse.
        /// </summary>
        protected override void InitializeNewObjectOutline()
        {
            base.InitializeNewObjectOutline();
            // Puts the preview clone on screen in place of the selection while the drag is active.
            ShowTempObjHideSelection(m_VisibleObject);
        }

        /// <summary>
        /// The command will be set unactive and the command and their visible object will be removed from the engine.
        /// New temporary objects will be issued.
        /// </summary>
        public override void Cancel()
        {
            // Hands the selection back from the preview to the real object before the base class
            // deactivates the command.
            RestoreSelection(m_VisibleObject, m_Object);
            base.Cancel();
        }

        /// <summary>
        /// Before the undo will be executed the new object outline removed from the engine.
        /// </summary>
        protected override void UninitializeNewObjectOutline()
        {
            // The preview is removed from the page's temporary objects before the base class runs
            // its own teardown.
            m_CurPage.RemoveTemporaryObjects(new[] { m_VisibleObject });
            base.UninitializeNewObjectOutline();
        }

        /// <summary>
        /// Determines whether this command instance can be executed.
        /// </summary>
        /// <param name="pPoint1">Start point.</param>
        /// <param name="pPoint2">End point.</param>
        /// <returns>True if all initialisation values are valid</returns>
        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            return base.CanExecute(pPoint1, pPoint2) && m_Object != null && m_VisibleObject != null && m_CurPage != null;
        }

        /// <summary>
        /// Performs the resizing of the dedicated graphic objects (e.g. Drawn).
        /// </summary>
        /// <param name="pPoint1">Start point.</param>
        /// <param name="pPoint2">End point.</param>
        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            // The drag vector is rotated by minus the object's angle into the object's own axes.
            // For example, with Angle 90 a drag of (0,10) becomes (10,0), so dragging down widens
            // the object.
            PointF[] points = new PointF[1];
            points[0] = new PointF(pPoint2.X - pPoint1.X, pPoint2.Y - pPoint1.Y);

            Matrix tm = new Matrix();
            tm.Reset();
            tm.RotateAt(-m_VisibleObject.Angle, new PointF(0, 0), MatrixOrder.Append);
            tm.TransformPoints(points);


            // In a right-to-left locale X is negated unless the object is flipped horizontally; in
            // left-to-right it is negated only when flipped. A vertical flip negates Y.
            if (Locale.IsRightToLeft)
            {
                if (m_VisibleObject.FlippedH == false)
                    points[0].X = -points[0].X;
            }
            else
            {
                if (m_VisibleObject.FlippedH)
                    points[0].X = -points[0].X;

            }

            if (m_VisibleObject.FlippedV)
                points[0].Y = -points[0].Y;

            // Groups always, and other objects under Proportional style, keep their aspect ratio
            // by deriving the X change from the Y change. Example: frame Point2 (100,50), scales 1
            // and 1, Y change 10 gives hvector 10*100/50 = 20, new scale X (100+20)/100 = 1.2 and
            // new scale Y (50+10)/50 = 1.2. A zero scaled height falls back to the raw X change.
            if (m_VisibleObject is Group || m_Style == CommandStyle.Proportional)
            {
                float hvector;
                float reflWidth = m_VisibleObject.Frame.Point2.X;
                float reflHeigth = m_VisibleObject.Frame.Point2.Y;
                if (reflHeigth * m_ScaleYold != 0)
                {
                    // estimate width
                    hvector = points[0].Y * (reflWidth * m_ScaleXold) / (reflHeigth * m_ScaleYold);
                }
                else
                {
                    hvector = points[0].X;
                }

                float newscaleX;
                if (m_Object.Frame.Point2.X != 0)
                {
                    // New scale is the old displayed width plus the change, divided by the
                    // unscaled frame width; a zero width keeps the old scale instead of dividing
                    // by zero.
                    newscaleX = (m_Object.Frame.Point2.X * m_ScaleXold + hvector) / m_Object.Frame.Point2.X;
                }
                else
                {
                    newscaleX = m_ScaleXold;
                }

                // The derived X change replaces the raw one so the position shift below matches
                // the proportional width.
                points[0].X = hvector;
                m_ScaleXnew = newscaleX;
                if (m_Object.Frame.Point2.Y != 0)
                {
                    m_ScaleYnew = (m_Object.Frame.Point2.Y * m_ScaleYold + points[0].Y) / m_Object.Frame.Point2.Y;
                }
                else
                {
                    m_ScaleYnew = m_ScaleYold;
                }
            }
            else
            {
                // Free resizing scales each axis on its own. Dragging past the opposite edge gives
                // a negative scale, e.g. width 100, scale 1, change -150 gives -0.5, which
                // FinalizeExecute turns into a flip toggle.
                if (m_Object.Frame.Point2.X != 0)
                {
                    m_ScaleXnew = (m_Object.Frame.Point2.X * m_ScaleXold + points[0].X) / m_Object.Frame.Point2.X;
                }
                else
                {
                    m_ScaleXnew = m_ScaleXold;
                }

                if (m_Object.Frame.Point2.Y != 0)
                {
                    m_ScaleYnew = (m_Object.Frame.Point2.Y * m_ScaleYold + points[0].Y) / m_Object.Frame.Point2.Y;
                }
                else
                {
                    m_ScaleYnew = m_ScaleYold;
                }
            }

            // Flips are reapplied and the vector rotated by +angle, bringing the change back to
            // page coordinates for the position shift.
            if (Locale.IsRightToLeft)
            {
                if (m_VisibleObject.FlippedH == false)
                    points[0].X = -points[0].X;
            }
            else
            {
                if (m_VisibleObject.FlippedH)
                    points[0].X = -points[0].X;

            }

            if (m_VisibleObject.FlippedV)
                points[0].Y = -points[0].Y;

            tm.Reset();
            tm.RotateAt(m_VisibleObject.Angle, new PointF(0, 0));
            tm.TransformPoints(points);
            tm.Dispose();

            // Position moves by half the change; in the unrotated example above the change (20,10)
            // shifts the position by (10,5).
            m_PosXnew = m_PosXold + points[0].X / 2;
            m_PosYnew = m_PosYold + points[0].Y / 2;

            // Font sizes are multiplied by the absolute ratio of new to old X scale, applied to
            // the preview's RTF, which ProcessNewObjectOutline leaves at its original size, so the
            // ratio is not applied twice. A zero old scale keeps the old RTF.
            if (m_Style == CommandStyle.Proportional)
            {
                if (m_VisibleObject is Text || m_VisibleObject is FilledObject)
                {
                    AbstractTextualObject atext;
                    if (m_VisibleObject is Text)
                    {
                        atext = ((Text)m_VisibleObject).AbstractTextualObject;
                    }
                    else
                    {
                        atext = ((FilledObject)m_VisibleObject).AbstractTextualObject;
                    }

                    if (atext != null)
                    {
                        if (m_ScaleXold != 0)
                        {
                            m_NewRTF = RTFFormater.IncreaseFontSize(atext.RTFText, Math.Abs(m_ScaleXnew / m_ScaleXold));
                        }
                        else
                        {
                            m_NewRTF = m_OldRTF;
                        }
                    }
                }
            }

            // Writes the computed values to the real object before the base Execute runs.
            FinalizeExecute(null);

            base.Execute(pPoint1, pPoint2);

            // New bounds are added and merged with the old ones into a single rectangle covering
            // both.
            AbstractRectangle rectangle = m_Object.GetSelectionBounds();
            UpdateRegion.Add((RectangleF)rectangle);
            UnionUpdateRectangles();

            List<ObjectWithProperties> objlist = new List<ObjectWithProperties>();
            // Collects the preview into objlist via GetUngroupedObjects and disposes every object
            // listed.
            Utility.GetUngroupedObjects(new List<ObjectWithProperties> { m_VisibleObject }, objlist, true);
            foreach (ObjectWithProperties o in objlist)
            {
                o.Dispose();
            }
            m_VisibleObject = null;

            GC.Collect();

            // The undo point is created last, once the object holds its final state.
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        /// <summary>
        /// Gets the outline region.
        /// </summary>
        /// <returns>Outline region.</returns>
        private AbstractRectangle GetOutlineRegion()
        {
            // Pads the preview bounds by 30 units on each side, so the invalidated area is 60
            // units wider and taller.
            AbstractRectangle selection = m_VisibleObject.GetSelectionBounds();
            // Infalte the selection a little-bit to bo sure to not left a trail of the selection outline
            return new AbstractRectangle(
                new PointF(selection.Point1.X - 30, selection.Point1.Y - 30),
                new PointF(selection.Point2.X + 30, selection.Point2.Y + 30));
        }

        /// <summary>
        /// Informs the client can start acquiring the mouse position and after that update the engine outline.
        /// </summary>
        /// <param name="pView">View.</param>
        /// <param name="pEngine">Engine.</param>
        /// <param name="pPoint1">Start point.</param>
        /// <param name="pPoint2">End point.</param>
        protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
        {
            // Repeats Execute's math but writes scale and position straight onto the preview; each
            // call starts from the old values, so the preview follows the whole drag from pPoint1.
            ExcludeFromSelection(m_Object);
            PointF[] points = new PointF[1];
            points[0] = new PointF(pPoint2.X - pPoint1.X, pPoint2.Y - pPoint1.Y);

            Matrix tm = new Matrix();
            tm.Reset();
            tm.RotateAt(-m_VisibleObject.Angle, new PointF(0, 0), MatrixOrder.Append);
            tm.TransformPoints(points);


            if (Locale.IsRightToLeft)
            {
                if (m_VisibleObject.FlippedH == false)
                    points[0].X = -points[0].X;
            }
            else
            {
                if (m_VisibleObject.FlippedH)
                    points[0].X = -points[0].X;

            }

            if (m_VisibleObject.FlippedV)
                points[0].Y = -points[0].Y;

            float newscaleX, newscaleY;
            if (m_VisibleObject is Group || m_Style == CommandStyle.Proportional)
            {
                float hvector;
                float reflWidth = m_VisibleObject.Frame.Point2.X;
                float reflHeigth = m_VisibleObject.Frame.Point2.Y;
                if (reflHeigth * m_ScaleYold != 0)
                {
                    // estimate width
                    hvector = points[0].Y * (reflWidth * m_ScaleXold) / (reflHeigth * m_ScaleYold);
                }
                else
                {
                    hvector = points[0].X;
                }

                if (m_Object.Frame.Point2.X != 0)
                {
                    newscaleX = (m_Object.Frame.Point2.X * m_ScaleXold + hvector) / m_Object.Frame.Point2.X;
                }
                else
                {
                    newscaleX = m_ScaleXold;
                }

                points[0].X = hvector;

                if (m_Object.Frame.Point2.Y != 0)
                {
                    newscaleY = (m_Object.Frame.Point2.Y * m_ScaleYold + points[0].Y) / m_Object.Frame.Point2.Y;
                }
                else
                {
                    newscaleY = m_ScaleYold;
                }
            }
            else
            {
                if (m_Object.Frame.Point2.X != 0)
                {
                    newscaleX = (m_Object.Frame.Point2.X * m_ScaleXold + points[0].X) / m_Object.Frame.Point2.X;
                }
                else
                {
                    newscaleX = m_ScaleXold;
                }

                if (m_Object.Frame.Point2.Y != 0)
                {
                    newscaleY = (m_Object.Frame.Point2.Y * m_ScaleYold + points[0].Y) / m_Object.Frame.Point2.Y;
                }
                else
                {
                    newscaleY = m_ScaleYold;
                }
            }

            // Scale is set on the preview before the position is derived; flip flags are not
            // toggled here, so a negative scale simply stays on the preview.
            m_VisibleObject.Scale = new PointF(newscaleX, newscaleY);

            if (Locale.IsRightToLeft)
            {
                if (m_VisibleObject.FlippedH == false)
                    points[0].X = -points[0].X;
            }
            else
            {
                if (m_VisibleObject.FlippedH)
                    points[0].X = -points[0].X;

            }

            if (m_VisibleObject.FlippedV)
                points[0].Y = -points[0].Y;

            tm.Reset();
            tm.RotateAt(m_VisibleObject.Angle, new PointF(0, 0));
            tm.TransformPoints(points);
            tm.Dispose();

            m_VisibleObject.Position = new PointF(m_PosXold + points[0].X / 2, m_PosYold + points[0].Y / 2);

            if (m_Style == CommandStyle.Proportional)
            {
                if (m_VisibleObject is Text || m_VisibleObject is FilledObject)
                {
                    AbstractTextualObject atext;
                    if (m_VisibleObject is Text)
                    {
                        atext = ((Text)m_VisibleObject).AbstractTextualObject;
                        if (atext != null)
                        {

                            // A clone of the text is taken before its fonts are enlarged; after
                            // the padded region is invalidated the clone, with the original RTF,
                            // replaces the enlarged text, so the next call scales from the
                            // original size again.
                            AbstractTextualObject atext2 = atext.Clone();
                            if (m_ScaleXold != 0)
                            {
                                atext.RTFText = RTFFormater.IncreaseFontSize(atext.RTFText, Math.Abs(m_VisibleObject.Scale.X / m_ScaleXold));
                            }
                            // make the update region small, because the RTF increasing can be overshot
                            pEngine.InvalidateRegion(pView, m_CurPage, GetOutlineRegion());
                            ((Text)m_VisibleObject).AbstractTextualObject = atext2;
                        }
                        else
                        {
                            // Every branch below invalidates the same padded outline region; only
                            // the text branches also handle the RTF.
                            pEngine.InvalidateRegion(pView, m_CurPage, GetOutlineRegion());
                        }
                    }
                    else
                    {
                        atext = ((FilledObject)m_VisibleObject).AbstractTextualObject;
                        if (atext != null)
                        {
                            AbstractTextualObject atext2 = atext.Clone();
                            if (m_ScaleXold != 0)
                            {
                                atext.RTFText = RTFFormater.IncreaseFontSize(atext.RTFText, Math.Abs(m_VisibleObject.Scale.X / m_ScaleXold));
                            }
                            // make the update region small, because the RTF increasing can be overshot
                            pEngine.InvalidateRegion(pView, m_CurPage, GetOutlineRegion());
                            ((FilledObject)m_VisibleObject).AbstractTextualObject = atext2;
                        }
                        else
                        {
                            pEngine.InvalidateRegion(pView, m_CurPage, GetOutlineRegion());
                        }
                    }
                }
                else
                {
                    pEngine.InvalidateRegion(pView, m_CurPage, GetOutlineRegion());
                }
            }
            else
            {
                pEngine.InvalidateRegion(pView, m_CurPage, GetOutlineRegion());
            }
        }

        /// <summary>
        /// Finalizes the execute.
        /// </summary>
        /// <param name="pView">The p view.</param>
        private void FinalizeExecute(IView pView)
        {
            // A negative product means the new scale has the opposite sign of the current one, so
            // the flip flag is toggled. Example: current 1, new -0.5 gives -0.5 and toggles
            // FlippedH; a zero product toggles nothing.
            if (m_ScaleXnew * m_Object.Scale.X < 0)
            {
                m_Object.FlippedH = !m_Object.FlippedH;
            }
            if (m_ScaleYnew * m_Object.Scale.Y < 0)
            {
                m_Object.FlippedV = !m_Object.FlippedV;
            }
            // Scale and position are written after the flip flags, then the stored new RTF
            // replaces the text of any textual part.
            m_Object.Scale = new PointF(m_ScaleXnew, m_ScaleYnew);
            m_Object.Position = new PointF(m_PosXnew, m_PosYnew);
            if (m_Object is Text)
            {
                AbstractTextualObject atext = ((Text)m_Object).AbstractTextualObject;
                if (atext != null)
                {
                    atext.RTFText = m_NewRTF;
                }
            }
            else if (m_Object is FilledObject)
            {
                AbstractTextualObject atext = ((FilledObject)m_Object).AbstractTextualObject;
                if (atext != null)
                {
                    atext.RTFText = m_NewRTF;
                }
            }
            // The selection is pointed back at the real object once it has its new state.
            RestoreSelection(m_Object);
        }

        /// <summary>
        /// Merges all UpdateRegion entries into one bounding rectangle; an empty list is left
        /// unchanged. Example: (0,0,10,10) and (20,20,5,5) become (0,0,25,25).
        /// </summary>
        private void UnionUpdateRectangles()
        {
            if (UpdateRegion.Count == 0)
                return;

            RectangleF result = UpdateRegion[0];
            for (int i = 1; i < UpdateRegion.Count; i++)
            {
                result = RectangleF.Union(result, UpdateRegion[i]);
            }
            UpdateRegion.Clear();
            UpdateRegion.Add(result);
        }

        #endregion
    }
}
