/*
 * Context menu item that mirrors an IGuiCommand. It takes the command's small icon and enabled
 * state, stores its type in Tag, runs the command on click and follows later changes through the
 * command's Changed event.
 */
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Model.Interface;

namespace EldeVel.DrawingTool.ContextMenus
{
    public class DTContextMenuItem : ToolStripMenuItem
    {
        protected IGuiCommand _command;
        protected DTContextMenuStrip _parent;

        public DTContextMenuItem(string text, IGuiCommand command, DTContextMenuStrip parent)
            : base(text)
        {
            _parent = parent;
            // With a null command the item stays disabled and gets no click handler.
            if (command != null)
            {
                Click += OnClick;
                Enabled = command.Enabled;
                Tag = command.Type;
                _command = command;
                _command.Changed += OnCommandChanged;
                if (command.IconSmall != null)
                    Image = command.IconSmall;
            }
            else
            {
                Enabled = false;
            }
        }

        protected virtual void OnCommandChanged(object pSender, System.EventArgs pEventArgs)
        {
            // Only Enabled is refreshed here; the text and image stay as the constructor set them.
            Enabled = _command.Enabled;
        }

        private void OnClick(object sender, System.EventArgs e)
        {
            if (_command != null)
                _command.Execute();
        }
    }
}
