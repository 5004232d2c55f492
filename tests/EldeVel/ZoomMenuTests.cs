using System.Runtime.CompilerServices;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;
using static EldeVel.Tests.MainFormTests;

namespace EldeVel.Tests
{
    public class ZoomMenuTests
    {
        /// <summary>
        /// View > Zoom marks the preset of a zoom that the ZoomIn tool reached, none for a custom zoom, so that
        /// Percent100 zooms back from there.
        /// </summary>
        [Fact]
        public void View_ZoomMenuMarksThePresetOfTheZoomAndNoneForACustomOne()
        {
            RuntimeHelpers.RunClassConstructor(typeof(MainFormTests).TypeHandle);
            IController controller = ServiceManager.GetController();
            IGuiCommandManager commands = ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
            Run(GuiCommandType.Zoom100);
            controller.ZoomIn();
            Assert.True(commands.IsCommandChecked(GuiCommandType.Zoom125));
            Assert.False(commands.IsCommandChecked(GuiCommandType.Zoom100));
            controller.SetZoom(130);
            Assert.False(commands.IsCommandChecked(GuiCommandType.Zoom125));
            Run(GuiCommandType.Zoom100);
            Assert.Equal(1f, controller.ActiveView.Zoom, 3);
        }
    }
}
