/*
 * A context menu item whose check mark follows its command's Checked state. When that state turns
 * on, every other item in the same strip is unchecked, so at most one item there shows as checked
 * at a time, like radio buttons.
 */
#region using
using System;
using System.Windows.Forms;
using EldeVel.Model.Interface;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model;
#endregion
namespace EldeVel.DrawingTool.ContextMenus
{
    public class DTContextMenuCheckableItem : DTContextMenuItem
    {
        public DTContextMenuCheckableItem(String text, IGuiCommand command, DTContextMenuStrip parent, bool isChecked)
            : base(text, command, parent)
        {
            this.Checked = isChecked;
        }

        protected override void OnCommandChanged(object sender, EventArgs e)
        {
            base.OnCommandChanged(sender, e);
            // A command that is not checkable leaves the check mark as it was set in the
            // constructor.
            if (sender is AbstractGuiCheckableCommand)
            {
                AbstractGuiCheckableCommand com = (AbstractGuiCheckableCommand)sender;
                this.Checked = com.Checked;
                // Turning a check off only clears this item; sibling items are changed only when
                // this one becomes checked.
                if (this.Checked)
                {
                    ToolStrip p = this.GetCurrentParent();
                    if (p != null && p.Items != null)
                    {
                        foreach (ToolStripItem entry in this.GetCurrentParent().Items)
                        {
                            ToolStripMenuItem item = entry as ToolStripMenuItem;
                            if (item != null && item != this)
                            {
                                item.Checked = false;
                            }
                        }
                    }
                }
            }
        }
    }
}
