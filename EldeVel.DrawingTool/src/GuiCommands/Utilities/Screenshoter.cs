/*
 * Takes a picture of the screen as it is shown, drawings of the tool included.
 */
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Model.Interface;

namespace EldeVel.DrawingTool.GuiCommands.Utilities
{
    internal sealed class Screenshoter
    {
        private readonly IController m_Controller;

        public Screenshoter(IController pController)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// The whole desktop over all screens, or only the primary screen. The view is redrawn
        /// first so the last strokes are in the picture.
        /// </summary>
        public Bitmap GetScreenShot(bool pAllScreens)
        {
            if (m_Controller.ActiveView != null)
            {
                m_Controller.ActiveView.Update();
            }
            Rectangle bounds = pAllScreens ? SystemInformation.VirtualScreen : Screen.PrimaryScreen.Bounds;
            Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            }
            return bitmap;
        }
    }
}
