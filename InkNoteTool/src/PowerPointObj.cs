namespace InkNoteTool
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using InkNote.Utility;
    using Microsoft.Office.Core;
    using PowerPoint = Microsoft.Office.Interop.PowerPoint;

    /// <summary>
    /// PowerPoint host: ink and text are placed on the slide in the active window; after a slide
    /// show, each page of the drawing tool is placed on its slide, the full screen standing for
    /// the whole slide.
    /// </summary>
    public class PowerPointObj : IOfficeObj
    {
        private PowerPoint.Application PowerPointObject;
        private PowerPoint.SlideShowWindow m_SlideShowWindow;
        private List<String> lstShapeName = new List<String>();
        private PointF m_BasePt;
        private float m_Scale;

        public int Version { get; set; }

        public PowerPointObj(object application)
        {
            PowerPointObject = (PowerPoint.Application)application;
        }

        public object GetPowerPointObject()
        {
            return PowerPointObject;
        }

        public void SetSlideShowWindow(PowerPoint.SlideShowWindow Wn)
        {
            m_SlideShowWindow = Wn;
        }

        private PowerPoint.Slide ActiveSlide
        {
            get { return (PowerPoint.Slide)PowerPointObject.ActiveWindow.View.Slide; }
        }

        public int GetAppInformation(ref String strApp, ref int Version)
        {
            strApp = "powerpoint";
            Version = this.Version;
            return 1;
        }

        public int PreMakeText(INKAWAREINFO tInfo)
        {
            return PreMakeImage(tInfo);
        }

        /// <summary>The text goes into a new text box at the ink's position.</summary>
        public int MakeText(INKAWAREINFO tInfo, String strText)
        {
            PointF pt = ShapeMaker.ToDocument(tInfo.position, new PointF[1], m_BasePt, m_Scale)[0];
            var box = ActiveSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, pt.X, pt.Y, 200, 30);
            box.TextFrame.TextRange.Text = strText;
            box.TextFrame.TextRange.Font.Color.RGB = ShapeMaker.Rgb(tInfo.iColor);
            return 1;
        }

        public int AfterMakeText(INKAWAREINFO tInfo)
        {
            return 1;
        }

        public int PreMakeImage(INKAWAREINFO tInfo)
        {
            m_BasePt = new PointF(PowerPointObject.ActiveWindow.PointsToScreenPixelsX(0), PowerPointObject.ActiveWindow.PointsToScreenPixelsY(0));
            m_Scale = (float)inkawarecommon.PanaPonit2OfficePoint * 100 / PowerPointObject.ActiveWindow.View.Zoom;
            lstShapeName = new List<String>();
            return 1;
        }

        public int MakeImage(INKAWAREINFO tInfo, PointF[] pts)
        {
            lstShapeName.Add(ShapeMaker.AddLines(ActiveSlide.Shapes, tInfo, pts, m_BasePt, m_Scale));
            return 1;
        }

        public int MakeAutoShape(MsoAutoShapeType ShapeType, CustomShape tShapeDef, INKAWAREINFO tInfo, PointF[] pts)
        {
            lstShapeName.Add(ShapeMaker.AddAutoShape(ActiveSlide.Shapes, ShapeType, tShapeDef, tInfo, pts, m_BasePt, m_Scale));
            return 1;
        }

        public int AfterMakeImage(INKAWAREINFO tInfo)
        {
            return MakeShapeGroup();
        }

        public int MakeShapeGroup()
        {
            return ShapeMaker.MakeGroup(ActiveSlide.Shapes, lstShapeName);
        }

        /// <summary>The screen's top left is the slide's, and its width the slide's width.</summary>
        public int PreMakeSlideShowImage(INKAWAREINFO tInfo)
        {
            RECT rc = new RECT();
            inkawarecommon.GetWindowRect(Win32Interop.User32.GetDesktopWindow(), ref rc);
            m_BasePt = new PointF(rc.left, rc.top);
            m_Scale = PowerPointObject.ActivePresentation.PageSetup.SlideWidth / Math.Max(1, rc.right - rc.left);
            return 1;
        }

        public int MakeSlideShowImage(int p, INKAWAREINFO tInfo, PointF[] pts, ref List<String> shapeNames, ref List<Int32> placeholders)
        {
            shapeNames.Add(ShapeMaker.AddLines(PowerPointObject.ActivePresentation.Slides[p].Shapes, tInfo, pts, m_BasePt, m_Scale));
            return 1;
        }

        public int MakeSlideShowAutoShape(int p, MsoAutoShapeType ShapeType, CustomShape tShapeDef, INKAWAREINFO tInfo, PointF[] pts, ref List<String> shapeNames, ref List<Int32> placeholders)
        {
            shapeNames.Add(ShapeMaker.AddAutoShape(PowerPointObject.ActivePresentation.Slides[p].Shapes, ShapeType, tShapeDef, tInfo, pts, m_BasePt, m_Scale));
            return 1;
        }

        public int MakeSlideShowShapeGroup(int p, List<String> shapeNames, List<Int32> placeholders)
        {
            return ShapeMaker.MakeGroup(PowerPointObject.ActivePresentation.Slides[p].Shapes, shapeNames);
        }

        public int AfterMakeSlideShowImage(INKAWAREINFO tInfo)
        {
            return 1;
        }
    }
}
