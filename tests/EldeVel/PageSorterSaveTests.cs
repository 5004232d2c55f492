using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Localization;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;
using static EldeVel.Tests.MainFormTests;

namespace EldeVel.Tests
{
    /// <summary>The page sorter, Save after Save As, the Page menu's delete and a gallery picture's drop, on the running main form.</summary>
    public class PageSorterSaveTests
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "eldevel-sorter-" + Path.GetRandomFileName());

        /// <summary>The running main form (its start makes the first book and fills the page sorter).</summary>
        private static MainForm Form
        {
            get
            {
                RuntimeHelpers.RunClassConstructor(typeof(MainFormTests).TypeHandle);
                return Application.OpenForms.OfType<MainForm>().First();
            }
        }

        private static IController Controller
        {
            get { return Form == null ? null : ServiceManager.GetController(); }
        }

        private static MenuItem PageMenuItem(string text)
        {
            MenuItem page = Form.Menu.MenuItems.Cast<MenuItem>().First(m => m.Text.Replace("&", "") == Locale.Page.Replace("&", ""));
            return page.MenuItems.Cast<MenuItem>().First(m => m.Text == text);
        }

        [Fact]
        public void PageSorter_ShowsTheStartedBookAndAnAddedPage()
        {
            ListView sorter = Form.Navigator.pagePane.PageList;
            Assert.Equal(Controller.GetPagesCount(), sorter.Items.Count);
            Assert.NotEqual(0, sorter.Items.Count);
            FileOperation.CreateNewDocument(Controller);
            Form.Navigator.FullUpdateNavigator(true);
            Run(GuiCommandType.AddNewPage);
            Assert.Equal(2, sorter.Items.Count);
        }

        [Fact]
        public void File_SaveAfterSaveAsWritesTheSavedAsBookAndMarksItSaved()
        {
            FileOperation.CreateNewDocument(Controller);
            Directory.CreateDirectory(m_Dir);
            string book = Path.Combine(m_Dir, "book1" + EBConfigManager.Instance().GetProperties().PEBXextension);
            OnDialog<ComboBox>(c => c.DropDownStyle == ComboBoxStyle.DropDown, (d, c) => { c.Text = book; d.AcceptButton.PerformClick(); });
            Run(GuiCommandType.FileSaveAs);
            byte[] savedAs = File.ReadAllBytes(book);
            Run(GuiCommandType.AddNewPage);
            Run(GuiCommandType.FileSave);
            Assert.NotEqual(savedAs, File.ReadAllBytes(book));
            Assert.True(Controller.GetDocument().FileSaved);
            Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void Page_DeleteCurrentPageIsEnabledInSinglePageViewAndDeletes()
        {
            FileOperation.CreateNewDocument(Controller);
            Run(GuiCommandType.AddNewPage);
            Assert.False(Form.GetMainControl().IsDualMode);
            MenuItem delete = PageMenuItem(Locale.DeleteCurrentPage);
            Assert.True(delete.Enabled);
            OnDialog<Button>(b => b.Text.Replace("&", "") == "Yes", (d, b) => b.PerformClick());
            delete.PerformClick();
            Pump(100);
            Assert.Equal(1, Controller.GetPagesCount());
        }

        /// <summary>A thumbnail dragged from the gallery carries its file as a file drop; dropped on the page, the picture is placed there.</summary>
        [Fact]
        public void Gallery_PictureDroppedOnThePageIsPlacedWhereItFalls()
        {
            Control view = (Control)Form.GetMainControl().ViewLeft;
            Directory.CreateDirectory(m_Dir);
            string png = Path.Combine(m_Dir, "drop.png");
            using (var bitmap = new Bitmap(200, 200))
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            var data = new DataObject();
            data.SetData(DataFormats.FileDrop, new[] { png });
            Point screen = view.PointToScreen(new Point(120, 90));
            var args = new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.None);
            int before = Controller.GetCurrentPage().Count;
            Raise(view, "OnDragEnter", args);
            Assert.Equal(DragDropEffects.Copy, args.Effect);
            Raise(view, "OnDragDrop", args);
            Pump(200);
            var page = Controller.GetCurrentPage();
            Assert.Equal(before + 1, page.Count);
            Assert.IsType<ImageObject>(page[page.Count - 1]);
            Assert.Equal(Controller.ActiveView.ViewPointToWorldPoint(new Point(120, 90)), page[page.Count - 1].Position);
            Directory.Delete(m_Dir, true);
        }

        private static void Raise(Control view, string method, DragEventArgs args)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { args });
        }
    }
}
