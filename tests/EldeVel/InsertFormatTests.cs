using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EldeVel;
using EldeVel.Model.Drawn;
using EldeVel.Model.SingletonRepository;
using Xunit;
using static EldeVel.Tests.MainFormTests;

namespace EldeVel.Tests
{
    /// <summary>Insert and Format jobs on the running main form.</summary>
    public class InsertFormatTests
    {
        private static MainForm Form
        {
            get
            {
                // The one main form of the run, made by MainFormTests (a second form would take the services over).
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MainFormTests).TypeHandle);
                return Application.OpenForms.OfType<MainForm>().First();
            }
        }

        [Fact]
        public void Insert_PictureFileIsPlacedOnTheVisiblePage()
        {
            MainForm form = Form;
            string dir = Path.Combine(Path.GetTempPath(), "eldevel-insert-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string png = Path.Combine(dir, "red.png");
            using (var bitmap = new Bitmap(200, 200))
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            var page = ServiceManager.GetController().GetCurrentPage();
            int before = page.Count;
            form.LoadObject(png, false, -1, -1, 0, null);
            Pump(200);
            Assert.Equal(before + 1, page.Count);
            Assert.IsType<ImageObject>(page[page.Count - 1]);
            RectangleF view = ServiceManager.GetController().ActiveView.GetViewRectangle();
            Assert.True(view.Contains(page[page.Count - 1].Position));
        }
    }
}
