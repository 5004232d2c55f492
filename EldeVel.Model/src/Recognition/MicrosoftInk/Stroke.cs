/*
 * Late-bound wrapper over Microsoft.Ink.Stroke, whose type is resolved once from the assembly
 * LateBindInkAnalizer holds. Members call by name through reflection and cast the returned object
 * to the expected array type, so a result of another type throws InvalidCastException.
 */
using System;

namespace EldeVel.Model.Recognition.MicrosoftInk
{
    class Stroke : utility.LateBindType
    {
        private static Type _Type;
        static Stroke()
        {
            _Type=LateBindInkAnalizer.InkAssembly.GetType("Microsoft.Ink.Stroke");
        }
        public override Type AssemblyType
        {
            get { return _Type; }
        }
        internal Stroke(object stroke) : base(stroke) { }
        public System.Drawing.Point[] GetPoints()
        {
            return (System.Drawing.Point[])InvokeMethod("GetPoints");
        }
        public Int32[] PolylineCusps
        {
            get
            {
                return (Int32[])GetProperty("PolylineCusps");
            }
        }
        public Single[] SelfIntersections
        {
            get
            {
                return (Single[])GetProperty("SelfIntersections");
            }
        }
        public Single[] FindIntersections(Strokes strokes)
        {
            // Passes the underlying Strokes object rather than the wrapper, since the call goes
            // straight to the ink library by reflection.
            return (Single[])InvokeMethod("FindIntersections", strokes.AssemblyObject);
        }
    }
}
