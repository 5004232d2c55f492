using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands.Dialogs;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;
using static EldeVel.Tests.MainFormTests;

namespace EldeVel.Tests
{
    /// <summary>Format > Order, Lock, Shade and Link on strokes of the running main form, as their menu items run them.</summary>
    public class FormatOrderLockShadeLinkTests
    {
        private static IController Controller
        {
            get
            {
                RuntimeHelpers.RunClassConstructor(typeof(MainFormTests).TypeHandle);
                return ServiceManager.GetController();
            }
        }

        private static IGuiCommandManager Menu
        {
            get { return ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager; }
        }

        /// <summary>A new book with strokes drawn one under another by the black, red and blue pens (one pen's strokes
        /// drawn in a row make one object), as mouse drags on the view.</summary>
        private static ObjectWithProperties[] NewBookWithStrokes(int count)
        {
            FileOperation.CreateNewDocument(Controller);
            Pump(200);
            object view = Application.OpenForms.OfType<MainForm>().First().GetMainControl().ViewLeft;
            for (int i = 0; i < count; i++)
            {
                int y = 100 + 80 * i;
                Run(new[] { GuiCommandType.PenBlack, GuiCommandType.PenRed, GuiCommandType.PenBlue }[i]);
                foreach (var step in new[] { Tuple.Create("OnMouseDown", 0), Tuple.Create("OnMouseMove", 30), Tuple.Create("OnMouseUp", 60) })
                    typeof(Control).GetMethod(step.Item1, BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100 + 2 * step.Item2, y + step.Item2, 0) });
                Pump(100);
            }
            Run(GuiCommandType.Selection);
            return Controller.GetCurrentPage().ToArray();
        }

        private static void Select(ObjectWithProperties item)
        {
            Controller.ActiveView.GetSelection().Clear();
            Controller.ActiveView.GetSelection().Add(item);
            Pump(100);
        }

        /// <summary>The page is drawn in list order: the last object is in front.</summary>
        [Fact]
        public void Format_OrderItemsRestackTheSelectedStroke()
        {
            ObjectWithProperties[] strokes = NewBookWithStrokes(3);
            ObjectWithProperties back = strokes[0];
            Select(back);
            Assert.True(Menu.GetCommand(GuiCommandType.FormatOrderToFront).Enabled);
            Assert.False(Menu.GetCommand(GuiCommandType.FormatOrderToBack).Enabled);
            Run(GuiCommandType.OrderStepToFront);
            Assert.Equal(1, Controller.GetCurrentPage().IndexOf(back));
            Select(back);
            Run(GuiCommandType.FormatOrderToFront);
            Assert.Equal(2, Controller.GetCurrentPage().IndexOf(back));
            Select(back);
            Assert.False(Menu.GetCommand(GuiCommandType.FormatOrderToFront).Enabled);
            Run(GuiCommandType.FormatOrderStepToBack);
            Assert.Equal(1, Controller.GetCurrentPage().IndexOf(back));
            Select(back);
            Run(GuiCommandType.FormatOrderToBack);
            Assert.Equal(0, Controller.GetCurrentPage().IndexOf(back));
            // Two strokes side by side in the stack step forward together.
            Select(strokes[1]);
            Controller.ActiveView.GetSelection().Add(back);
            Run(GuiCommandType.OrderStepToFront);
            Assert.Equal(new[] { strokes[2], back, strokes[1] }, Controller.GetCurrentPage().ToArray());
        }

        [Fact]
        public void Format_LockAllowMoveAndAllowMoveAndRotate()
        {
            ObjectWithProperties stroke = NewBookWithStrokes(1)[0];
            Select(stroke);
            Run(GuiCommandType.FormatFixAllowMove);
            Assert.Equal(LockMode.AllowMove, stroke.LockMode);
            Select(stroke);
            Run(GuiCommandType.FormatFixAllowMoveAndRotate);
            Assert.Equal(LockMode.AllowMoveRotate, stroke.LockMode);
        }

        /// <summary>OnS covers the stroke (IN, drawn shaded); Off takes the shade away.</summary>
        [Fact]
        public void Format_ShadeOnShadedAndOff()
        {
            ObjectWithProperties stroke = NewBookWithStrokes(1)[0];
            Select(stroke);
            Run(GuiCommandType.FormatShadeOnShaded);
            Assert.Equal(ShadeType.IN, stroke.Shade.ShadeType);
            Select(stroke);
            Run(GuiCommandType.FormatShadeOff);
            Assert.Equal(ShadeType.NOSHADE, stroke.Shade.ShadeType);
        }

        /// <summary>The link dialog's page link, set by OK, is the one the stroke's link icon follows.</summary>
        [Fact]
        public void Format_LinkToAPageIsSetAndFollowed()
        {
            ObjectWithProperties stroke = NewBookWithStrokes(1)[0];
            Run(GuiCommandType.AddNewPage);
            Guid second = Controller.GetDocument().Pages.Last().ID;
            Run(GuiCommandType.GoToPreviousPage);
            Select(stroke);
            Run(GuiCommandType.Link);
            LinkDialog dialog = Application.OpenForms.OfType<LinkDialog>().Single();
            Control[] controls = Controls(dialog).ToArray();
            controls.OfType<RadioButton>().First(r => r.Text == Locale.PageInThisFile).Checked = true;
            TreeView pages = controls.OfType<TreeView>().Single();
            pages.SelectedNode = pages.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).First(n => second.Equals(n.Tag));
            controls.OfType<Button>().First(b => b.Text == Locale.Ok).PerformClick();
            Pump(100);
            Assert.Equal(second, stroke.Link.LinkObject);
            stroke.Link.Execute(Controller, stroke);
            Assert.Equal(1, Controller.GetCurrentPageIndex());
        }

        /// <summary>OK on the link dialog opened again on a file link keeps the link's own attachment.</summary>
        [Fact]
        public void Format_LinkToAFileKeepsItsAttachmentWhenEditedAgain()
        {
            ObjectWithProperties stroke = NewBookWithStrokes(1)[0];
            string file = System.IO.Path.GetTempFileName();
            Select(stroke);
            Run(GuiCommandType.Link);
            LinkDialog dialog = Application.OpenForms.OfType<LinkDialog>().Single();
            Controls(dialog).OfType<RadioButton>().First(r => r.Text == Locale.ComputerFile).Checked = true;
            Controls(dialog).OfType<EldeVel.Model.ComputerFile>().Single().Path = file;
            Controls(dialog).OfType<Button>().First(b => b.Text == Locale.Ok).PerformClick();
            Pump(100);
            object attachment = stroke.Link.LinkObject;
            int count = Controller.GetDocument().Attachments.Count;
            Select(stroke);
            Run(GuiCommandType.Link);
            Controls(Application.OpenForms.OfType<LinkDialog>().Single()).OfType<Button>().First(b => b.Text == Locale.Ok).PerformClick();
            Pump(100);
            Assert.Same(attachment, stroke.Link.LinkObject);
            Assert.Equal(count, Controller.GetDocument().Attachments.Count);
        }
    }
}
