using System.Drawing;
using Xunit;

namespace EldeVel.Utility.Tests
{
    public class CommonDialogRelocatorTests
    {
        // A dialog goes right of the palette button; where that side has no room it goes left of
        // the button, and it is kept inside the available area.
        [Fact]
        public void DialogStandsBesideTheButtonInsideTheArea()
        {
            Rectangle area = new Rectangle(0, 0, 1000, 800);
            Assert.Equal(new Point(150, 100), CommonDialogRelocator.GetNewPosition(300, 200, new Rectangle(100, 100, 50, 50), area));
            Assert.Equal(new Point(600, 600), CommonDialogRelocator.GetNewPosition(300, 200, new Rectangle(900, 700, 50, 50), area));
        }
    }
}
