using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DrawingTool;
using EldeVel.DrawingTool.GuiCommands;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;

namespace EldeVelDrawingTool.Tests
{
    /// <summary>
    /// The drawing tool as Program.Main builds it: its manager, view and command set, driven through
    /// the mouse person's own command manager. The services are process-wide, so one tool serves
    /// every test and the tests run one after another.
    /// </summary>
    public class DrawingToolTests
    {
        private static readonly object m_Lock = new object();
        private static DrawingToolManager m_Manager;

        internal static IGuiCommandManager Commands
        {
            get
            {
                lock (m_Lock)
                {
                    if (m_Manager == null)
                    {
                        EldeVel.Configuration.GlobalSettings.AppType = EldeVel.Configuration.GlobalSettings.ApplicationType.DrawingTool;
                        m_Manager = new DrawingToolManager();
                    }
                }
                return ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
            }
        }

        private static IController Controller { get { return ServiceManager.GetController(); } }

        /// <summary>A left-button drag over the view, as the window hands its mouse events on.</summary>
        private static void Drag(params Point[] pPoints)
        {
            Control view = Controller.ActiveView.GetControl();
            Action<string, Point, int> send = (name, p, clicks) => view.GetType().GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, p.X, p.Y, 0) });
            send("OnMouseDown", pPoints[0], 1);
            foreach (Point p in pPoints) send("OnMouseMove", p, 0);
            send("OnMouseUp", pPoints[pPoints.Length - 1], 1);
        }

        private static void Draw(Page pPage)
        {
            var pen = new EldeVel.Model.Drawn.Pen();
            pen.Points = new System.Collections.Generic.List<PointF> { new PointF(10, 10), new PointF(200, 120), new PointF(300, 40) };
            pPage.Add(pen);
        }

        [Fact]
        public void StartsOnTheTransparentPageAfterTenWhitePages()
        {
            lock (m_Lock)
            {
                IGuiCommandManager commands = Commands;
                ((AbstractGuiCheckableCommand)commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = false;
                Assert.Equal(11, Controller.GetDocument().Pages.Count);
                Assert.Equal(10, Controller.GetCurrentPageIndex());
                Assert.Equal("Transparent", Controller.ActiveView.Page.Caption);
            }
        }

        [Fact]
        public void PenDragDrawsAStrokeOnTheTransparentPage()
        {
            lock (m_Lock)
            {
                ((AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = false;
                Commands.GetCommand(GuiCommandType.PenBlack).Execute();
                int before = Controller.ActiveView.Page.Count;
                Drag(new Point(100, 100), new Point(160, 130), new Point(240, 170));
                Assert.Equal(before + 1, Controller.ActiveView.Page.Count);
                Assert.IsType<EldeVel.Model.Drawn.Pen>(Controller.ActiveView.Page[before]);
            }
        }

        [Fact]
        public void WhiteboardModeGoesToTheWhitePagesAndBack()
        {
            lock (m_Lock)
            {
                var whiteBoard = (AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground);
                whiteBoard.Checked = false;
                whiteBoard.Checked = true;
                Assert.Equal(0, Controller.GetCurrentPageIndex());
                Assert.True(Controller.IsManipulationsAllowed);
                whiteBoard.Checked = false;
                Assert.Equal(10, Controller.GetCurrentPageIndex());
            }
        }

        [Fact]
        public void PageButtonsStepThroughTheWhitePagesAndStopAtTheLast()
        {
            lock (m_Lock)
            {
                var whiteBoard = (AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground);
                whiteBoard.Checked = true;
                Controller.SetCurrentPage(0);
                IGuiCommand next = Commands.GetCommand(GuiCommandType.NextPageButton);
                next.Execute();
                Assert.Equal(1, Controller.GetCurrentPageIndex());
                Commands.GetCommand(GuiCommandType.PreviousPageButton).Execute();
                Assert.Equal(0, Controller.GetCurrentPageIndex());
                Controller.SetCurrentPage(9);
                Assert.False(next.Enabled);
                next.Execute();
                Assert.Equal(9, Controller.GetCurrentPageIndex());
                whiteBoard.Checked = false;
            }
        }

        [Fact]
        public void EraseAllEmptiesEveryWhitePageOnceSaved()
        {
            lock (m_Lock)
            {
                IGuiCommand eraseAll = Commands.GetCommand(GuiCommandType.New);
                ((AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = true;
                Draw(Controller.GetDocument().Pages[3]);
                Controller.GetDocument().Pages[5].BackgroundColor = Color.Yellow;
                WhiteBoardGuiCommand.IsWBSaved = true;
                eraseAll.Execute();
                Assert.False(DrawingToolManager.IsWBContainsObjects());
                Assert.Equal(0, Controller.GetCurrentPageIndex());
                ((AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = false;
            }
        }

        [Fact]
        public void SavedWhiteboardOpensAsTenPages()
        {
            lock (m_Lock)
            {
                var save = (WBSaveFileGuiCommand)Commands.GetCommand(GuiCommandType.PageSet);
                string file = Path.Combine(Path.GetTempPath(), "dt-tests-" + Guid.NewGuid() + ".pwb");
                Draw(Controller.GetDocument().Pages[2]);
                WhiteBoardGuiCommand.IsWBSaved = false;
                Assert.True(save.Save(file));
                Assert.True(WhiteBoardGuiCommand.IsWBSaved);
                int result;
                Document loaded = EldeVel.DocumentLoadSave.Utility.LoadDocument(EldeVel.DocumentLoadSave.DocumentType.Default,
                    new EldeVel.DocumentLoadSave.DocumentLoad.DocumentLoadArgs(file), out result, null);
                Assert.Equal(10, loaded.Pages.Count);
                Assert.Equal(1, loaded.Pages[2].Count);
                File.Delete(file);
            }
        }

        [Fact]
        public void CaptureScreenAutosavesAPicture()
        {
            lock (m_Lock)
            {
                IGuiCommand capture = Commands.GetCommand(GuiCommandType.CaptureScreenDT);
                var properties = CommonConfiguration.TTConfigManager.Instance().GetProperties();
                properties.Autosave = true;
                properties.ShowSaveVerificationDialog = false;
                properties.SaveFolder = Path.Combine(Path.GetTempPath(), "dt-tests-" + Guid.NewGuid()) + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(properties.SaveFolder);
                CommonConfiguration.TTConfigManager.Instance().SetProperties(properties);
                capture.Execute();
                for (int i = 0; i < 100 && Directory.GetFiles(properties.SaveFolder).Length == 0; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                Assert.Single(Directory.GetFiles(properties.SaveFolder));
                Assert.False(CaptureScreenDTGuiCommand.IsCapturing);
                Directory.Delete(properties.SaveFolder, true);
            }
        }

        [Fact]
        public void ExitClosesTheToolWhenNothingIsLeftToSave()
        {
            lock (m_Lock)
            {
                IGuiCommandManager commands = Commands;
                Form appWindow = m_Manager.CreateApplicationContext().MainForm;
                commands.GetCommand(GuiCommandType.PenBlack).Execute();
                WhiteBoardGuiCommand.IsWBSaved = true;
                Controller.GetDocument().Pages[10].UndoRedoStack.Clear();
                appWindow.Close();
                Assert.True(appWindow.IsDisposed);
                Assert.True(commands.IsCommandChecked(GuiCommandType.Selection));
            }
        }

        [Fact]
        public void OwnedWindowQueryIsAnsweredWithTheHiddenWindowHandle()
        {
            lock (m_Lock)
            {
                Assert.NotNull(Commands);
                using (var window = new HiddenApplicationWindow())
                {
                    object[] args = { Message.Create(IntPtr.Zero, (int)Win32Interop.User32.RegisterWindowMessage("WM_GetFirstOwnedWindow"), IntPtr.Zero, IntPtr.Zero) };
                    typeof(HiddenApplicationWindow).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(window, args);
                    Assert.Equal(window.Handle, ((Message)args[0]).Result);
                }
            }
        }

        [Fact]
        public void CopyPasteAndDeleteWorkOnTheSelection()
        {
            lock (m_Lock)
            {
                ((AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = true;
                Controller.SetCurrentPage(0);
                Page page = Controller.GetCurrentPage();
                Draw(page);
                Controller.ActiveView.GetSelection().Add(page[0]);
                Commands.GetCommand(GuiCommandType.COPY).Execute();
                Commands.GetCommand(GuiCommandType.Paste).Execute();
                Assert.Equal(2, page.Count);
                Assert.Same(page[1], Controller.ActiveView.GetSelection()[0]);
                Assert.Equal(new PointF(page[0].Position.X + 30, page[0].Position.Y + 30), page[1].Position);
                Commands.GetCommand(GuiCommandType.Delete).Execute();
                Assert.Equal(1, page.Count);
                page.Clear();
                ((AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = false;
            }
        }

        [Fact]
        public void DroppedWhiteboardFileOpensInPlaceOfTheWhitePages()
        {
            lock (m_Lock)
            {
                ((AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = true;
                string file = Path.Combine(Path.GetTempPath(), "dt-tests-" + Guid.NewGuid() + ".pwb");
                Draw(Controller.GetDocument().Pages[6]);
                Assert.True(((WBSaveFileGuiCommand)Commands.GetCommand(GuiCommandType.PageSet)).Save(file));
                Controller.GetDocument().Pages[6].Clear();
                WhiteBoardGuiCommand.IsWBSaved = true;
                MediaLoad.Instance.LoadObject(file, false, -1, -1, 0, null);
                Assert.Equal(11, Controller.GetDocument().Pages.Count);
                Assert.Equal(1, Controller.GetDocument().Pages[6].Count);
                Assert.Equal(0, Controller.GetCurrentPageIndex());
                Controller.GetDocument().Pages[6].Clear();
                File.Delete(file);
                ((AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = false;
            }
        }

        [Fact]
        public void MediaCommandsDriveTheSelectedVideoAndFlash()
        {
            lock (m_Lock)
            {
                ((AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = true;
                Controller.SetCurrentPage(0);
                Page page = Controller.GetCurrentPage();
                // The players' install checks read these settings; "1" says the players are there.
                ServiceManager.GetEBConfigManager().GetProperties().VideoControl = "1";
                ServiceManager.GetEBConfigManager().GetProperties().FlashControl = "1";
                string dir = Path.Combine(Path.GetTempPath(), "dt-tests-" + Guid.NewGuid());
                Directory.CreateDirectory(dir);
                foreach (string name in new[] { "clip.avi", "movie.swf" })
                {
                    File.WriteAllBytes(Path.Combine(dir, name), new byte[] { 1, 2, 3 });
                    MediaLoad.Instance.LoadObject(Path.Combine(dir, name), true, -1, -1, 0, null);
                }
                Assert.Equal(2, page.Count);
                var video = (AxWMPLib.AxWindowsMediaPlayer)((EldeVel.Model.Drawn.Video)page[0]).MediaControl.Control;
                var flash = (EldeVel.Model.Media.FlashControl)((EldeVel.Model.Drawn.Flash)page[1]).MediaControl;
                Controller.ActiveView.GetSelection().Add(page[0]);
                Controller.ActiveView.GetSelection().Add(page[1]);
                Commands.GetCommand(GuiCommandType.MediaPause).Execute();
                Assert.Equal(WMPLib.WMPPlayState.wmppsPaused, video.playState);
                Commands.GetCommand(GuiCommandType.MediaPlay).Execute();
                Assert.Equal(WMPLib.WMPPlayState.wmppsPlaying, video.playState);
                Commands.GetCommand(GuiCommandType.MediaStopCommand).Execute();
                Assert.Equal(WMPLib.WMPPlayState.wmppsStopped, video.playState);
                Assert.False(flash.Playing);
                Commands.GetCommand(GuiCommandType.TPF_FWD).Execute();
                Commands.GetCommand(GuiCommandType.TPF_FWD).Execute();
                Commands.GetCommand(GuiCommandType.MediaBWCommand).Execute();
                Assert.Equal(1, flash.CurrentFrame());
                Commands.GetCommand(GuiCommandType.MEDIA_LOOP).Execute();
                Assert.True(((EldeVel.Model.Drawn.Video)page[0]).Loop);
                Assert.True(flash.Loop);
                Controller.ActiveView.GetSelection().Clear();
                page.Clear();
                Directory.Delete(dir, true);
                ((AbstractGuiCheckableCommand)Commands.GetCommand(GuiCommandType.WhiteBackground)).Checked = false;
            }
        }

        [Fact]
        public void SlideShowGetsOnePageASlideAndThePageButtonsStepIt()
        {
            lock (m_Lock)
            {
                string file = Path.Combine(Path.GetTempPath(), "dt-tests-" + Guid.NewGuid() + ".pptx");
                using (var zip = new System.IO.Compression.ZipArchive(File.Create(file), System.IO.Compression.ZipArchiveMode.Create))
                {
                    for (int i = 1; i <= 3; i++)
                        zip.CreateEntry("ppt/slides/slide" + i + ".xml");
                }
                var powerPoint = EldeVel.DrawingTool.PowerPoint.PowerPointInterop.Instance;
                Assert.Equal(101, powerPoint.StartPresentation(file));
                Assert.Equal(13, Controller.GetDocument().Pages.Count);
                Assert.Equal(10, Controller.GetCurrentPageIndex());
                IGuiCommand previous = Commands.GetCommand(GuiCommandType.PageShowPrevious);
                Assert.False(previous.Enabled);
                Commands.GetCommand(GuiCommandType.PageShowNext).Execute();
                Commands.GetCommand(GuiCommandType.PageShowNext).Execute();
                Commands.GetCommand(GuiCommandType.PageShowNext).Execute();
                Assert.Equal(12, Controller.GetCurrentPageIndex());
                previous.Execute();
                Assert.Equal(11, Controller.GetCurrentPageIndex());
                Assert.True(powerPoint.ClosePresentation(true));
                Assert.False(powerPoint.PresentationStarted);
                Assert.Equal(10, Controller.GetCurrentPageIndex());
                powerPoint.ClearDocument();
                Assert.Equal(11, Controller.GetDocument().Pages.Count);
                File.Delete(file);
            }
        }
    }
}