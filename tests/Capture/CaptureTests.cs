using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Capture;
using CaptureRecord;
using Win32Interop;
using Xunit;

namespace Capture.Tests
{
    public class CaptureTests : IDisposable
    {
        private const string MainSemaphore = "elite Veltetor book 2007";

        // The toolbar closes itself unless the main program's semaphore exists.
        private readonly IntPtr m_MainProgram = Kernel32.CreateSemaphore(IntPtr.Zero, 0, 100000, MainSemaphore);

        public CaptureTests()
        {
            Clipboard.Clear();
        }

        public void Dispose()
        {
            Kernel32.CloseHandle(m_MainProgram);
        }

        private static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).Invoke(owner, args);
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static void Pump(int milliseconds)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
        }

        private static Form ShowColoredForm(Color color, Rectangle bounds)
        {
            Form form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, BackColor = color, Bounds = bounds };
            form.Show();
            form.Bounds = bounds;
            Pump(300);
            return form;
        }

        /// <summary>The bitmap the capture left on the clipboard, after checking the notebook's flags.</summary>
        private static Bitmap Captured(bool newPage)
        {
            IDataObject data = Clipboard.GetDataObject();
            Assert.True((bool)data.GetData("PNSClipboardIsActual"));
            Assert.Equal(newPage, (bool)data.GetData("PNSClipboardNewPage"));
            return (Bitmap)data.GetData("PNSClipboardImage");
        }

        private static GlobalHookMouseEventArgs Mouse(MouseButtons button, int clicks, int x, int y)
        {
            return new GlobalHookMouseEventArgs(false, button, clicks, x, y, 0);
        }

        private static Process Start(string args)
        {
            string program = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "CaptureScreen.dll");
            return Process.Start(new ProcessStartInfo("mono", "\"" + program + "\" " + args) { UseShellExecute = false });
        }

        [Fact]
        public void TheToolbarStartsOnceWithTheTokenAndLivesOnlyWithTheMainProgram()
        {
            Assert.True(Start("").WaitForExit(60000));
            using (Process toolbar = Start("EB_FROM_INTATV"))
            {
                Assert.False(toolbar.WaitForExit(3000));
                Assert.True(Start("EB_FROM_INTATV").WaitForExit(60000));
                Kernel32.CloseHandle(m_MainProgram);
                Assert.True(toolbar.WaitForExit(60000));
            }
        }

        [Fact]
        public void FullScreenCaptureCopiesAllMonitorsWithTheNewPageFlag()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                ((CheckBox)Field(form, "cbxNewPage")).Checked = true;
                Call(form, "btnCaptureScreen_Click", form, EventArgs.Empty);

                Rectangle all = Rectangle.Empty;
                foreach (Screen screen in Screen.AllScreens)
                    all = Rectangle.Union(all, screen.Bounds);
                Assert.Equal(all.Size, Captured(true).Size);
            }
        }

        [Fact]
        public void WindowCaptureCopiesTheWindowUnderTheMouse()
        {
            using (Form target = ShowColoredForm(Color.Lime, new Rectangle(200, 150, 300, 200)))
            using (MainForm form = new MainForm())
            {
                form.Show();
                Call(form, "btnCaptureWindow_Click", form, EventArgs.Empty);
                form.MouseActivity(null, Mouse(MouseButtons.None, 0, 350, 250));
                form.MouseUpEvent(null, Mouse(MouseButtons.Left, 1, 350, 250));

                Bitmap bitmap = Captured(false);
                Assert.Equal(target.Size, bitmap.Size);
                Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(150, 100).ToArgb());
            }
        }

        [Fact]
        public void RegionCaptureCopiesTheDraggedRectangleAndRejectsTinyOnes()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Call(form, "btnCaptureRegion_Click", form, EventArgs.Empty);
                form.MouseActivity(null, Mouse(MouseButtons.Left, 1, 100, 100));
                form.MouseActivity(null, Mouse(MouseButtons.None, 0, 106, 140));
                form.MouseUpEvent(null, Mouse(MouseButtons.Left, 1, 106, 140));
                Assert.False(Clipboard.ContainsData("PNSClipboardIsActual"));

                Call(form, "btnCaptureRegion_Click", form, EventArgs.Empty);
                form.MouseActivity(null, Mouse(MouseButtons.Left, 1, 300, 200));
                form.MouseActivity(null, Mouse(MouseButtons.None, 0, 100, 240));
                form.MouseUpEvent(null, Mouse(MouseButtons.Left, 1, 100, 240));
                Assert.Equal(new Size(201, 41), Captured(false).Size);
            }
        }

        [Fact]
        public void ARectanglePartlyOffEveryScreenIsWhiteWhereNoScreenIs()
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            using (ShowColoredForm(Color.Blue, new Rectangle(screen.Right - 50, screen.Bottom - 50, 50, 50)))
            {
                new ScreenCapture().CaptureScreenPartToClipboard(false, screen.Right - 10, screen.Bottom - 10, 30, 20);

                Bitmap bitmap = Captured(false);
                Assert.Equal(new Size(30, 20), bitmap.Size);
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(20, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 15).ToArgb());
            }
        }
    }
}
