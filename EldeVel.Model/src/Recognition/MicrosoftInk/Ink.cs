/*
 * Late-bound wrapper over the Microsoft.Ink.Ink type, which the static constructor resolves once
 * from the assembly LateBindInkAnalizer holds. Every member forwards by name through InvokeMethod.
 * The stroke factories wrap non-null results in Strokes or Stroke and return null otherwise.
 */
using System;

namespace EldeVel.Model.Recognition.MicrosoftInk
{
    class Ink : utility.LateBindType, IDisposable
    {
        private static Type _Type;
        static Ink()
        {
            _Type = LateBindInkAnalizer.InkAssembly.GetType("Microsoft.Ink.Ink");
        }
        public override Type AssemblyType
        {
            get { return _Type; }
        }
        /// <summary>
        /// Creates a new underlying ink object; the other constructor wraps an existing one.
        /// </summary>
        internal Ink() 
        {
            _Object = ConstructObject();
        }
        internal Ink(object ink) : base(ink) { }
        public void Dispose()
        {
            InvokeMethod("Dispose");
        }
        public Strokes CreateStrokes()
        {
            Object o = InvokeMethod("CreateStrokes");
            if (o == null)
                return null;
            return new Strokes(o);
        }
        public Stroke CreateStroke(System.Drawing.Point[] Points)
        {
            object o = InvokeMethod("CreateStroke", Points);
            if (o == null)
                return null;
            return new Stroke(o);
        }
    }
}
