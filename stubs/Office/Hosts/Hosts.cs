// Plain stand-in for the Office host programs' interop types (Excel, Word, PowerPoint) and the
// add-in interface (Extensibility); Office is a host program and is not here. Each application
// holds the document state an add-in writes into: a sheet's cells and shapes, a document's text
// and shapes, a presentation's slides and their shapes, so that a caller can see what was placed.
// One shape model (the Excel classes below) serves all three hosts. A window's points map to
// screen pixels at 96 DPI times its zoom. A PowerPoint slide show raises the application's slide
// show events as it runs. Nothing is drawn or shown.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;

namespace Extensibility
{
    public enum ext_ConnectMode { ext_cm_AfterStartup, ext_cm_Startup }
    public enum ext_DisconnectMode { ext_dm_HostShutdown, ext_dm_UserClosed }

    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            CommandBars.Add("Worksheet Menu Bar", MsoBarPosition.msoBarTop, true, false);
            Selection = ActiveCell;
        }

        public CommandBars CommandBars { get; } = new CommandBars();
        public string Version { get; set; } = "14.0";
        public bool Visible { get; set; }
        public bool UserControl { get; set; }
        public Window ActiveWindow { get; } = new Window();
        public object ActiveSheet { get; } = new Worksheet();
        public Range ActiveCell { get; } = new Range();
        public object Selection { get; set; }
    }

    public class Range
    {
        public object FormulaR1C1 { get; set; }
        public object FormulaR1C1Local { get { return FormulaR1C1; } set { FormulaR1C1 = value; } }
        public Font Font { get; } = new Font();
    }

    public class Font
    {
        public object Color { get; set; }
    }

    /// <summary>A host window: its document's point (0, 0) lies at screen pixel (ScreenLeft, ScreenTop).</summary>
    public class Window
    {
        public int ScreenLeft { get; set; }
        public int ScreenTop { get; set; }
        public object Zoom { get; set; } = 100.0;
        public int PointsToScreenPixelsX(int Points) { return ScreenLeft + (int)(Points * 96 / 72 * Convert.ToDouble(Zoom) / 100); }
        public int PointsToScreenPixelsY(int Points) { return ScreenTop + (int)(Points * 96 / 72 * Convert.ToDouble(Zoom) / 100); }
    }

    public class Worksheet
    {
        public Shapes Shapes { get; } = new Shapes();
        public bool DisplayRightToLeft { get; set; }
    }

    public class Shapes
    {
        public List<Shape> Items { get; } = new List<Shape>();
        public int Count { get { return Items.Count; } }

        internal Shape Add(string kind, IEnumerable<PointF> points)
        {
            Shape shape = new Shape(this) { Name = kind + " " + (Items.Count + 1) };
            shape.Points.AddRange(points);
            shape.Fit();
            Items.Add(shape);
            return shape;
        }

        public Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height)
        {
            Shape shape = Add("AutoShape", new PointF[0]);
            shape.AutoShapeType = Type;
            shape.Left = Left; shape.Top = Top; shape.Width = Width; shape.Height = Height;
            return shape;
        }

        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
        {
            Shape shape = AddShape(MsoAutoShapeType.msoShapeRectangle, Left, Top, Width, Height);
            shape.Name = "TextBox " + Items.Count;
            return shape;
        }

        /// <summary>Takes a float[n, 2] of x, y points.</summary>
        public Shape AddPolyline(object SafeArrayOfPoints)
        {
            float[,] xy = (float[,])SafeArrayOfPoints;
            return Add("Freeform", Enumerable.Range(0, xy.GetLength(0)).Select(i => new PointF(xy[i, 0], xy[i, 1])));
        }

        public FreeformBuilder BuildFreeform(MsoEditingType EditingType, float X1, float Y1)
        {
            return new FreeformBuilder(this, new PointF(X1, Y1));
        }

        public ShapeRange get_Range(object Index)
        {
            return new ShapeRange(this, ((object[])Index).Select(n => Items.First(s => s.Name == (string)n)).ToList());
        }

        public ShapeRange Range(object Index) { return get_Range(Index); }
    }

    public class Shape
    {
        private readonly Shapes m_Owner;
        internal Shape(Shapes owner) { m_Owner = owner; Nodes = new ShapeNodes(this); }

        public string Name { get; set; }
        public MsoAutoShapeType AutoShapeType { get; set; } = MsoAutoShapeType.msoShapeMixed;
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Rotation { get; set; }
        public bool HorizontalFlip { get; private set; }
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public LineFormat Line { get; } = new LineFormat();
        public FillFormat Fill { get; } = new FillFormat();
        public TextFrame TextFrame { get; } = new TextFrame();
        public Adjustments Adjustments { get; } = new Adjustments();
        public ShapeNodes Nodes { get; }
        /// <summary>The points of a freeform or polyline, in document points.</summary>
        public List<PointF> Points { get; } = new List<PointF>();
        /// <summary>The shapes of a group.</summary>
        public List<Shape> GroupItems { get; } = new List<Shape>();

        internal void Fit()
        {
            if (Points.Count == 0) return;
            Left = Points.Min(p => p.X); Top = Points.Min(p => p.Y);
            Width = Points.Max(p => p.X) - Left; Height = Points.Max(p => p.Y) - Top;
        }

        public void Delete() { m_Owner.Items.Remove(this); }
        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom Scale) { Height *= Factor; }
        public void ScaleWidth(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom Scale) { Width *= Factor; }
        public void Flip(MsoFlipCmd FlipCmd) { if (FlipCmd == MsoFlipCmd.msoFlipHorizontal) HorizontalFlip = !HorizontalFlip; }
    }

    public class ShapeNodes
    {
        private readonly Shape m_Shape;
        internal ShapeNodes(Shape shape) { m_Shape = shape; }
        public int Count { get { return m_Shape.Points.Count; } }

        public void SetPosition(int Index, float X1, float Y1)
        {
            m_Shape.Points[Index - 1] = new PointF(X1, Y1);
            m_Shape.Fit();
        }
    }

    public class Adjustments
    {
        private readonly Dictionary<int, float> m_Values = new Dictionary<int, float>();
        public float this[int Index]
        {
            get { return m_Values.TryGetValue(Index, out float v) ? v : 0; }
            set { m_Values[Index] = value; }
        }
    }

    public class ColorFormat
    {
        public int RGB { get; set; }
    }

    public class LineFormat
    {
        public float Weight { get; set; } = 0.75f;
        public float Transparency { get; set; }
        public MsoLineDashStyle DashStyle { get; set; }
        public MsoArrowheadStyle BeginArrowheadStyle { get; set; }
        public MsoArrowheadWidth BeginArrowheadWidth { get; set; }
        public MsoArrowheadLength BeginArrowheadLength { get; set; }
        public MsoArrowheadStyle EndArrowheadStyle { get; set; }
        public MsoArrowheadWidth EndArrowheadWidth { get; set; }
        public MsoArrowheadLength EndArrowheadLength { get; set; }
        public ColorFormat ForeColor { get; } = new ColorFormat();
    }

    public class FillFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public float Transparency { get; set; }
        public ColorFormat ForeColor { get; } = new ColorFormat();
    }

    public class TextFrame
    {
        public TextRange TextRange { get; } = new TextRange();
    }

    public class TextRange
    {
        public string Text { get; set; } = "";
        public TextFont Font { get; } = new TextFont();
    }

    public class TextFont
    {
        public ColorFormat Color { get; } = new ColorFormat();
    }

    public class ShapeRange
    {
        private readonly Shapes m_Owner;
        private readonly List<Shape> m_Shapes;
        internal ShapeRange(Shapes owner, List<Shape> shapes) { m_Owner = owner; m_Shapes = shapes; }

        public MsoTriState Visible { set { m_Shapes.ForEach(s => s.Visible = value); } }

        /// <summary>Replaces the shapes in the collection by one group shape that holds them.</summary>
        public Shape Group()
        {
            m_Shapes.ForEach(s => m_Owner.Items.Remove(s));
            Shape group = m_Owner.Add("Group", m_Shapes.SelectMany(s => new[] { new PointF(s.Left, s.Top), new PointF(s.Left + s.Width, s.Top + s.Height) }));
            group.GroupItems.AddRange(m_Shapes);
            return group;
        }
    }

    public class FreeformBuilder
    {
        private readonly Shapes m_Owner;
        private readonly List<PointF> m_Points = new List<PointF>();
        internal FreeformBuilder(Shapes owner, PointF start) { m_Owner = owner; m_Points.Add(start); }

        public void AddNodes(MsoSegmentType SegmentType, MsoEditingType EditingType, float X1, float Y1)
        {
            m_Points.Add(new PointF(X1, Y1));
        }

        public Shape ConvertToShape() { return m_Owner.Add("Freeform", m_Points); }
    }
}

