/*
 * Turns a freehand pen shape into a recognised figure using ink analysis libraries that are loaded
 * at run time. The constructor loads both assemblies into static fields shared by all instances,
 * and Enabled is true only when both loaded. RecognizePen converts the pen's points into one ink
 * stroke with GetPenStrokes, runs the analyzer, and maps the first drawing node's shape name to a
 * RecognizedObject subtype. Unnamed shapes or shapes named "Other" go to a second analyzer.
 * CreateSelectionRecognizer separately picks a working Recognizer, trying LateBindInkRecognizer
 * first.
 */
using System;
using System.Collections;
using System.Diagnostics.Contracts;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Recognition.MicrosoftInk;
using EldeVel.Utility;
using System.Reflection;
using System.Runtime.CompilerServices;

#region using System.Drawing
using System.Drawing;
using System.Drawing.Drawing2D;
#endregion

namespace EldeVel.Model.Recognition
{
    public class LateBindInkAnalizer
    {
        /// <summary>
        /// Factor applied to pen coordinates before they become integer ink points, so fractional
        /// positions keep detail after truncation.
        /// </summary>
        public const float scale = 200;

        protected bool _bEnabled = false;
        public bool Enabled
        {
            get { return _bEnabled; }
        }

        #region Microsoft.Ink api used
        /// <summary>
        /// Static, and overwritten each time an instance is constructed, so the availability flags
        /// reflect the most recent load attempt.
        /// </summary>
        private static Assembly _inkAnalysisAssembly;
        private static Assembly _inkAssembly;
        #endregion

        #region IRecognizer Implementation

        public static bool InkAnalysisAssemblyAvailable
        {
            get
            {
                return _inkAnalysisAssembly != null;
            }
        }

        public static bool InkAssemblyAvailable
        {
            get
            {
                return _inkAssembly != null;
            }
        }

        public static Assembly InkAnalysisAssembly
        {
            get { return _inkAnalysisAssembly; }
        }

        public static Assembly InkAssembly
        {
            get { return _inkAssembly; }
        }

