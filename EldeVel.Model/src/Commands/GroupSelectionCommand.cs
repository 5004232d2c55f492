/*
 * Combines the unlocked selected objects of a page into one new group. The constructor walks the
 * page in its own order, keeps objects that are in the selection and have LockMode.Nothing, and
 * sizes the group from their combined bounds and their largest line weight. Execute needs at least
 * two such objects. It clones each one into the group relative to the group's frame and copies its
 * audio state. FinalizeExecute then removes the originals and appends the group, and an undo point
 * is created.
 */
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    public sealed class GroupSelectionCommand
        : BasePageCommand
    {
        #region Variables and Properties
        private readonly Group m_Group;
        private readonly List<ObjectWithProperties> m_OldObjects; // Набор первичных объектов.
        private readonly List<ObjectWithProperties> m_Selection; // Выделенные объекты для группирования
        #endregion

        #region Constructor
        public GroupSelectionCommand(Page pPage, Selection pSelection) 
            : base(CommandName.GroupSelection, pPage)
        {
            m_Selection = new List<ObjectWithProperties>();
            m_OldObjects = new List<ObjectWithProperties>();
            // Запомнить состояние старого ПО
            foreach (ObjectWithProperties owp in pPage)
            {
                m_OldObjects.Add(owp);
            }
            // Selected objects are gathered in page order, not in selection order.
            foreach (ObjectWithProperties owp in pPage)
            {
                if (owp.LockMode == LockMode.Nothing && pSelection.Contains(owp))
                {
                    m_Selection.Add(owp);
                }
            }
            m_Group = new Group();

            AbstractRectangle Rect = ObjectWithProperties.GetBoundFor(m_Selection, 0);
            float Line_Weight_To_Find = ObjectWithProperties.GetMaxWeightFor(m_Selection);
            // Example: a maximum weight of 3 gives 4.23, which is rounded up to 5.
            var lineWeight = (uint)System.Math.Ceiling(Line_Weight_To_Find * 1.41);
            m_Group.Properties.Add(
                PropertyTypes.LineWeight,
                new LineWeightPropertyValue(lineWeight));

            float fTempWidth = Rect.Point2.X - Rect.Point1.X;
            float fTempHeight = Rect.Point2.Y - Rect.Point1.Y;
            // Position is the centre of the bounds, and the frame runs from the origin to the
            // width and height. For bounds (10, 20) to (50, 80), that is position (30, 50) and
            // frame end (40, 60).
            float fTempPosX = Rect.Point1.X + fTempWidth / 2.0f;
            float fTempPosY = Rect.Point1.Y + fTempHeight / 2.0f;

            m_Group.Frame = new AbstractRectangle(
                    PointF.Empty,
                    new PointF(fTempWidth, fTempHeight));

            m_Group.Position = new PointF(fTempPosX, fTempPosY);

        }
        #endregion

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // One object is enough here, but Execute cancels when fewer than two were collected.
            return base.CanExecute(pPoint1, pPoint2) && m_CurPage != null && m_Selection.Count > 0;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            if (m_Selection.Count < 2)
            {
                Cancel();
                return;
            }

            foreach (ObjectWithProperties owp in m_Selection)
            {
                ObjectWithProperties owp1 = owp.Clone();
                // Relies on the group's frame and position being set in the constructor before any
                // child is added.
                owp1.TransformRelativeToGroup(m_Group, true);
                m_Group.Add(owp1);

                Utility.CopyAudioState(owp, owp1);
            }

            FinalizeExecute(null);
            AbstractRectangle owpBounds = m_Group.GetSelectionBounds();
            UpdateRegion.Add((RectangleF)(owpBounds));

            // Создать точку сохранения
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        public void FinalizeExecute(IView pView)
        {
            foreach (ObjectWithProperties owp in m_Selection)
            {
                m_CurPage.Remove(owp);
            }
            m_CurPage.Add(m_Group);
        }
    }
}
