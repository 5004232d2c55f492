namespace InkNoteTool
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using InkNote.Utility;
    using Microsoft.Office.Core;
    using Shapes = Microsoft.Office.Interop.Excel.Shapes;
    using Shape = Microsoft.Office.Interop.Excel.Shape;

    /// <summary>
    /// Places ink on a Word page or a PowerPoint slide as ExcelObj does on a sheet: strokes become
    /// polylines and figures auto shapes, hidden until MakeGroup shows them. Points arrive
    /// relative to the desktop centre, in screen pixels.
    /// </summary>
    internal static class ShapeMaker
    {
        /// <summary>
        /// Moves the points to the document: origin is the screen pixel of the document's point
        /// (0, 0), and scale the points per pixel.
        /// </summary>
        public static PointF[] ToDocument(PointF position, PointF[] pts, PointF origin, float scale)
        {
            RECT rc = new RECT();
            inkawarecommon.GetWindowRect(Win32Interop.User32.GetDesktopWindow(), ref rc);
            PointF[] ret = new PointF[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                ret[i].X = ((rc.left + rc.right) / 2 + position.X + pts[i].X - origin.X) * scale;
                ret[i].Y = ((rc.top + rc.bottom) / 2 + position.Y + pts[i].Y - origin.Y) * scale;
            }
            return ret;
        }

        public static int Rgb(int argb)
        {
            Color c = Color.FromArgb(argb);
            return c.R + c.G * 256 + c.B * 65536;
        }

        private static string Finish(Shape shape, INKAWAREINFO tInfo, float scale)
        {
            shape.Visible = MsoTriState.msoFalse;
            shape.Line.Weight = tInfo.iWeight * scale;
            shape.Line.Transparency = ((float)tInfo.iTransparent) / 255;
            shape.Line.DashStyle = tInfo.iLineStyle;
            shape.Line.ForeColor.RGB = Rgb(tInfo.iColor);
            shape.Name = Guid.NewGuid().ToString();
            return shape.Name;
        }

        public static string AddLines(Shapes shapes, INKAWAREINFO tInfo, PointF[] pts, PointF origin, float scale)
        {
            PointF[] p = ToDocument(tInfo.position, pts, origin, scale);
            float[,] xy = new float[p.Length, 2];
            for (int i = 0; i < p.Length; i++)
            {
                xy[i, 0] = p[i].X;
                xy[i, 1] = p[i].Y;
            }
            Shape shape = shapes.AddPolyline(xy);
            shape.Fill.Visible = MsoTriState.msoFalse;
            shape.Line.BeginArrowheadStyle = tInfo.iLineStart;
            shape.Line.BeginArrowheadWidth = tInfo.iLineStartWidth;
            shape.Line.BeginArrowheadLength = tInfo.iLineStartLength;
            shape.Line.EndArrowheadStyle = tInfo.iLineEnd;
            shape.Line.EndArrowheadWidth = tInfo.iLineEndWidth;
            shape.Line.EndArrowheadLength = tInfo.iLineEndLength;
            return Finish(shape, tInfo, scale);
        }

        /// <summary>A custom shape (round brackets) is drawn as a double bracket.</summary>
        public static string AddAutoShape(Shapes shapes, MsoAutoShapeType ShapeType, CustomShape tShapeDef, INKAWAREINFO tInfo, PointF[] pts, PointF origin, float scale)
        {
            PointF[] p = ToDocument(tInfo.position, pts, origin, scale);
            Shape shape = shapes.AddShape(tShapeDef != null ? MsoAutoShapeType.msoShapeDoubleBracket : ShapeType,
                Math.Min(p[0].X, p[1].X), Math.Min(p[0].Y, p[1].Y), Math.Abs(p[1].X - p[0].X), Math.Abs(p[1].Y - p[0].Y));
            shape.Fill.Visible = tInfo.bFill ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            shape.Fill.ForeColor.RGB = Rgb(tInfo.iFillColor);
            shape.Fill.Transparency = ((float)tInfo.iTransparent) / 255;
            shape.Rotation = tInfo.iRotate;
            return Finish(shape, tInfo, scale);
        }

        /// <summary>Shows the named shapes, grouped into one when there are two or more.</summary>
        public static int MakeGroup(Shapes shapes, List<String> names)
        {
            try
            {
                if (names.Count > 1)
                {
                    shapes.Range(names.ToArray()).Group().Visible = MsoTriState.msoTrue;
                }
                else if (names.Count == 1)
                {
                    shapes.Range(names.ToArray()).Visible = MsoTriState.msoTrue;
                }
            }
            catch (Exception)
            {
                return 0;
            }
            return 1;
        }
    }
}
