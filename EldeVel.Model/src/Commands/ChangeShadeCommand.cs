/*
 * Sets one shade type on every object captured from the selection when the command is built. Each
 * object's previous shade type is recorded at the same index as the object. On execution, each
 * object's transformed shade bounds are added as an update region, and then a single undo point is
 * registered.
 */
using System.Collections.Generic;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    /// <summary>Команда изменения заливки объекта</summary>
    internal sealed class ChangeShadeCommand : BasePageCommand
    {
        /// <summary>Новый тип заливки</summary>
        private readonly ShadeType m_NewShadeMode;
        /// <summary>Список выбранных объектов</summary>
        private readonly List<ObjectWithProperties> m_Objects;
        /// <summary>Список предыдущих типов заливки</summary>
        private readonly List<ShadeType> m_OldShadeModes;

        /// <summary>Конструктор</summary>
        /// <param name="pSelection">Ссылка на выделяемую область</param>
        /// <param name="pShadeType">новый тип заливки</param>
        /// <param name="pParent">страница</param>
        public ChangeShadeCommand(Selection pSelection, ShadeType pShadeType, Page pParent)
            : base(CommandName.ChangeShade, pParent)
        {
            // Copying the selection fixes which objects this command affects; later changes to the
            // selection do not alter the list.
            m_Objects = new List<ObjectWithProperties>(pSelection);

            m_NewShadeMode = pShadeType;

            m_OldShadeModes = new List<ShadeType>();
            foreach (ObjectWithProperties obj in m_Objects)
            {
                // Index i here matches index i of m_Objects, so the old shade type stays paired
                // with its object.
                m_OldShadeModes.Add(obj.Shade.ShadeType);
            }
        }

        public override bool CanExecute(System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
        {
            return base.CanExecute(pPoint1, pPoint2) && m_Objects != null;
        }

        public override void Execute(System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
        {
            base.Execute(pPoint1, pPoint2);

            foreach (var obj in m_Objects)
            {
                obj.Shade.ShadeType = m_NewShadeMode;

                // Add update region
                System.Drawing.PointF[] pts = obj.GetShadeRegionLocalPoints();
                // Shade points come in object-local space. Transforming them by the global matrix
                // puts them in page space before the axis-aligned box is taken, so a rotated
                // object yields the box around its rotated corners.
                obj.GetGlobalTransformMatrix().TransformPoints(pts);

                AbstractRectangle objectRectangle = AbstractRectangle.FindAABB(pts);
                UpdateRegion.Add(objectRectangle);
            }

            // Created once, after every object has been changed and its region added.
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }
    }
}
