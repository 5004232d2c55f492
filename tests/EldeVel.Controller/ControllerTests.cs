using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.UndoRedo;
using EldeVel.Model.UndoRedo.Interface;
using EldeVel.Utility;
using EldeVel.View;
using Xunit;
using Pen = EldeVel.Model.Drawn.Pen;

// The tests share the services and the settings file.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldeVelController.Tests
{
    /// <summary>
    /// The services the main program hands out, less the WPF tool palettes that Mono lacks.
    /// </summary>
    internal sealed class TestServices : IServicesFactory, INavigationPane
    {
        private readonly IView m_View;
        private readonly EldeVel.MainForm m_MainForm;

        public TestServices(IView pView, EldeVel.MainForm pMainForm) { m_View = pView; m_MainForm = pMainForm; }

        public object CreateServiceOfType(Type pType)
        {
            if (pType == typeof(IEBConfigManager) || pType == typeof(IPersonConfigManager))
                return CommonConfiguration.EBConfigManager.Instance();
            if (pType == typeof(IPersonManager))
                return new PersonManager(new FingerGuiCommands(), new EldeVel.EldeVelGuiCommands.EldeVelGuiCommands(m_MainForm, new EldeVel.FullScreenForm()));
            if (pType == typeof(IController))
                return new Presenter(this, m_View);
            if (pType == typeof(IToolPalettesForm))
                return new EldeVel.Stubs.ToolPalettesStandIn();
            return pType == typeof(IUndoRedoStackService) ? new UndoRedoStackService() : null;
        }

        public void UpdateViewRectangle(RectangleF newRect) { }
        public void UpdateNavigator(int SelectedIndex, bool reDrawPage, bool ChangeIndex) { }
        public void FullUpdateNavigator(bool bRedrawPage) { }
    }

    internal sealed class MouseView : GraphicsView
    {
        public void Drag(MouseButtons pButton, params Point[] pPoints)
        {
            OnMouseDown(new MouseEventArgs(pButton, 1, pPoints[0].X, pPoints[0].Y, 0));
            foreach (Point point in pPoints.Skip(1))
                OnMouseMove(new MouseEventArgs(pButton, 0, point.X, point.Y, 0));
            Point last = pPoints[pPoints.Length - 1];
            OnMouseUp(new MouseEventArgs(pButton, 1, last.X, last.Y, 0));
        }
    }

    public partial class ControllerTests : IDisposable
    {
        /// <summary>The main program's form, which the program's own commands are handed.</summary>
        private static readonly EldeVel.MainForm s_MainForm = new EldeVel.MainForm(string.Empty, false, Point.Empty);
        private readonly Panel m_Panel = new Panel { AutoScroll = true, Size = new Size(900, 700) };
        private readonly MouseView m_View = new MouseView();
        private readonly IController m_Controller;
        /// <summary>The mouse person's commands, as the program's menus and palettes run them.</summary>
        private readonly IGuiCommandManager m_Commands;

        /// <summary>
        /// Makes the services before the test's body, as the program does at its start: the
        /// commands' background monitors never end, and xunit waits on work begun in a test's body.
        /// </summary>
        public ControllerTests()
        {
            m_Panel.Controls.Add(m_View);
            ServiceManager.Initialize(new TestServices(m_View, s_MainForm));
            m_Controller = ServiceManager.GetController();
            m_Commands = ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
        }

        public void Dispose()
        {
            m_View.Dispose();
            m_Panel.Dispose();
        }

        private Page Page
        {
            get { return m_Controller.GetCurrentPage(); }
        }

        /// <summary>Draws a stroke across the page's upper left quarter, at zoom 1.</summary>
        private void DrawStroke()
        {
            m_Commands.GetCommand(GuiCommandType.PenBlack).Execute();
            m_View.Drag(MouseButtons.Left, new Point(200, 150), new Point(250, 170), new Point(300, 200));
        }

        [Fact]
        public void PenDrag_LeavesAStrokeOnThePage()
        {
            DrawStroke();
            var pen = Assert.IsType<Pen>(Assert.Single(Page.ToList()));
            // The drag went 100 right and 50 down at zoom 1; the stroke keeps that span.
            Assert.Equal(new SizeF(100, 50), new SizeF(pen.Points.Last().X - pen.Points.First().X, pen.Points.Last().Y - pen.Points.First().Y));
        }

        [Fact]
        public void EraserDrag_RemovesTheStroke()
        {
            DrawStroke();
            m_Commands.GetCommand(GuiCommandType.TP_Eraser).Execute();
            m_View.Drag(MouseButtons.Left, new Point(240, 120), new Point(250, 170), new Point(260, 220));
            Assert.Empty(Page.ToList());
        }

        /// <summary>A sideways eraser drag erases a short stroke that lies wholly inside its path, between two of its points.</summary>
        [Fact]
        public void EraserDragSideways_RemovesTheStrokeBetweenItsPoints()
        {
            m_Commands.GetCommand(GuiCommandType.PenBlack).Execute();
            m_View.Drag(MouseButtons.Left, new Point(290, 143), new Point(300, 143), new Point(310, 143));
            var stroke = Assert.Single(Page.ToList());
            m_Commands.GetCommand(GuiCommandType.TP_Eraser).Execute();
            m_View.Drag(MouseButtons.Left, new Point(200, 150), new Point(250, 150), new Point(400, 150));
            Assert.DoesNotContain(stroke, Page.ToList());
        }

        [Fact]
        public void SelectionDrag_SelectsWhatItCovers()
        {
            DrawStroke();
            m_Commands.GetCommand(GuiCommandType.Selection).Execute();
            m_View.Drag(MouseButtons.Left, new Point(150, 100), new Point(250, 150), new Point(350, 250));
            Assert.Same(Page[0], Assert.Single(m_Controller.ActiveView.GetSelection().Cast<object>()));
        }

        [Fact]
        public void ZoomInAndOut_ChangeTheViewsScale()
        {
            m_Controller.SetZoom(100);
            m_Controller.ZoomIn();
            Assert.Equal(1.25f, m_View.Zoom);
            m_Controller.ZoomOut();
            m_Controller.ZoomOut();
            Assert.Equal(0.75f, m_View.Zoom);
        }

        [Fact]
        public void UndoAndRedoCommands_TakeBackAndRestoreTheStroke()
        {
            new CreatePenCommand(Page, new SimpleObjectCreationFactory(typeof(Pen), null, null)).Execute(new PointF(10, 20), new PointF(10, 20));
            m_Commands.GetCommand(GuiCommandType.TP_Undo).Execute();
            Assert.Empty(Page.ToList());
            m_Commands.GetCommand(GuiCommandType.TP_Redo).Execute();
            Assert.IsType<Pen>(Assert.Single(Page.ToList()));
        }
    }
}
