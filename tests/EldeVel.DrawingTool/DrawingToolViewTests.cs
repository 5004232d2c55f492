using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DrawingTool;
using EldeVel.DrawingTool.GuiCommands;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;

// The drawing tool's services are process-wide: its test classes share one tool, one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldeVelDrawingTool.Tests
{
    /// <summary>
    /// What the user sees of the drawing tool's view (its selection frame), the erase-all question
    /// and the capture's file, on the tool that DrawingToolTests builds.
    /// </summary>
    public class DrawingToolViewTests
    {
        private static IGuiCommandManager Commands { get { return DrawingToolTests.Commands; } }

        private static IController Controller { get { return ServiceManager.GetController(); } }

        private static void SetWhiteBoard(bool pOn)
        {
            ((AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = pOn;
        }

        private static EldeVel.Model.Drawn.Pen AddPen(Page pPage, params PointF[] pPoints)
        {
            var pen = new EldeVel.Model.Drawn.Pen();
            pen.Points = pPoints.ToList();
            pPage.Add(pen);
            return pen;
        }

        /// <summary>A left-button drag over the view, as its window hands the mouse events on.</summary>
        private static void Drag(IView pView, params Point[] pPoints)
        {
            Control control = pView.GetControl();
            Action<string, Point> send = (name, p) => control.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
            send("OnMouseDown", pPoints[0]);
            foreach (Point p in pPoints) send("OnMouseMove", p);
            send("OnMouseUp", pPoints[pPoints.Length - 1]);
        }

        /// <summary>Runs pAction while a timer gives pAnswer to the message box it opens.</summary>
        private static void Answer(DialogResult pAnswer, Action pAction)
        {
            bool asked = false;
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        asked = true;
                        form.DialogResult = pAnswer;
                    }
                };
                timer.Start();
                pAction();
            }
            Assert.True(asked);
        }

        [Fact]
        public void SelectionFrameIsDrawnAroundTheSelectedStroke()
        {
            SetWhiteBoard(true);
            Controller.SetCurrentPage(0);
            Page page = Controller.GetCurrentPage();
            IView view = Controller.ActiveView;
            Commands.GetCommand(GuiCommandType.PenBlack).Execute();
            Drag(view, new Point(100, 100), new Point(200, 160), new Point(300, 120));
            Commands.GetCommand(GuiCommandType.Selection).Execute();
            view.GetSelection().Add(page[0]);
            view.UpdateView();
            using (var bitmap = new Bitmap(view.Width, view.Height))
            {
                // As the view paints itself.
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    view.Engine.OnPaint(view, page, graphics, new Rectangle(Point.Empty, bitmap.Size));
                }
                var blue = (from x in Enumerable.Range(0, Math.Min(bitmap.Width, 500))
                            from y in Enumerable.Range(0, Math.Min(bitmap.Height, 400))
                            let c = bitmap.GetPixel(x, y)
                            where c.B > 200 && c.R < 60 && c.G < 60
                            select new Point(x, y)).ToList();
                view.GetSelection().Clear();
                page.Clear();
                SetWhiteBoard(false);
                Assert.NotEmpty(blue);
                // The frame encloses the stroke (100..300, 100..160), not a box moved by half its size.
                Assert.InRange(blue.Min(p => p.X), 80, 100);
                Assert.InRange(blue.Max(p => p.X), 300, 320);
                Assert.InRange(blue.Min(p => p.Y), 80, 100);
                Assert.InRange(blue.Max(p => p.Y), 160, 180);
            }
        }

        [Fact]
        public void EraseAllOnAnUnsavedWhiteboardAsksAndEachAnswerDoesWhatItSays()
        {
            IGuiCommand eraseAll = Commands.GetCommand(GuiCommandType.New);
            SetWhiteBoard(true);
            AddPen(Controller.GetDocument().Pages[3], new PointF(10, 10), new PointF(60, 40));
            WhiteBoardGuiCommand.IsWBSaved = false;
            Answer(DialogResult.Cancel, eraseAll.Execute);
            Assert.Equal(1, Controller.GetDocument().Pages[3].Count);
            Answer(DialogResult.No, eraseAll.Execute);
            Assert.False(DrawingToolManager.IsWBContainsObjects());
            SetWhiteBoard(false);
        }

        [Fact]
        public void DocumentCameraFileSentToTheToolIsInsertedAtTheViewCentre()
        {
            SetWhiteBoard(true);
            Controller.SetCurrentPage(0);
            ServiceManager.GetEBConfigManager().GetProperties().VideoControl = "1";
            string file = Path.Combine(Path.GetTempPath(), "dt-tests-" + Guid.NewGuid() + ".avi");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            // WM_COPYDATA as the document camera program sends it: this process's id and the file's name.
            IntPtr name = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(file);
            var data = new Win32Interop.Win32Types.COPYDATASTRUCT { dwData = System.Diagnostics.Process.GetCurrentProcess().Id, cbData = (file.Length + 1) * 2, lpData = name };
            IntPtr pData = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(data));
            System.Runtime.InteropServices.Marshal.StructureToPtr(data, pData, false);
            Message copyData = Message.Create(IntPtr.Zero, 0x4A, IntPtr.Zero, pData);
            Assert.True(MediaLoad.Instance.HandleCopyDataMessage(ref copyData));
            // The insert message that the tool posts itself on it.
            Message insert = Message.Create(IntPtr.Zero, (int)MediaLoad.Instance.m_WM_PbInsMediaMsg, IntPtr.Zero, IntPtr.Zero);
            Assert.True(MediaLoad.Instance.HandleInsertMediaMessage(ref insert));
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pData);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(name);
            Page page = Controller.GetCurrentPage();
            Assert.Equal((IntPtr)1, insert.Result);
            Assert.IsType<EldeVel.Model.Drawn.Video>(page[0]);
            Assert.Equal(Controller.ActiveView.ViewPointToWorldPoint(new PointF(Controller.ActiveView.Width / 2, Controller.ActiveView.Height / 2)), page[0].Position);
            Assert.False(File.Exists(file));
            page.Clear();
            SetWhiteBoard(false);
        }

        [Fact]
        public void CaptureAddedToAnExistingTiffKeepsTheFileWhenTheAppendFails()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dt-tests-" + Guid.NewGuid());
            string file = Path.Combine(folder, "PBCap01.tif");
            Directory.CreateDirectory(folder);
            using (var page = new Bitmap(40, 30))
            using (var capture = new Bitmap(40, 30))
            using (var timer = new Timer { Interval = 200 })
            {
                ImageSave.SaveImage(file, page, System.Drawing.Imaging.ImageFormat.Tiff, FileMode.Create, folder, 90, false);
                // The answer Yes to "add a page": libgdiplus adds no TIFF page, so the append fails and
                // its error box is answered.
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.DialogResult = DialogResult.OK);
                timer.Start();
                ImageSave.SaveImage(file, capture, System.Drawing.Imaging.ImageFormat.Tiff, FileMode.Append, Path.Combine(folder, "temp"), 90, false);
            }
            Assert.True(File.Exists(file));
            using (Image kept = Image.FromFile(file))
                Assert.Equal(40, kept.Width);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CaptureWithAutosaveWritesIntoTheFolderTheSettingsName()
        {
            TTConfigManager config = TTConfigManager.Instance();
            TTProperties saved = config.GetProperties();
            TTProperties properties = saved;
            string folder = Path.Combine(Path.GetTempPath(), "dt-tests-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            properties.SaveFolder = folder;
            properties.Autosave = true;
            properties.ShowSaveVerificationDialog = false;
            properties.ImageFormat = "BMP";
            config.SetProperties(properties);
            try
            {
                Commands.GetCommand(GuiCommandType.CaptureScreenDT).Execute();
                // The image is saved on the view's thread, which this loop lets run.
                for (int i = 0; i < 100 && Directory.GetFiles(folder, "IPb-*.bmp").Length == 0; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                Assert.Single(Directory.GetFiles(folder, "IPb-*.bmp"));
            }
            finally
            {
                config.SetProperties(saved);
                Directory.Delete(folder, true);
            }
        }
    }
}