namespace Microsoft.Office.Interop.Word
{
    using Microsoft.Office.Interop.Excel;

    public enum WdViewType { wdNormalView = 1, wdOutlineView = 2, wdPrintView = 3 }

    public class Application
    {
        public Application() { Selection = new Selection(ActiveDocument); }

        public CommandBars CommandBars { get; } = new CommandBars();
        public string Version { get; set; } = "14.0";
        public Document ActiveDocument { get; } = new Document();
        public Window ActiveWindow { get; } = new Window();
        public Selection Selection { get; }
    }

    public class Document
    {
        public Shapes Shapes { get; } = new Shapes();
        public Range Content { get; } = new Range();
        /// <summary>The Word version whose layout the document keeps (14 for Word 2010).</summary>
        public int CompatibilityMode { get; set; } = 14;
    }

    public class Range
    {
        public string Text { get; set; } = "";
    }

    public class Window : Microsoft.Office.Interop.Excel.Window
    {
        public View View { get; } = new View();
    }

    public class View
    {
        public WdViewType Type { get; set; } = WdViewType.wdPrintView;
        public Zoom Zoom { get; } = new Zoom();
    }

    public class Zoom
    {
        public int Percentage { get; set; } = 100;
    }

    /// <summary>The insertion point: typed text goes to the end of the document.</summary>
    public class Selection
    {
        private readonly Document m_Document;
        internal Selection(Document document) { m_Document = document; }

