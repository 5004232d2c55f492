using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;

// One main form for the process, as the program has.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldeVel.Tests
{
    /// <summary>Runs the menus' commands on the running main form, as its menu items do.</summary>
    public class MainFormTests
    {
        private static readonly MainForm Form = Start();
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "eldevel-003-" + Path.GetRandomFileName());

        private static MainForm Start()
        {
            var form = new MainForm("", false, Point.Empty);
            form.Show();
            // A pen person, which the palette tests use, is made here on the form's thread, as a pen's first input makes it.
            ServiceManager.GetPersonManager().GetPersonByID(1);
            Pump(300);
            return form;
        }

        internal static void Pump(int milliseconds)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
        }

        private static IController Controller
        {
            get { return ServiceManager.GetController(); }
        }

        private static readonly System.Collections.Generic.List<IDisposable> Answers = new System.Collections.Generic.List<IDisposable>();

        /// <summary>Runs the command as its menu item does; the user's answers queued for it end with it.</summary>
        internal static void Run(GuiCommandType type, object argument = null)
        {
            IGuiCommand command = ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager.GetCommand(type);
            if (argument == null)
                command.Execute();
            else
                command.Execute(argument);
            Answers.ForEach(a => a.Dispose());
            Answers.Clear();
            Pump(100);
        }

        /// <summary>Acts on the first control of type T that a dialog of the next command shows and that fits.</summary>
        internal static void OnDialog<T>(Func<T, bool> fits, Action<Form, T> act) where T : Control
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
                {
                    T control = Controls(dialog).OfType<T>().FirstOrDefault(fits);
                    if (control != null)
                    {
                        timer.Stop();
                        act(dialog, control);
                        return;
                    }
                }
            };
            Answers.Add(timer);
            timer.Start();
        }

        /// <summary>Presses the dialog's button of that caption (a message box's Yes, No, OK).</summary>
        private static void Press(string caption)
        {
            OnDialog<Button>(b => b.Text.Replace("&", "") == caption, (d, b) => b.PerformClick());
        }

        /// <summary>Types the name into the file dialog and presses its Save or Open button.</summary>
        private static void TypeFileName(string fileName)
        {
            OnDialog<ComboBox>(c => c.DropDownStyle == ComboBoxStyle.DropDown, (d, c) =>
            {
                c.Text = fileName;
                d.AcceptButton.PerformClick();
            });
        }

        internal static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                    yield return grandChild;
            }
        }

        /// <summary>A book of one white page, as the program's start makes it.</summary>
        private static void NewBook()
        {
            FileOperation.CreateNewDocument(Controller);
            Pump(200);
        }

        /// <summary>Draws a stroke with the black pen on the page, as a mouse drag on the view.</summary>
        private static void DrawStroke(GuiCommandType tool = GuiCommandType.PenBlack, int y = 100)
        {
            Run(tool);
            object view = Form.GetMainControl().ViewLeft;
            Mouse(view, "OnMouseDown", 100, y);
            Mouse(view, "OnMouseMove", 150, y + 20);
            Mouse(view, "OnMouseMove", 200, y + 50);
            Mouse(view, "OnMouseUp", 200, y + 50);
            Pump(100);
        }

        private static void Mouse(object view, string method, int x, int y)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>File > New starts the program again for the new book (the program's start makes the first one).</summary>
        [Fact]
        public void File_SaveOpenAndExportImage()
        {
            NewBook();
            Run(GuiCommandType.AddNewPage);
            string book = Path.Combine(m_Dir, "book" + EBConfigManager.Instance().GetProperties().PEBXextension);
            Directory.CreateDirectory(m_Dir);
            TypeFileName(book);
            Run(GuiCommandType.FileSaveAs);
            Assert.True(File.Exists(book));

            // The saved book stays registered as open in this window, so it is reopened from a copy.
            string copy = Path.Combine(m_Dir, "copy" + Path.GetExtension(book));
            File.Copy(book, copy);
            NewBook();
            Assert.Equal(1, Controller.GetPagesCount());
            Run(GuiCommandType.FileOpen, copy);
            Assert.Equal(2, Controller.GetPagesCount());

            EBConfigManager.Instance().GetProperties().ExImgDirName = m_Dir;
            Press(EldeVel.Localization.Locale.Ok);
            Run(GuiCommandType.EXPORT_TO_PICTURE);
            Assert.Equal(2, Directory.GetFiles(m_Dir, "copy_*").Length);
            Directory.Delete(m_Dir, true);
        }

        /// <summary>A book saved under a long name with a dot near its start is listed in File's recent files, cut to 40 characters.</summary>
        [Fact]
        public void File_SaveAsListsALongNameShortenedInTheRecentFiles()
        {
            NewBook();
            string book = Path.Combine(m_Dir, "1.Lecture notes for the spring term class of 2026");
            Directory.CreateDirectory(m_Dir);
            TypeFileName(book);
            Run(GuiCommandType.FileSaveAs);
            MenuItem recent = Form.Menu.MenuItems[0].MenuItems.Cast<MenuItem>().Single(m => book.Equals(m.Tag));
            Assert.Equal("1.Lecture notes for the spring term c...", recent.Text);
            Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void Page_AddCopyAndDelete()
        {
            NewBook();
            DrawStroke();
            Assert.Single(Controller.GetCurrentPage().ToList());
            Run(GuiCommandType.ViewPageAdd);
            Assert.Equal(2, Controller.GetPagesCount());
            Assert.Single(Controller.GetCurrentPage().ToList());
            Press("Yes");
            Run(GuiCommandType.DeletePage);
            Assert.Equal(1, Controller.GetPagesCount());
        }

        [Fact]
        public void Edit_StrokeUndoneRedoneCopiedAndPasted()
        {
            NewBook();
            DrawStroke();
            Assert.Single(Controller.GetCurrentPage().ToList());
            Run(GuiCommandType.TP_Undo);
            Assert.Empty(Controller.GetCurrentPage().ToList());
            Run(GuiCommandType.TP_Redo);
            Assert.Single(Controller.GetCurrentPage().ToList());
            Run(GuiCommandType.SelectAll);
            Run(GuiCommandType.Copy);
            Run(GuiCommandType.Paste);
            var objects = Controller.GetCurrentPage().ToList();
            Assert.Equal(2, objects.Count);
            Assert.Equal(objects[0].Position + new SizeF(30, 30), objects[1].Position);
        }

        [Fact]
        public void Edit_CutStrokeIsOfferedForPasteAndPastedBack()
        {
            NewBook();
            DrawStroke();
            Run(GuiCommandType.SelectAll);
            Run(GuiCommandType.Cut);
            Assert.Empty(Controller.GetCurrentPage().ToList());
            Assert.True(ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager.GetCommand(GuiCommandType.Paste).Enabled);
            Run(GuiCommandType.Paste);
            Assert.Single(Controller.GetCurrentPage().ToList());
        }

        [Fact]
        public void Insert_NextAndPreviousPageMoveTheCurrentPage()
        {
            NewBook();
            Run(GuiCommandType.AddNewPage);
            Assert.Equal(1, Controller.GetCurrentPageIndex());
            Run(GuiCommandType.GoToPreviousPage);
            Assert.Equal(0, Controller.GetCurrentPageIndex());
            Run(GuiCommandType.GoToNextPage);
            Assert.Equal(1, Controller.GetCurrentPageIndex());
        }

        [Fact]
        public void View_ZoomLevelsScaleTheView()
        {
            NewBook();
            Run(GuiCommandType.Zoom200);
            float zoom200 = Controller.ActiveView.Zoom;
            Run(GuiCommandType.Zoom100);
            Assert.Equal(zoom200 / 2, Controller.ActiveView.Zoom, 3);
        }

        [Fact]
        public void Format_GroupAndUngroupTwoStrokes()
        {
            NewBook();
            DrawStroke();
            DrawStroke(GuiCommandType.PenRed, 300);
            Assert.Equal(2, Controller.GetCurrentPage().ToList().Count);
            Run(GuiCommandType.SelectAll);
            Run(GuiCommandType.Group);
            Assert.Single(Controller.GetCurrentPage().ToList());
            Run(GuiCommandType.SelectAll);
            Run(GuiCommandType.Ungroup);
            Assert.Equal(2, Controller.GetCurrentPage().ToList().Count);
        }

        [Fact]
        public void Tool_EraserRemovesAStroke()
        {
            NewBook();
            DrawStroke();
            DrawStroke(GuiCommandType.Eraser);
            Assert.Empty(Controller.GetCurrentPage().ToList());
        }

        [Fact]
        public void Help_AboutOpensItsDialog()
        {
            Run(GuiCommandType.AboutBook);
            Form about = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is AboutDialog && f.Visible);
            Assert.NotNull(about);
            about.Close();
        }
    }
}
