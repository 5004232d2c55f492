/*
 * The drawing tool's toolbar window, the owner of its settings dialog. Going back to the previous
 * drawing tool goes through the mouse person's profile, which remembers the tool before the
 * current one.
 */
using System.Windows.Forms;

namespace EldeVel.DrawingTool
{
    internal sealed class ToolbarForm : Form
    {
        public void SetPreviousDrawingTool()
        {
            EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().Profile.SetPreviousTool();
        }
    }
}