        public SelectionFont Font { get; } = new SelectionFont();
        public void TypeText(string Text) { m_Document.Content.Text += Text; }
    }

    public class SelectionFont
    {
        public int Color { get; set; }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Interop.Excel;

    public delegate void EApplication_SlideShowBeginEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowNextSlideEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowEndEventHandler(Presentation Pres);

    public class Application
    {
        public Application() { Presentations = new Presentations(this); }

        public CommandBars CommandBars { get; } = new CommandBars();
        public string Version { get; set; } = "14.0";
        public Presentations Presentations { get; }
        public Presentation ActivePresentation { get; internal set; }
        public DocumentWindow ActiveWindow { get; } = new DocumentWindow();
        public SlideShowWindows SlideShowWindows { get; } = new SlideShowWindows();

        public event EApplication_SlideShowBeginEventHandler SlideShowBegin;
        public event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;
        public event EApplication_SlideShowEndEventHandler SlideShowEnd;

        internal void OnBegin(SlideShowWindow wn) { SlideShowWindows.Items.Add(wn); SlideShowBegin?.Invoke(wn); SlideShowNextSlide?.Invoke(wn); }
        internal void OnNext(SlideShowWindow wn) { SlideShowNextSlide?.Invoke(wn); }
        internal void OnEnd(SlideShowWindow wn) { SlideShowEnd?.Invoke(wn.Presentation); SlideShowWindows.Items.Remove(wn); }
    }

    public class Presentations
    {
        private readonly Application m_App;
        internal Presentations(Application app) { m_App = app; }

        /// <summary>A new presentation of one slide, which becomes the active one.</summary>
        public Presentation Add()
        {
            Presentation p = new Presentation(m_App);
            p.Slides.Add(1, PpSlideLayout.ppLayoutBlank);
            m_App.ActivePresentation = p;
            m_App.ActiveWindow.View.Slide = p.Slides[1];
            return p;
        }
    }

    public enum PpSlideLayout { ppLayoutBlank = 12 }

    public class Presentation
    {
        internal Presentation(Application app) { Application = app; SlideShowSettings = new SlideShowSettings(this); }

        public Application Application { get; }
        public string FullName { get; set; } = "Presentation1.pptx";
        public Slides Slides { get; } = new Slides();
        public PageSetup PageSetup { get; } = new PageSetup();
        public SlideShowSettings SlideShowSettings { get; }
    }

    public class PageSetup
    {
        public float SlideWidth { get; set; } = 720;
        public float SlideHeight { get; set; } = 540;
    }

    public class Slides
    {
        private readonly List<Slide> m_Slides = new List<Slide>();
        public int Count { get { return m_Slides.Count; } }
        public Slide this[object Index] { get { return m_Slides[(int)Index - 1]; } }

        public Slide Add(int Index, PpSlideLayout Layout)
        {
            m_Slides.Insert(Index - 1, new Slide());
            for (int i = 0; i < m_Slides.Count; i++) m_Slides[i].SlideIndex = i + 1;
            return m_Slides[Index - 1];
        }
    }

    public class Slide
    {
        public int SlideIndex { get; internal set; }
        public Shapes Shapes { get; } = new Shapes();
    }

    public class DocumentWindow : Microsoft.Office.Interop.Excel.Window
    {
        public View View { get; } = new View();
    }

    public class View
    {
        public object Slide { get; set; }
        public int Zoom { get; set; } = 100;
    }

    public class SlideShowSettings
    {
        private readonly Presentation m_Presentation;
        internal SlideShowSettings(Presentation presentation) { m_Presentation = presentation; }

        /// <summary>Starts the show on the first slide.</summary>
        public SlideShowWindow Run()
        {
            SlideShowWindow wn = new SlideShowWindow(m_Presentation);
            m_Presentation.Application.OnBegin(wn);
            return wn;
        }
    }

    public class SlideShowWindows
    {
        internal List<SlideShowWindow> Items { get; } = new List<SlideShowWindow>();
        public int Count { get { return Items.Count; } }
        public SlideShowWindow this[int Index] { get { return Items[Index - 1]; } }
    }

    public class SlideShowWindow
    {
        internal SlideShowWindow(Presentation presentation) { Presentation = presentation; View = new SlideShowView(this); }

        public Presentation Presentation { get; }
        public SlideShowView View { get; }
        public int HWND { get; set; }
    }

    public class SlideShowView
    {
        private readonly SlideShowWindow m_Window;
        internal SlideShowView(SlideShowWindow window) { m_Window = window; Slide = window.Presentation.Slides[1]; }

        public Slide Slide { get; private set; }

        public void Next()
        {
            if (Slide.SlideIndex < m_Window.Presentation.Slides.Count)
            {
                Slide = m_Window.Presentation.Slides[Slide.SlideIndex + 1];
                m_Window.Presentation.Application.OnNext(m_Window);
            }
        }

        public void Exit() { m_Window.Presentation.Application.OnEnd(m_Window); }
    }
}
