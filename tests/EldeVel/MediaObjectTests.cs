using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Model.Drawn;
using EldeVel.Model.SingletonRepository;
using EldeVel.View;
using Xunit;
using static EldeVel.Tests.MainFormTests;

namespace EldeVel.Tests
{
    /// <summary>Insert > Tpfmedia and the media submenu of the object's context menu.</summary>
    public class MediaObjectTests
    {
        [Fact]
        public void Insert_VideoFileIsPlacedAndTheMediaSubmenuFollowsItsSelection()
        {
            // The one main form of the run, made by MainFormTests (a second form would take the services over).
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MainFormTests).TypeHandle);
            MainForm form = Application.OpenForms.OfType<MainForm>().First();
            EBConfigManager.Instance().GetProperties().VideoControl = "1";
            string avi = Path.Combine(Path.GetTempPath(), "eldevel-media-" + Path.GetRandomFileName() + ".avi");
            File.WriteAllBytes(avi, new byte[] { 0x52, 0x49, 0x46, 0x46, 4, 0, 0, 0, 0x41, 0x56, 0x49, 0x20 });
            var controller = ServiceManager.GetController();
            var page = controller.GetCurrentPage();
            int before = page.Count;
            form.LoadObject(avi, false, -1, -1, 0, null);
            Pump(300);
            Assert.Equal(before + 1, page.Count);
            Video video = Assert.IsType<Video>(page[page.Count - 1]);

            var view = (GraphicsView)controller.ActiveView;
            MenuItem media = view.SelectionMenu.MenuItems[18];
            view.GetSelection().Clear();
            controller.FireSelectionChanged(view.GetSelection());
            Assert.False(media.Enabled);
            view.SelectAll();
            Pump(200);
            Assert.True(media.Enabled);
            // Loop, the submenu's last item, sets the player's loop mode, which the object reads back.
            media.MenuItems[6].PerformClick();
            Assert.True(video.Loop);
        }
    }
}
