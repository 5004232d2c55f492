/*
 * Turns every shaded object on a page gray as one undoable command. The constructor flattens the
 * page objects and records each object's current shade type in matching order before anything
 * changes. Execute then recolors the objects and records an undo point.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EldeVel.Model.Abstractions;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    internal sealed class DisplayAllShade : BasePageCommand
    {
        // Page contained objects
        private readonly List<ObjectWithProperties> m_Objects;
        /// <summary>
        /// Same order as m_Objects: entry i is the shade type object i had when the command was
        /// built.
        /// </summary>
        private readonly List<ShadeType> m_OldShadeStyles;

        public DisplayAllShade(IList<ObjectWithProperties> pPageObjects, Page pParent)
            : base(CommandName.DisplayAllShade, pParent)
        {
            m_Objects = new List<ObjectWithProperties>();
            Utility.GetUngroupedObjects(pPageObjects, m_Objects, true, true);
            m_OldShadeStyles = new List<ShadeType>();
            foreach (ObjectWithProperties owp in m_Objects)
            {
                m_OldShadeStyles.Add(owp.Shade.ShadeType);
            }
        }

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // If flattening finds no objects, the command is not offered.
            return base.CanExecute(pPoint1, pPoint2) && m_Objects.Count > 0;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            base.Execute(pPoint1, pPoint2);
            foreach (ObjectWithProperties owp in m_Objects)
            {
                // Objects set to NoShade keep it; any other shade type becomes Gray.
                if (owp.Shade.ShadeType != ShadeType.NoShade)
                {
                  owp.Shade.ShadeType = ShadeType.Gray;
                }
            }
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }
    }
}
