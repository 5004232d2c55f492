using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.Model.Recognition
{
    /// <summary>
    /// Handwriting recognizer: turns the pen strokes of an object into candidate words, for the
    /// languages it lists in RecognitionCultures.
    /// </summary>
    public abstract class Recognizer
    {
        /// <summary>Factor applied to stroke coordinates before they become integer ink points.</summary>
        protected const float SCALE = 200;

        protected bool _bEnabled = false;
        protected ArrayList _alRecognitionCultures = new ArrayList();

        public bool Enabled
        {
            get { return _bEnabled; }
        }

        /// <summary>The RecognitionCulture objects the recognizer can read.</summary>
        public ArrayList RecognitionCultures
        {
            get { return _alRecognitionCultures; }
        }

        /// <summary>
        /// Up to nAlternativesRequest readings of the object's strokes in the language nLCID, best
        /// first, or null.
        /// </summary>
        public abstract string[] RecognizeOWP(ObjectWithProperties owp, int nLCID, int nAlternativesRequest);

        /// <summary>
        /// One list of integer Points per pen stroke of the object, in page coordinates scaled by
        /// SCALE; groups are opened.
        /// </summary>
        protected static ArrayList GetStrokesFromOWP(ObjectWithProperties owp)
        {
            var strokes = new ArrayList();
            var objects = new System.Collections.Generic.List<ObjectWithProperties>();
            Utility.GetUngroupedObjects(new[] { owp }, objects, true);
            foreach (ObjectWithProperties obj in objects)
            {
                var marker = obj as BaseMarker;
                if (marker == null || marker.Points.Count == 0)
                    continue;
                PointF[] points = marker.Points.ToArray();
                using (Matrix matrix = marker.GetGlobalTransformMatrix().Clone())
                {
                    matrix.Scale(SCALE, SCALE, MatrixOrder.Append);
                    matrix.TransformPoints(points);
                }
                var stroke = new ArrayList();
                foreach (PointF point in points)
                    stroke.Add(new Point((int)point.X, (int)point.Y));
                strokes.Add(stroke);
            }
            return strokes;
        }
    }
}
