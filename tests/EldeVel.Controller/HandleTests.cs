using System.Drawing;
using System.Windows.Forms;
using EldeVel.Utility;
using Xunit;

namespace EldeVelController.Tests
{
    public partial class ControllerTests
    {
        [Fact]
        public void FrameCornerDrag_ResizesTheSelectedStroke()
        {
            DrawStroke();
            m_Commands.GetCommand(GuiCommandType.Selection).Execute();
            m_View.Drag(MouseButtons.Left, new Point(150, 100), new Point(250, 150), new Point(350, 250));
            // The size handle sits on the frame's lower right corner.
            Point corner = Point.Round(m_View.WorldPointToViewPoint(Page[0].GetSelectionBounds().Point2));
            m_View.Drag(MouseButtons.Left, corner, corner + new Size(20, 20), corner + new Size(40, 40));
            Assert.NotEqual(new PointF(1, 1), Page[0].Scale);
        }
    }
}
