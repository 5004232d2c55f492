using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EldeVel.DrawingTool.ContextMenus;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;

namespace EldeVelDrawingTool.Tests
{
    /// <summary>
    /// The page menu that the view shows on a right click, on the tool that DrawingToolTests builds.
    /// </summary>
    public class DrawingToolContextMenuTests
    {
        [Fact]
        public void AllClearEmptiesThePage()
        {
            Assert.NotNull(DrawingToolTests.Commands);
            IController controller = ServiceManager.GetController();
            Page page = controller.ActiveView.Page;
            page.Add(new EldeVel.Model.Drawn.Pen { Points = new List<PointF> { new PointF(10, 10), new PointF(200, 120) } });
            controller.FireModelChanged(null);
            using (var menu = new DTPageContextMenuStrip())
            {
                menu.Items.Cast<ToolStripItem>().First(item => GuiCommandType.ClearAll.Equals(item.Tag)).PerformClick();
            }
            Assert.Equal(0, page.Count);
        }
    }
}
