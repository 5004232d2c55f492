/*
 * Drags selected objects. The constructor clones the selection into a preview list, shown as
 * temporary page objects, and records each clone's starting coordinates: for a line its midpoint
 * and both endpoints, otherwise its Position. During the drag, ProcessNewObjectOutline moves the
 * clones by the current offset and invalidates their bounds. Execute computes final coordinates
 * for the real objects and applies them through FinalizeExecute. It then merges the old and new
 * update regions when they overlap, drops the preview and creates an undo point. All per-object
 * arrays are indexed in step with the preview list and the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    /// <summary>Команда перемещения выделенных объектов</summary>
    public sealed class MoveSelectionCommand : BasePageCommand
    {
        /// <summary>Перемещения объектов по X</summary>
        private readonly float[] m_Dx;
        /// <summary>Перемещения объектов по Y</summary>
        private readonly float[] m_Dy;
        /// <summary>Ссылка на интерфейс Engine</summary>
        private readonly IEngine m_Engine;
        /// <summary>Координаты первой точки линии по X после перемещения</summary>
        private readonly float[] m_Line1Xnew;
        /// <summary>Координаты первой точки линии по X до перемещения</summary>
        private readonly float[] m_Line1Xold;
        /// <summary>Координаты первой точки линии по Y после перемещения</summary>
        private readonly float[] m_Line1Ynew;
        /// <summary>Координаты первой точки линии по Y до перемещения</summary>
        private readonly float[] m_Line1Yold;
        /// <summary>Координаты второй точки линии по X после перемещения</summary>
        private readonly float[] m_Line2Xnew;
        /// <summary>Координаты второй точки линии по X до перемещения</summary>
        private readonly float[] m_Line2Xold;
        /// <summary>Координаты второй точки линии по Y после перемещения</summary>
        private readonly float[] m_Line2Ynew;
        /// <summary>Координаты второй точки линии по Y до перемещения</summary>
        private readonly float[] m_Line2Yold;
        /// <summary>Координаты по X точки перемещения</summary>
        private readonly float[] m_PosXnew;
        /// <summary>Координаты по X точки перемещения</summary>
        private readonly float[] m_PosXold;
        /// <summary>Координаты по Y точки перемещения</summary>
        private readonly float[] m_PosYnew;
        /// <summary>Координаты по Y точки перемещения</summary>
        private readonly float[] m_PosYold;
        /// <summary>Ссылка на выделяемую область</summary>
        private readonly List<ObjectWithProperties> m_Selection;
        /// <summary>Ссылка на интерфейс View</summary>
        private readonly IView m_View;
        /// <summary>Ссылка на выделенные объекты (перемещаемая копия)</summary>
        private readonly List<ObjectWithProperties> m_VisibleObject;

        /// <summary>Конструктор</summary>
        /// <param name="pPage">Указатель на страницу</param>
        /// <param name="pSelection">Выделенные объекты</param>
        /// <param name="pView">Ссылка на View-интерфейс</param>
        /// <param name="pEngine">Ссылка на Engine-интерфейс</param>
        internal MoveSelectionCommand(Page pPage, Selection pSelection, IView pView, IEngine pEngine)
            : base(CommandName.Move, pPage)
        {
            m_View = pView;
            m_Engine = pEngine;

            m_VisibleObject = new List<ObjectWithProperties>();

            // Execute and FinalizeExecute index this list with the same i as the arrays sized from
            // the preview list, so both lists must hold the same objects in the same order.
            m_Selection = new List<ObjectWithProperties>(pSelection);

            //Сохранить регион
            AbstractRectangle oldRegion = ObjectWithProperties.GetSelectionBoundFor(m_Selection);
            // The pre-move bounds are added first, so Execute later reads them as UpdateRegion[0]
            // when comparing them with the new bounds.
            UpdateRegion.Add(oldRegion);

            foreach (ObjectWithProperties aObj in pSelection)
            {
                // Media objects with a non-solid shade are previewed through an image copy. If
                // that copy throws, the error is reported and an ordinary clone is used instead.
                // Each path adds exactly one preview entry per selected object, keeping indices
                // aligned.
                if (aObj is BaseMediaObject && aObj.Shade.ShadeType != ShadeType.SolidColor)
                {
                    try
                    {
                        ImageObject aClone = (aObj as BaseMediaObject).CloneImage();
                        m_VisibleObject.Add(aClone);
                        continue;
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                        MessageBox.ShowOKError(ex + ex.StackTrace);
                        m_VisibleObject.Add(aObj.Clone());
                        continue;
                    }
                }
                m_VisibleObject.Add(aObj.Clone());
            }
            foreach (ObjectWithProperties aObj in m_VisibleObject)
            {
                if ((aObj is Group) && ((aObj as Group).Shade.ShadeType != ShadeType.SolidColor))
                    Utility.ReplaceVideoByImage((aObj as Group), 0.0f, false,false);
            }
            foreach (ObjectWithProperties aObj in m_VisibleObject)
            {
                aObj.RenewMediaRegion();
            }

            // Every array has one slot per preview object. Slots for null objects, and for lines
            // without an AbstractLine, stay 0.
            m_PosXold = new float[m_VisibleObject.Count];
            m_PosYold = new float[m_VisibleObject.Count];
            m_PosXnew = new float[m_VisibleObject.Count];
            m_PosYnew = new float[m_VisibleObject.Count];

            m_Line1Xold = new float[m_VisibleObject.Count];
            m_Line1Yold = new float[m_VisibleObject.Count];
            m_Line2Xold = new float[m_VisibleObject.Count];
            m_Line2Yold = new float[m_VisibleObject.Count];

            m_Line1Xnew = new float[m_VisibleObject.Count];
            m_Line1Ynew = new float[m_VisibleObject.Count];
            m_Line2Xnew = new float[m_VisibleObject.Count];
            m_Line2Ynew = new float[m_VisibleObject.Count];

            // m_Dx and m_Dy are filled below with each object's starting point and are not changed
            // afterwards. A new coordinate is therefore start plus pPoint2, so pPoint2 acts as the
            // drag offset, not an absolute target.
            m_Dx = new float[m_VisibleObject.Count];
            m_Dy = new float[m_VisibleObject.Count];
            for (int i = 0; i < m_VisibleObject.Count; i++)
            {
                ObjectWithProperties aObject = m_VisibleObject[i];
                if (aObject != null)
                {
                    var aLine = aObject as Line;
                    if (aLine != null)
                    {
                        if (aLine.AbstractLine != null)
                        {
                            PointF p1 = aLine.AbstractLine.Point1;
                            PointF p2 = aLine.AbstractLine.Point2;

                            // A line's reference point is the midpoint of its endpoints; for
                            // example, endpoints (10,20) and (30,40) give (20,30).
                            m_PosXold[i] = (p1.X + p2.X) / 2;
                            m_PosYold[i] = (p1.Y + p2.Y) / 2;
                            m_PosXnew[i] = (p1.X + p2.X) / 2;
                            m_PosYnew[i] = (p1.Y + p2.Y) / 2;

                            m_Dx[i] = (p1.X + p2.X) / 2;
                            m_Dy[i] = (p1.Y + p2.Y) / 2;

                            // Both endpoints are kept so the line can be moved rigidly. The new
                            // arrays start equal to the old ones, so applying them before any
                            // Execute leaves the line in place.
                            m_Line1Xold[i] = p1.X;
                            m_Line1Yold[i] = p1.Y;
                            m_Line2Xold[i] = p2.X;
                            m_Line2Yold[i] = p2.Y;

                            m_Line1Xnew[i] = p1.X;
                            m_Line1Ynew[i] = p1.Y;
                            m_Line2Xnew[i] = p2.X;
                            m_Line2Ynew[i] = p2.Y;
                        }
                    }
                    else
                    {
                        // Non-line objects use their Position as the reference point, starting
                        // from the same value in the old, new and offset arrays.
                        m_PosXold[i] = aObject.Position.X;
                        m_PosYold[i] = aObject.Position.Y;

                        m_PosXnew[i] = aObject.Position.X;
                        m_PosYnew[i] = aObject.Position.Y;

                        m_Dx[i] = aObject.Position.X;
                        m_Dy[i] = aObject.Position.Y;
                    }
                }
            }
        }

        protected override void InitializeNewObjectOutline()
        {
            base.InitializeNewObjectOutline();
            // Registers the clones as temporary page objects so the preview is drawn while
            // dragging.
            m_CurPage.AddTemporaryObjects(m_VisibleObject);
        }

        protected override void UninitializeNewObjectOutline()
        {
            // The preview is removed before base cleanup, mirroring the order used in
            // InitializeNewObjectOutline.
            m_CurPage.RemoveTemporaryObjects(m_VisibleObject);
            base.UninitializeNewObjectOutline();
        }

        public override void Cancel()
        {
            // Only the temporary preview needs removing here, because the real objects are moved
            // only through FinalizeExecute.
            m_CurPage.RemoveTemporaryObjects(m_VisibleObject);
            base.Cancel();
        }

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            return base.CanExecute(pPoint1, pPoint2)
                    && m_View != null
                    && m_Engine != null
                    && m_Selection != null
                    && m_CurPage != null;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            base.Execute(pPoint1, pPoint2);

            // Only fills the new-coordinate arrays; the objects themselves are changed afterwards
            // in FinalizeExecute.
            for (int i = 0; i < m_Selection.Count; i++)
            {
                ObjectWithProperties aset = m_Selection[i];
                var aline = aset as Line;
                if (aline != null)
                {
                    if (aline.AbstractLine != null)
                    {
                        // Because m_Dx equals m_PosXold, this reduces to the old endpoint plus the
                        // offset. For example, endpoint (10,20) with pPoint2 (5,-3) becomes
                        // (15,17), and both endpoints shift by the same amount.
                        m_Line1Xnew[i] = m_Dx[i] + pPoint2.X - m_PosXold[i] + m_Line1Xold[i];
                        m_Line1Ynew[i] = m_Dy[i] + pPoint2.Y - m_PosYold[i] + m_Line1Yold[i];
                        m_Line2Xnew[i] = m_Dx[i] + pPoint2.X - m_PosXold[i] + m_Line2Xold[i];
                        m_Line2Ynew[i] = m_Dy[i] + pPoint2.Y - m_PosYold[i] + m_Line2Yold[i];
                    }
                }
                else
                {
                    // Start plus offset; for example, Position (100,50) with pPoint2 (5,-3)
                    // becomes (105,47).
                    m_PosXnew[i] = m_Dx[i] + pPoint2.X;
                    m_PosYnew[i] = m_Dy[i] + pPoint2.Y;
                }
            }
            // Applies the computed coordinates to the real selected objects before their new
            // bounds are measured below.
            FinalizeExecute(null);

            // Add update region
            AbstractRectangle newUpdateRegion = ObjectWithProperties.GetSelectionBoundFor(m_Selection);
            // This new region is read as UpdateRegion[1] below, next to the constructor's old
            // region at index 0.
            UpdateRegion.Add(newUpdateRegion);
            // Если регионы перекрываются, то обоединить в основной

            if (UpdateRegion[0].IntersectsWith(UpdateRegion[1]))
            {
                // Overlapping old and new rectangles are merged into one. Disjoint ones stay as
                // two separate regions.
                UnionUpdateRectangles();
            }


            // Очистка контейнера, что бы не портить выделение
            m_VisibleObject.Clear();

            // Runs after the preview list has been cleared, when this command no longer references
            // the clones.
            GC.Collect();

            // The undo point is recorded only after the objects are moved and the update regions
            // are settled.
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        /// <summary>Вызывается вне Execute</summary>
        /// <param name="pView">ссылка на View</param>
        /// <param name="pEngine">ссылка на Engine</param>
        /// <param name="pPoint1">начальная точка</param>
        /// <param name="pPoint2">конечная точка</param>
        protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
        {
            // Called for each pointer update during the drag. It moves only the clones, using the
            // same formulas as Execute, so the preview ends where the objects will be placed.
            for (int i = 0; i < m_VisibleObject.Count; i++)
            {
                ObjectWithProperties aset = m_VisibleObject[i];
                var aline = aset as Line;
                if (aline != null)
                {
                    if (aline.AbstractLine != null)
                    {

                        aline.AbstractLine.Point1 = new PointF(m_Dx[i] + pPoint2.X - m_PosXold[i] + m_Line1Xold[i],
                                                               m_Dy[i] + pPoint2.Y - m_PosYold[i] + m_Line1Yold[i]);

                        aline.AbstractLine.Point2 = new PointF(m_Dx[i] + pPoint2.X - m_PosXold[i] + m_Line2Xold[i],
                                                          m_Dy[i] + pPoint2.Y - m_PosYold[i] + m_Line2Yold[i]);


                    }
                }
                else
                    if (aset != null) aset.Position = new PointF(m_Dx[i] + pPoint2.X, m_Dy[i] + pPoint2.Y);
            }

            // Invalidates the clones' bounds at their new place so the view redraws the preview.
            m_Engine.InvalidateRegion(m_View, m_CurPage, ObjectWithProperties.GetSelectionBoundFor(m_VisibleObject));
        }

        /// <summary>
        /// Finalize perform transformation
        /// </summary>
        /// <param name="pView">IView that used for control movement</param>
        public void FinalizeExecute(IView pView)
        {
            // Writes the stored coordinates into the selected objects: both endpoints for lines,
            // Position for everything else. Lines without an AbstractLine and null entries are
            // skipped.
            for (int i = 0; i < m_Selection.Count; i++)
            {
                ObjectWithProperties aset = m_Selection[i];
                var aline = aset as Line;
                if (aline != null)
                {
                    if (aline.AbstractLine != null)
                    {
                        aline.AbstractLine.Point1 = new PointF(m_Line1Xnew[i],
                                                               m_Line1Ynew[i]);

                        aline.AbstractLine.Point2 = new PointF(m_Line2Xnew[i],
                                                               m_Line2Ynew[i]);
                    }
                }
                else
                    if (aset != null) aset.Position = new PointF(m_PosXnew[i], m_PosYnew[i]);
            }
        }

        /// <summary>
        /// Joins update regions into one rectangle
        /// </summary>
        private void UnionUpdateRectangles()
        {
            // An empty list returns early, so UpdateRegion[0] is never read when there is nothing
            // to merge.
            if (UpdateRegion.Count == 0)
            {
                return;
            }

            RectangleF aRegion = UpdateRegion[0];
            for (int i = 1; i < UpdateRegion.Count; i++)
            {
                // Example: (0,0,10,10) and (5,5,10,10) union to (0,0,15,15), the smallest
                // rectangle covering both.
                aRegion = RectangleF.Union(aRegion, UpdateRegion[i]);
            }
            // Replaces all previous entries with the single merged rectangle.
            UpdateRegion.Clear();

            UpdateRegion.Add(aRegion);
        }
    }
}