        /// <summary>
        /// Throws NullReferenceException for a null pen. It returns null when disabled, when no
        /// stroke could be built, when stroke creation fails, or when the analyzer finds no
        /// drawing.
        /// </summary>
        public RecognizedObject RecognizePen(Model.Drawn.Pen penShape)
        {
            if(penShape == null)
            {
				throw new NullReferenceException();
            }

            if (!this.Enabled)
            {
                return null;
            }

            // All pen points go into a single stroke, so the analyzer always sees one stroke per
            // pen.
            ArrayList strokes = GetPenStrokes(penShape);

            // The ink and the analyzer are disposed in finally blocks, so the early null returns
            // inside the try release them too.
            Ink ink = new Ink();
            try
            {
                Strokes inkStrokes = ink.CreateStrokes();
                try
                {
                    Stroke inkStroke;
                    foreach (ArrayList strokeData in strokes)
                    {
                        inkStroke = ink.CreateStroke((Point[])strokeData.ToArray(typeof(Point)));
                        inkStrokes.Add(inkStroke);
                    }
                    if (inkStrokes.Count == 0)
                    {
                        return null;
                    }

                }
                catch
                {
                    return null;
                }

                InkAnalyzer analyzer = new InkAnalyzer(ink,new EldeVel.Model.utility.SimpleSyncObject());
                try
                {
                    analyzer.AddStrokes(inkStrokes);
                    // The strokes are marked as drawing so the analyzer classifies them as shapes.
                    // Only the first InkDrawing node found is used.
                    analyzer.SetStrokesType(inkStrokes, StrokeType.Drawing);
                    analyzer.Analyze();
                    ContextNodeCollection drawings = analyzer.FindNodesOfType(ContextNodeType.InkDrawing);
                    int drawingsCount = drawings.Count;
                    if (drawingsCount > 0)
                    {
                        ContextNode contextNode = drawings[0];
                        if (contextNode.Type == ContextNodeType.InkDrawing)
                        {
                            InkDrawingNode node = (InkDrawingNode)drawings[0];
                            string name = node.GetShapeName();

                            // The angle passed to every recognised type is always zero here.
                            float angle = 0.0f;
                            Point centroid = node.Centroid;
                            Point[] hotPoints = node.HotPoints;
                            Point[] boundingBox = node.GetRotatedBoundingBox();

                            // The order of the tests matters: "RightTriangle" must be tested
                            // before the EndsWith("Triangle") check, or right triangles would
                            // become plain RecognizedTriangle objects.
                            if (name == "Ellipse")
                            {
                                return new RecognizedEllipse(name, centroid, angle, hotPoints, boundingBox);
                            }
                            else if (name == "Rectangle" || name == "Square")
                            {
                                return new RecognizedQuadrilateral(name, centroid, angle, hotPoints, boundingBox);
                            }
                            else if (name == "Trapezoid")
                            {
                                return new RecognizedTrapezoid(name, centroid, angle, hotPoints, boundingBox);
                            }
                            else if (name == "Parallelogram")
                            {
                                return new RecognizedParallelogram(name, centroid, angle, hotPoints, boundingBox);
                            }
                            else if (name == "Hexagon")
                            {
                                return new RecognizedHexagon(name, centroid, angle, hotPoints, boundingBox);
                            }
                            else if (name == "RightTriangle")
                            {
                                return new RecognizedRightTriangle(name, centroid, angle, hotPoints, boundingBox);
                            }
                            else if (name.EndsWith("Triangle"))
                            {
                                return new RecognizedTriangle(name, centroid, angle, hotPoints, boundingBox);
                            }
                            else if (name == "Other" || name.Length == 0)
                            {
                                // For unnamed or "Other" shapes, the second analyzer's result is
                                // used when it gives one. Otherwise, like any unmatched name, the
                                // shape falls through to a generic RecognizedObject.
                                RecognizedObject res = MyAnalyzer.Analyzer(inkStrokes);
                                if (res != null)
                                {
                                    return res;

                                }
                            }
                            return new RecognizedObject(name, centroid, angle, hotPoints, boundingBox);
                        }
                    }
                }
                finally
                {
                    analyzer.Dispose();
                }
            }
            finally
            {
                ink.Dispose();
            }
            return null;
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Assembly LoadInkAssemblyInternal()
        {
            try
            {
                // Any exception during loading yields null, which leaves the analizer disabled
                // instead of failing construction.
                Assembly assembly = Assembly.Load("Microsoft.Ink, Version=1.7.2600.2180, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
                // The Windows vista version doesn't always report the correct version. Thus the only reliable way to determine its the correct version (when we really need a class that is only in this version)
                if (assembly == null)
                {
                    assembly = Assembly.Load("Microsoft.Ink, PublicKeyToken=31bf3856ad364e35");
                    // The fallback load names only the assembly and its public key token, and then
                    // rejects any version older than the one asked for above.
                    if (assembly != null && assembly.GetName().Version < new Version("1.7.2600.2180"))
                    {
                        assembly = null;
                    }
                }
                return assembly;
                
            }
            catch(Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Assembly LoadInkAnalysisAssemblyInternal()
        {
            try
            {
                Assembly assembly = Assembly.Load("Microsoft.Ink.Analysis, Version=1.7.6223.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
                // The Windows vista version doesn't always report the correct version. Thus the only reliable way to determine its the correct version (when we really need a class that is only in this version)
                if (assembly == null)
                {
                    assembly = Assembly.Load("Microsoft.Ink, PublicKeyToken=31bf3856ad364e35");
                    // Same fallback pattern as for the ink assembly, with the analysis version as
                    // the minimum.
                    if (assembly != null && assembly.GetName().Version < new Version("1.7.6223.0"))
                    {
                        assembly = null;
                    }
                }
                return assembly;
                
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true only with an enabled recognizer in the out parameter. If
        /// LateBindInkRecognizer is not enabled, a VademRecognizer is tried. If neither is enabled,
        /// or construction throws, the exception is reported, the out value is null and the result
        /// is false.
        /// </summary>
        public static bool CreateSelectionRecognizer(out Recognizer selectionRecognizer)
        {
            try
            {
                selectionRecognizer = new LateBindInkRecognizer();
                if (selectionRecognizer == null || !selectionRecognizer.Enabled)
                {
                    selectionRecognizer = new VademRecognizer();
                }
                if (selectionRecognizer != null && selectionRecognizer.Enabled)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", ex);
            }
            selectionRecognizer = null;
            return false;
        }

        /// <summary>
        /// Both loads run on every construction and replace the shared static assemblies.
        /// </summary>
        public LateBindInkAnalizer()
        {
            _inkAssembly = LoadInkAssemblyInternal();
            _inkAnalysisAssembly = LoadInkAnalysisAssemblyInternal();
            if (LateBindInkAnalizer.InkAnalysisAssemblyAvailable && LateBindInkAnalizer.InkAssemblyAvailable)
            {
                _bEnabled = true;
            }
        }

        /// <summary>
        /// Returns null for a null pen and an empty list for a pen with no points. Otherwise it
        /// returns a list holding one list of integer Points.
        /// </summary>
        protected static ArrayList GetPenStrokes(EldeVel.Model.Drawn.Pen p)
        {
            if (p == null)
            {
                return null;
            }

            ArrayList onestroke = new ArrayList();

            ArrayList strokes = new ArrayList();

            PointF[] ps = new PointF[p.Points.Count];
            if (p.Points.Count < 1)
            {
                return strokes;
            }
            {
                PointF pt;
                int i = 0;
                for (int j = 0; j < p.Points.Count; j++)
                {
                    pt = p.Points[j];
                    ps[i].X = pt.X;
                    ps[i++].Y = pt.Y;
                }

                AbstractRectangle bound = p.GetBounds();

                // Transforms are appended in order: rotate by the pen's Angle about the origin,
                // then move the bounds' Point1 to the origin, then scale by 200. With angle 0 and
                // Point1 (1,2), the point (1.5,2.25) becomes (0.5,0.25) and then (100,50).
                Matrix m = new Matrix();
                m.Reset();
                m.Rotate(p.Angle, MatrixOrder.Append);
                m.Translate(-bound.Point1.X, -bound.Point1.Y, MatrixOrder.Append); //Translate figure to upper-left corner
                m.Scale(scale, scale, MatrixOrder.Append);
                m.TransformPoints(ps);
                m.Dispose();

                for (int j = 0; j < ps.Length; j++)
                {
                    // The cast truncates toward zero, so the sub-pixel detail kept is limited to
                    // 1/200 of a unit.
                    Point newPoint = new Point((int)ps[j].X, (int)ps[j].Y);
                    onestroke.Add(newPoint);
                }
                strokes.Add(onestroke);
            }

            return strokes;
        }
    }
}
