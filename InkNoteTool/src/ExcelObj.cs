/*
 * Drives Excel through COM to turn ink input into cell text or drawing shapes on the active
 * worksheet. PreMakeText checks that text can be written before MakeText fills the active cell.
 * PreMakeImage must run before MakeImage, MakeAutoShape or MakeAutoShapeOwner: it captures the
 * window origin, zoom and right-to-left flag into fields and starts a fresh shape-name list. Each
 * drawing call then adds hidden shapes and records their names, and AfterMakeImage reveals them,
 * grouping them when there are several. ConvertPoint maps screen-relative ink points to sheet
 * points and clips them to the non-negative quadrant.
 */
namespace InkNoteTool
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using EldeVel.Utility;
    using InkNote.Utility;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Excel;

    public class ExcelObj : IOfficeObj
    {
        /// <summary>
        /// Excel major version, set by the caller. Values of 12 or more send MakeAutoShape to
        /// MakeAutoShapeOwner, and 14 or more give new shapes GUID names.
        /// </summary>
        private int version;
        private Microsoft.Office.Interop.Excel.Application ExcelObject = null;

        /// <summary>
        /// Names of the shapes created since the last PreMakeImage. It is null until PreMakeImage
        /// first runs, so drawing calls made before then fail when they add a name.
        /// </summary>
        private List<String> lstShapeName = null;
        
        /// <summary>
        /// Read from the active sheet in PreMakeImage. When true, ConvertPoint mirrors X and
        /// AddShape takes its left edge from pts[1]. If the read fails, the value from the previous
        /// call is kept.
        /// </summary>
        private bool m_DisplayRightToLeft = false;

        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        public Microsoft.Office.Core.CommandBars GetCommandBars()
        {
            return ExcelObject.CommandBars;
        }

        /// <summary>
        /// Negated screen-pixel position of the active window's point 0, set in PreMakeImage and
        /// added to every converted point in ConvertPoint.
        /// </summary>
        private PointF m_BasePt = new PointF();
        /// <summary>
        /// Window zoom percentage, used as a divisor in ConvertPoint and in line weights; 100
        /// leaves sizes unscaled.
        /// </summary>
        private float m_Zoom = 100.0f;

        /// <summary>
        /// The cast throws InvalidCastException if the object passed in is not an Excel
        /// Application.
        /// </summary>
        public ExcelObj(object application)
        {
            ExcelObject = (Microsoft.Office.Interop.Excel.Application)application;
            ExcelObject.Visible = true;
            ExcelObject.UserControl = true;
        }

        ~ExcelObj()
        {
            ExcelObject = null;
        }
        /// <summary>
        /// Reports the fixed name "excel" and the stored version through the ref parameters, and
        /// always returns 1.
        /// </summary>
        public int GetAppInformation(ref String strApp, ref int Version)
        {
            strApp = "excel";
            Version = this.version;
            return 1;
        }

        /// <summary>
        /// Returns 0 after telling the user why text can't be placed, or 1 when MakeText may
        /// proceed.
        /// </summary>
        public int PreMakeText(INKAWAREINFO tInfo)
        {
            try
            {
                if (IsEditMode())
                {
                    EldeVel.Utility.MessageBox.Show(ToolLocalizationCS.Locale.InkAwareMsgExitEditModePlease, ToolLocalizationCS.Locale.InkAwareMsgCaption, MessageBoxButtons.OK, MessageBoxIcon.None);
                    return 0;
                }
                // Only a cell Range is accepted, because MakeText writes into the active cell; a
                // selected shape or chart is rejected.
                if (!(this.ExcelObject.Selection is Microsoft.Office.Interop.Excel.Range))
                {
                    EldeVel.Utility.MessageBox.Show(ToolLocalizationCS.Locale.InkAwareMsgCanNotEditText, ToolLocalizationCS.Locale.InkAwareMsgCaption, MessageBoxButtons.OK, MessageBoxIcon.None);
                    return 0;
                }
            }
            catch (Exception)
            {
            }

            // A COM failure during either check is swallowed, so the method still reports 1.
            return 1;
        }

        /// <summary>
        /// No follow-up work is needed after text entry.
        /// </summary>
        public int AfterMakeText(INKAWAREINFO tInfo)
        {
            return 1;
        }

        /// <summary>
        /// Returns 0 in edit mode. Otherwise it snapshots the window origin, zoom and direction for
        /// ConvertPoint and resets the name list for AfterMakeImage.
        /// </summary>
        public int PreMakeImage(INKAWAREINFO tInfo)
        {
            if (IsEditMode())
            {
                EldeVel.Utility.MessageBox.Show(ToolLocalizationCS.Locale.InkAwareMsgExitEditModePlease, ToolLocalizationCS.Locale.InkAwareMsgCaption, MessageBoxButtons.OK, MessageBoxIcon.None);
                return 0;
            }

            // figure out where things should be placed
            m_BasePt.X = -1 * ExcelObject.ActiveWindow.PointsToScreenPixelsX(0);
            m_BasePt.Y = -1 * ExcelObject.ActiveWindow.PointsToScreenPixelsY(0);

            // Zoom is reset before the read, so if the read fails the divisor stays 100 rather
            // than a stale value.
            m_Zoom = 100.0f;
            try
            {
                // The culture is forced to en-US around these COM reads. The previous culture is
                // restored in a finally block, so an exception does not leave en-US set on the
                // thread.
                System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Globalization.CultureInfo ciTemp = new System.Globalization.CultureInfo("en-US");
                //Change the current culture to en-US
                System.Threading.Thread.CurrentThread.CurrentCulture = ciTemp;
                try
                {
                    // Zoom comes back as a boxed double, so it is unboxed before narrowing to
                    // float.
                    m_Zoom = (float)(double)ExcelObject.ActiveWindow.Zoom;

                    Microsoft.Office.Interop.Excel.Worksheet activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)ExcelObject.ActiveSheet;
                    // The sheet's DisplayRightToLeft property is read late-bound, with the en-US
                    // culture passed to the invoke as well.
                    m_DisplayRightToLeft = (bool)activeSheet.GetType().InvokeMember(
    "DisplayRightToLeft",
    BindingFlags.GetProperty,
    null,
    activeSheet,
    null,
    ciTemp);
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = ci;
                }
            }
            catch (Exception)
            {
            }
            // A new list each time means AfterMakeImage groups only the shapes made since this
            // call.
            lstShapeName = new List<String>();
            return 1;
        }

        /// <summary>
        /// Shows or groups the shapes collected since PreMakeImage, returning MakeShapeGroup's 1 or
        /// 0.
        /// </summary>
        public int AfterMakeImage(INKAWAREINFO tInfo)
        {
            return this.MakeShapeGroup();
        }

        private bool IsEditMode()
        {
            object Empty = System.Type.Missing;
            // Searches the worksheet menu bar recursively for button control id 18. Edit mode is
            // reported only when that button exists and is disabled; if it is missing, the result
            // is false.
            CommandBarControl cbControl = (ExcelObject.CommandBars["Worksheet Menu Bar"]).FindControl(MsoControlType.msoControlButton, 18, Empty, Empty, true);
            if (cbControl != null)
            {
                if (!cbControl.Enabled) {
                    return true;
                }
            }
            return false;
        }

        private void ExitEditMode()
        {
        }

        /// <summary>
        /// Writes strText into the active cell and colours its font. It returns 1 once the text is
        /// written, even if the colouring step fails.
        /// </summary>
        public int MakeText(INKAWAREINFO tInfo, String strText)
        {
            int iRet = 0;
            try
            {
                ExitEditMode();

                try {
                    // FormulaR1C1 is tried first. On a COM failure the text is written through
                    // FormulaR1C1Local, which reads formula syntax in the user's locale.
                    ExcelObject.ActiveCell.FormulaR1C1 = strText;
                } catch (Exception) {
                    ExcelObject.ActiveCell.FormulaR1C1Local = strText;
                }
                // Set before the colour step, so a failure below is caught outside and still
                // leaves the result at 1.
                iRet = 1;
                Color clrColor = Color.FromArgb(tInfo.iColor);

                System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Globalization.CultureInfo ciTemp = new System.Globalization.CultureInfo("en-US");
                //Change the current culture to en-US
                System.Threading.Thread.CurrentThread.CurrentCulture = ciTemp;

                try
                {
                    // Packs the colour as R + G*256 + B*65536, the red-low order Office uses, and
                    // drops alpha. Example: (0,128,255) gives 0 + 32768 + 16711680 = 16744448.
                    ExcelObject.ActiveCell.Font.Color = clrColor.R + clrColor.G * 256 + clrColor.B * 65536;
                }
                finally
                {
                    // Return the culture to the original
                    System.Threading.Thread.CurrentThread.CurrentCulture = ci;
                }

            }
            catch (Exception)
            {
            }

            return iRet;
        }

        /// <summary>
        /// Finds where the line through pt1 and pt2 meets an axis. It tries X = 0 first and falls
        /// back to Y = 0. Example: (10,10) to (-10,30) gives Y = -10*20/(-20)+10 = 20, which lies
        /// between 10 and 30, so the result is (0,20).
        /// </summary>
        private PointF GetEdgePoint(PointF pt1, PointF pt2)
        {
            Single ax = pt1.X;
            Single ay = pt1.Y;
            Single bx = pt2.X;
            Single by = pt2.Y;

            Single X;
            Single Y;

            if (bx - ax != 0)
            {
                X = 0;
                Y = (-1) * ax * (by - ay) / (bx - ax) + ay;
                // A positive product means the X = 0 crossing falls outside the span between ay
                // and by, so the Y = 0 crossing is used instead.
                if ((Y - ay) * (Y - by) > 0)
                {
                    if (by - ay != 0)
                    {
                        Y = 0;
                        X = (-1) * ay * (bx - ax) / (by - ay) + ax;
                    }
                    else
                    {
                        // For a horizontal segment there is no Y = 0 crossing, so the point on X =
                        // 0 at height ay is returned.
                        X = 0;
                        Y = ay;
                    }
                }
            }
            else
            {
                // For a vertical segment there is no X = 0 crossing, so the Y = 0 crossing at X =
                // ax is used.
                X = ax;
                Y = 0;
            }

            return new PointF(X, Y);
        }

        /// <summary>
        /// Shifts pts from offsets around tInfo.position into sheet points, then splits them into
        /// runs that stay at X,Y &gt;= 0. Each run is cut at the axis using GetEdgePoint. The pts
        /// array is rewritten in place, so callers see the converted values.
        /// </summary>
        private List<PointF[]> ConvertPoint(PointF position, PointF[] pts)
        {
            List<PointF[]> lstRetPt = new List<PointF[]>();

            // An empty input gives an empty list without reading the desktop or window state.
            if (pts.Length == 0)
                return lstRetPt;

            POINT pntDesktop = new POINT();
            IntPtr hwndDesktop = Win32Interop.User32.GetDesktopWindow();
            RECT rectDesktop = new RECT();
            inkawarecommon.GetWindowRect(hwndDesktop, ref rectDesktop);

            // The position is measured from the centre of the desktop window.
            pntDesktop.x = ((rectDesktop.left + rectDesktop.right) / 2);
            pntDesktop.y = ((rectDesktop.top + rectDesktop.bottom) / 2);

            // In right-to-left sheets, X grows leftward, so the offset is subtracted instead of
            // added.
            if (m_DisplayRightToLeft)
            {
                position.X = pntDesktop.x - position.X;
            }
            else
            {
                position.X = position.X + pntDesktop.x;
            }
            position.Y = position.Y + pntDesktop.y;

            // Adding m_BasePt removes the window's screen origin, so the point becomes relative to
            // the sheet's point 0.
            position.X = position.X + m_BasePt.X;
            position.Y = position.Y + m_BasePt.Y;

            // Screen -> Application
            int i;
            for (i = 0; i < pts.Length; i++)
            {
                if (m_DisplayRightToLeft)
                {
                    pts[i].X = position.X - pts[i].X;
                }
                else
                {
                    pts[i].X = pts[i].X + position.X;
                }

                pts[i].Y = pts[i].Y + position.Y;

                //Excel‚Ìè®‚³‚¢ƒTƒCƒY‚É‚·‚é‚½‚ß‚É96DPI/INCH‚ð72DPI/INCH‚É•ÏŠ·‚·‚é
                pts[i].X = (pts[i].X * 75 / m_Zoom);
                pts[i].Y = (pts[i].Y * 75 / m_Zoom);
            }

            List<PointF> lstPt = new List<PointF>();
            // Starts inside, so a leading outside point only switches state; no run has been
            // opened yet.
            bool bInside = true;
            PointF[] pts3 = new PointF[0];
            for (i = 0; i < pts.Length; i++)
            {
                if (bInside)
                {
                    // Points lying on an axis count as inside.
                    if (pts[i].X >= 0 && pts[i].Y >= 0)
                    {
                        lstPt.Add(pts[i]);
                    }
                    else
                    {
                        bInside = false;
                        if (lstPt.Count > 0)
                        {
                            if (i > 0)
                            {
                                PointF pt = GetEdgePoint(pts[i - 1], pts[i]);
                                lstPt.Add(pt);
                                // A run holding one real point plus its edge point gets the edge
                                // point repeated, making three points. Example: (5,5),(-5,5),(5,5)
                                // yields the run [(5,5),(0,5),(0,5)], then [(0,5),(5,5)].
                                if (lstPt.Count == 2)
                                {
                                    lstPt.Add(pt);
                                }
                            }
                            // The finished run is copied into its own array and a new list started
                            // for the next run.
                            pts3 = new PointF[lstPt.Count];
                            lstPt.CopyTo(pts3);
                            lstRetPt.Add(pts3);
                            lstPt = new List<PointF>();
                        }
                    }
                }
                else
                {
                    if (pts[i].X >= 0 && pts[i].Y >= 0)
                    {
                        // On re-entry the crossing point opens the new run. i is at least 1 here,
                        // because the first point is always handled in the inside branch.
                        lstPt.Add(GetEdgePoint(pts[i - 1], pts[i]));
                        lstPt.Add(pts[i]);
                        bInside = true;
                    }
                }
            }
            // The run still open at the end is kept even if it has a single point; MakeImage skips
            // such runs.
            if (lstPt.Count > 0)
            {
                pts3 = new PointF[lstPt.Count];
                lstPt.CopyTo(pts3);
                lstRetPt.Add(pts3);
            }
            return lstRetPt;
        }

        /// <summary>
        /// Returns 1 when there was nothing to do or the shapes were shown. It returns 0 on any COM
        /// failure, or when PreMakeImage never created the list.
        /// </summary>
        public int MakeShapeGroup()
        {
            try
            {
                if (lstShapeName.Count > 0)
                {
                    Microsoft.Office.Interop.Excel.Worksheet activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)ExcelObject.ActiveSheet;

                    // get_Range takes an array of names as objects, so the strings are copied into
                    // one.
                    object[] array = new object[lstShapeName.Count];
                    for (int i = 0; i < lstShapeName.Count; i++)
                    {
                        array[i] = lstShapeName[i];
                    }
                    ShapeRange shapeRange = activeSheet.Shapes.get_Range(array);
                    // Group needs at least two shapes; a single shape is just made visible.
                    if (lstShapeName.Count > 1)
                    {
                        Shape shape = shapeRange.Group();
                        shape.Visible = MsoTriState.msoTrue;
                    }
                    else
                    {
                        shapeRange.Visible = MsoTriState.msoTrue;
                    }
                }
            }
            catch (Exception)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Draws each clipped run of ink as a hidden freeform line and records its name. It returns
        /// 0 after showing the error text on any failure; names already recorded stay in the list.
        /// </summary>
        public int MakeImage(INKAWAREINFO tInfo, PointF[] ptsIn)
        {
            try
            {
                ExitEditMode();

                if(ptsIn.Length > 0)
                {
                    List<PointF[]> ptss = ConvertPoint(tInfo.position, ptsIn);

                    for (int j = 0; j < ptss.Count; j++)
                    {
                        PointF[] pts = ptss[j];
                        // Runs with a single point can't form a line and are skipped.
                        if (pts.Length > 1)
                        {
                            // ActiveSheet‚ÍExcel11‚©‚çOK
                            Microsoft.Office.Interop.Excel.Worksheet activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)ExcelObject.ActiveSheet;

                            // From Excel2003 Microsoft Office provides several ways to draw freeform shapes. The same Microsoft PowerPoint
                            // (AutoShapes.BuildFreeform, Add, and AddCurve) and Excel (Shapes.AddCurve) methods that you can use in Excel
                            // VBA and PowerPoint VBA for OLE Automation are available for use by Visual Basic .NET Excel applications.
                            PointF offsetpt = new PointF();
                            offsetpt.X = 0.0f;
                            offsetpt.Y = 0.0f;
                            // The freeform starts at a placeholder 100 points to the right of
                            // pts[1]. pts[0] is put in place afterwards by moving the first node.
                            if(pts.Length >= 2) {
                                offsetpt.X = pts[1].X + 100;
                                offsetpt.Y = pts[1].Y;
                            }
                            bool bChanged;
                            // Pushes the placeholder a further 100 right and rescans whenever it
                            // lies within 1 point on both axes of any of pts[1..].
                            do
                            {
                                bChanged = false;
                                for (int i = 1; i < pts.Length; i++)
                                {
                                    if (Math.Abs(offsetpt.X - pts[i].X) < 1.0f && Math.Abs(offsetpt.Y - pts[i].Y) < 1.0f)
                                    {
                                        offsetpt.X = offsetpt.X + 100;
                                        bChanged = true;
                                        break;
                                    }
                                }
                            } while (bChanged);

                            // 2?’¸“_‚ÆÅŒã‚Ì“_‚Ì“®‚«‚É‚ÂAddNodes‚ÅŽw’è‚µ‚½“®‚«‚ª‘«‚³‚ê‚é
                            // AddCurve ‚Í XrangeŽw’èˆÊ’u‚É 2?‚âÅŒã‚ª—‚¿‚é
                            // AddLine ‚Í ‘¬“x‚ª‚¨‚©‚µ‚¢
                            // AddPolyline ‚Í ‘¬“x‚ª‚¨‚©‚µ‚¢
                            FreeformBuilder freeform = activeSheet.Shapes.BuildFreeform(Microsoft.Office.Core.MsoEditingType.msoEditingCorner, offsetpt.X, offsetpt.Y);
                            for (int i = 1; i < pts.Length; i++)
                            {
                                freeform.AddNodes(Microsoft.Office.Core.MsoSegmentType.msoSegmentLine, Microsoft.Office.Core.MsoEditingType.msoEditingAuto, pts[i].X, pts[i].Y);
                            }
                            Shape shape = freeform.ConvertToShape();

                            // Shapes stay hidden until MakeShapeGroup shows them.
                            shape.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;

                            // VBA - Error name not found - 1004 Ž¸”s
                            try
                            {
                                // Moves node 1, the placeholder, to pts[0], so the line follows
                                // every point of the run.
                                shape.Nodes.SetPosition(1, pts[0].X, pts[0].Y);
                            }

                            catch
                            {
                                // AddPolylineA‚ª‚¨‚©‚µ‚¢‚Ì‚ÅExcel12‚Å—˜—p‚·‚é

                                shape.Delete();

                                // If the node move fails, the shape is replaced by a polyline
                                // built from all points in a float[n,2] array.
                                float[,] xyValues = new float[pts.Length, 2];
                                for (int i = 0; i < pts.Length; i++)
                                {
                                    xyValues[i, 0] = pts[i].X;
                                    xyValues[i, 1] = pts[i].Y;
                                }

                                // Œ³‚ÌŒ^‚ÍFloat('single')Œ^
                                object xyValuesAsObject = xyValues;
                                shape = activeSheet.Shapes.AddPolyline(xyValuesAsObject);
                            }

                            // Weight example: iWeight 4 at zoom 100 gives 4*72/96 = 3 points; at
                            // zoom 200 it gives 1.5.
                            shape.Line.Weight = ((float)tInfo.iWeight) * 72 / 96 * (100.0f / m_Zoom);
                            shape.Fill.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
                            // Maps 0..255 to 0..1, so 255 is fully transparent.
                            shape.Line.Transparency = ((float)tInfo.iTransparent) / 255;
                            shape.Line.DashStyle = tInfo.iLineStyle;
                            shape.Line.BeginArrowheadStyle = tInfo.iLineStart;
                            // Arrowhead width and length are only set when an arrowhead style is
                            // present.
                            if (tInfo.iLineStart != Microsoft.Office.Core.MsoArrowheadStyle.msoArrowheadNone)
                            {
                                shape.Line.BeginArrowheadWidth = tInfo.iLineStartWidth;
                                shape.Line.BeginArrowheadLength = tInfo.iLineStartLength;
                            }
                            shape.Line.EndArrowheadStyle = tInfo.iLineEnd;
                            if (tInfo.iLineEnd != Microsoft.Office.Core.MsoArrowheadStyle.msoArrowheadNone)
                            {
                                shape.Line.EndArrowheadWidth = tInfo.iLineEndWidth;
                                shape.Line.EndArrowheadLength = tInfo.iLineEndLength;
                            }
                            // set name to avoid overwritten by another shape name
                            if(version >= 14) {
                                shape.Name = Guid.NewGuid().ToString();
                            }

                            Color clrColor = Color.FromArgb(tInfo.iColor);
                            shape.Line.ForeColor.RGB = clrColor.R + clrColor.G * 256 + clrColor.B * 65536;

                            // The recorded name is what MakeShapeGroup later looks up to show or
                            // group the shape.
                            this.lstShapeName.Add(shape.Name);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                EldeVel.Utility.MessageBox.ShowException(ex.Message + ex.StackTrace);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Versions 12 and above are handed to MakeAutoShapeOwner. Otherwise it adds one hidden
        /// shape, or a grouped bracket, spanning pts[0] to pts[1]. Failures propagate to the
        /// caller.
        /// </summary>
        public int MakeAutoShape(MsoAutoShapeType ShapeType, CustomShape tShapeDef, INKAWAREINFO tInfo, PointF[] pts)
        {
            // Excel2007‚Ì‚æ‚¤‚ÉOwnerDraw‚³‚¹‚é
            if (this.version >= 12) {
                return MakeAutoShapeOwner(ShapeType, tShapeDef, tInfo, pts);
            }

            try
            {
                object Empty = System.Type.Missing;
                // The returned runs are not read. ConvertPoint rewrites pts in place, so pts[0]
                // and pts[1] below are sheet points, and pts must hold at least two.
                List<PointF[]> ptss = ConvertPoint(tInfo.position, pts);
                Microsoft.Office.Interop.Excel.Worksheet activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)ExcelObject.ActiveSheet;
                // ActiveSheetGeneral‚É’uŠ·

                Shape shape;
                // A bracket is made from two 72-point arcs that are scaled, placed at each side
                // and grouped.
                if (tShapeDef != null && tShapeDef.m_iShapeType == CustomShapeType.Bracket)
                {
                    Shape shape2 = activeSheet.Shapes.AddShape(MsoAutoShapeType.msoShapeArc, pts[0].X, pts[0].Y, 72, 72);
                    shape2.Adjustments[1] = 60;
                    shape2.Adjustments[2] = -60;
                    // Height factor dy/0.866/72/2 makes dy = 124.7 scale by about 1.0. Width
                    // factor dx*0.3/72 makes dx = 240 scale by 1.0.
                    shape2.ScaleHeight((pts[1].Y - pts[0].Y) / 0.866f / 72 / 2, MsoTriState.msoFalse, MsoScaleFrom.msoScaleFromTopLeft);
                    shape2.ScaleWidth((pts[1].X - pts[0].X) * 0.15f * 2 / 72, MsoTriState.msoFalse, MsoScaleFrom.msoScaleFromTopLeft);
                    shape2.Flip(MsoFlipCmd.msoFlipHorizontal);
                    shape2.Top = pts[0].Y;
                    // The left arc is flipped and set 5% of the width in from pts[0].X; the right
                    // arc's left edge is at pts[1].X minus 35% of the width.
                    shape2.Left = pts[0].X + (pts[1].X - pts[0].X) * 0.05f;
                    Shape shape3 = activeSheet.Shapes.AddShape(MsoAutoShapeType.msoShapeArc, pts[0].X, pts[0].Y, 72f, 72f);
                    shape3.Adjustments[1] = 60f;
                    shape3.Adjustments[2] = -60f;
                    shape3.ScaleHeight((pts[1].Y - pts[0].Y) / 0.866f / 72 / 2, MsoTriState.msoFalse, MsoScaleFrom.msoScaleFromTopLeft);
                    shape3.ScaleWidth((pts[1].X - pts[0].X) * 0.15f * 2 / 72, MsoTriState.msoFalse, MsoScaleFrom.msoScaleFromTopLeft);
                    shape3.Top = pts[0].Y;
                    shape3.Left = pts[1].X + (pts[1].X - pts[0].X) * 0.05f - (pts[1].X - pts[0].X) * 0.4f;
                    shape = activeSheet.Shapes.get_Range(new object[] { shape2.Name, shape3.Name }).Group();
                }
                else if (m_DisplayRightToLeft)
                {
                    // In right-to-left sheets the left edge comes from pts[1].X, with width and
                    // height taken as absolute differences.
                    shape = activeSheet.Shapes.AddShape(ShapeType, pts[1].X, pts[0].Y, Math.Abs(pts[0].X - pts[1].X), Math.Abs(pts[0].Y - pts[1].Y));
                }
                else {
                    shape = activeSheet.Shapes.AddShape(ShapeType, pts[0].X, pts[0].Y, Math.Abs(pts[1].X - pts[0].X), Math.Abs(pts[1].Y - pts[0].Y));
                }

                shape.Visible = MsoTriState.msoFalse; // 2006/12/09 VISIBLE LATE

                shape.Line.Weight = ((float)tInfo.iWeight) * 72 / 96 * (100.0f / m_Zoom);
                shape.Line.Transparency = ((float)tInfo.iTransparent) / 255;
                shape.Line.DashStyle = tInfo.iLineStyle;

                // set name to avoid overwritten by another shape name
                if (version >= 14) {
                    shape.Name = Guid.NewGuid().ToString();
                }

                Color clrColor = Color.FromArgb(tInfo.iColor);
                shape.Line.ForeColor.RGB = clrColor.R + clrColor.G * 256 + clrColor.B * 65536;

                // Fill colour and transparency are applied only when filling is requested;
                // otherwise the fill is hidden.
                if (tInfo.bFill)
                {
                    clrColor = Color.FromArgb(tInfo.iFillColor);
                    shape.Fill.ForeColor.RGB = clrColor.R + clrColor.G * 256 + clrColor.B * 65536;
                    shape.Fill.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                    shape.Fill.Transparency = ((float)tInfo.iTransparent) / 255;
                }
                else
                {
                    shape.Fill.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
                }

                // A rotation of 0 leaves the shape's default rotation untouched.
                if (tInfo.iRotate != 0)
                {
                    shape.Rotation = (float)tInfo.iRotate;
                }
                this.lstShapeName.Add(shape.Name);
            }
            catch (Exception e)
            {
                throw e;
            }
            return 1;
        }

        /// <summary>
        /// Builds a 120-degree curved arc on a circle of radius size centred at (pt.X - size*cos60,
        /// pt.Y + size*sin60). The arc starts at pt and ends directly below it, 2*size*sin60 lower;
        /// for size 72 that is about 124.7 points.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Shape GetBracketShape(Microsoft.Office.Interop.Excel.Worksheet excelObject, PointF pt, float size) {
            float x = (float)(Math.Cos(Math.PI * 60 / 180) * size);
            float y = (float)(Math.Sin(Math.PI * 60 / 180) * size);

            FreeformBuilder freeform = excelObject.Shapes.BuildFreeform(MsoEditingType.msoEditingAuto, pt.X, pt.Y);

            // Adds twelve curve nodes at angles 50 down to -60 in steps of 10; the start point pt
            // is the 60-degree point.
            for (int i = 50; i >= -60; i+=-10) {
                freeform.AddNodes(MsoSegmentType.msoSegmentCurve, MsoEditingType.msoEditingAuto,pt.X + (float)(Math.Cos(i / 180F * Math.PI) * size) - x, pt.Y - (float)(Math.Sin(i / 180F * Math.PI) * size) +y);
            }
            Shape shape = freeform.ConvertToShape();
            return shape;
        }

        /// <summary>
        /// Same as MakeAutoShape, except that bracket halves are drawn as freeform arcs from
        /// GetBracketShape.
        /// </summary>
        public int MakeAutoShapeOwner(MsoAutoShapeType ShapeType, CustomShape tShapeDef, INKAWAREINFO tInfo, PointF[] pts)
        {
            try
            {
                object Empty = System.Type.Missing;
                List<PointF[]> ptss = ConvertPoint(tInfo.position, pts);
                Microsoft.Office.Interop.Excel.Worksheet activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)ExcelObject.ActiveSheet;
                // ActiveSheetGeneral‚É’uŠ·

                Shape shape;
                if (tShapeDef != null && tShapeDef.m_iShapeType == CustomShapeType.Bracket)
                {
                    Shape s1 = GetBracketShape(activeSheet, pts[0], 72);
                    // The height factor divides by 124.7, the arc's unscaled height, so the scaled
                    // bracket spans dy.
                    s1.ScaleHeight((pts[1].Y - pts[0].Y) / 0.866f / 72 / 2, MsoTriState.msoFalse, MsoScaleFrom.msoScaleFromTopLeft);
                    s1.ScaleWidth((pts[1].X - pts[0].X) * 0.15f * 2 / 72, MsoTriState.msoFalse, MsoScaleFrom.msoScaleFromTopLeft);
                    s1.Flip(MsoFlipCmd.msoFlipHorizontal);
                    s1.Top = pts[0].Y;
                    s1.Left = pts[0].X + (pts[1].X - pts[0].X) * 0.05f;

                    Shape s2 = GetBracketShape(activeSheet, pts[0], 72);
                    s2.ScaleHeight((pts[1].Y - pts[0].Y) / 0.866f / 72 / 2, MsoTriState.msoFalse, MsoScaleFrom.msoScaleFromTopLeft);
                    s2.ScaleWidth((pts[1].X - pts[0].X) * 0.15f * 2 / 72, MsoTriState.msoFalse, MsoScaleFrom.msoScaleFromTopLeft);
                    s2.Top = pts[0].Y;
                    // The unflipped right half is placed with its left edge 20% of the width
                    // inside pts[1].X.
                    s2.Left = pts[1].X - (pts[1].X - pts[0].X) * 0.2f;
                    // The two halves are grouped, so the styling below applies to both and one
                    // name is recorded.
                    shape = activeSheet.Shapes.get_Range(new object[] { s1.Name, s2.Name }).Group();
                }
                else if (m_DisplayRightToLeft)
                {
                    shape = activeSheet.Shapes.AddShape(ShapeType, pts[1].X, pts[0].Y, Math.Abs(pts[0].X - pts[1].X), Math.Abs(pts[0].Y - pts[1].Y));
                }
                else
                {
                    shape = activeSheet.Shapes.AddShape(ShapeType, pts[0].X, pts[0].Y, Math.Abs(pts[1].X - pts[0].X), Math.Abs(pts[1].Y - pts[0].Y));
                }

                shape.Visible = MsoTriState.msoFalse; // 2006/12/09 VISIBLE LATE

                shape.Line.Weight = ((float)tInfo.iWeight) * 72 / 96 * (100.0f / m_Zoom);
                shape.Line.Transparency = ((float)tInfo.iTransparent) / 255;
                shape.Line.DashStyle = tInfo.iLineStyle;

                // set name to avoid overwritten by another shape name
                if (version >= 14) {
                    shape.Name = Guid.NewGuid().ToString();
                }

                Color clrColor = Color.FromArgb(tInfo.iColor);
                shape.Line.ForeColor.RGB = clrColor.R + clrColor.G * 256 + clrColor.B * 65536;

                if (tInfo.bFill)
                {
                    clrColor = Color.FromArgb(tInfo.iFillColor);
                    shape.Fill.ForeColor.RGB = clrColor.R + clrColor.G * 256 + clrColor.B * 65536;
                    shape.Fill.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                    shape.Fill.Transparency = ((float)tInfo.iTransparent) / 255;
                }
                else
                {
                    shape.Fill.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
                }

                if (tInfo.iRotate != 0)
                {
                    shape.Rotation = (float)tInfo.iRotate;
                }
                // Recorded for MakeShapeGroup, which shows the shape once drawing ends.
                this.lstShapeName.Add(shape.Name);
            }
            catch (Exception e)
            {
                throw e;
            }
            return 1;
        }
    }
}
