/*
 * Wraps two enum-like types from an ink analysis assembly loaded at runtime, so callers need no
 * compile-time reference to it. Each class resolves its runtime Type once in a static constructor
 * and exposes it through AssemblyType. StrokeType wraps a matching enum value, while
 * ContextNodeType reads a Guid field by reflection.
 */
using System;
using EldeVel.Model.utility;

namespace EldeVel.Model.Recognition.MicrosoftInk
{
    class StrokeType : LateBindType
    {
        private static Type _Type;
        static StrokeType()
        {
            _Type = LateBindInkAnalizer.InkAnalysisAssembly.GetType("Microsoft.Ink.StrokeType");
        }
        public override Type AssemblyType
        {
            get { return _Type; }
        }

        protected StrokeType(object strokeType)
            : base(strokeType)
        {
        }

        protected static StrokeType FindStrokeType(string name)
        {
            Array values = Enum.GetValues(_Type);
            foreach (object val in values)
            {
                // Matching compares each value's ToString text exactly, so it is case-sensitive
                // and an unknown name returns null instead of throwing.
                if (val.ToString() == name)
                {
                    return new StrokeType(val);
                }
            }
            return null;
        }

        public static StrokeType Drawing
        {
            // Each read searches the enum again and builds a new wrapper.
            get { return FindStrokeType("Drawing"); }
        }
    }

    class ContextNodeType : LateBindType
    {
        private static Type _Type;
        static ContextNodeType()
        {
            _Type = LateBindInkAnalizer.InkAnalysisAssembly.GetType("Microsoft.Ink.ContextNodeType");
        }
        public override Type AssemblyType
        {
            get { return _Type; }
        }

        public static Guid InkDrawing
        {
            get
            {
                // The null target works because a static field is being read.
                Guid guid = (Guid)_Type.InvokeMember("InkDrawing",
                System.Reflection.BindingFlags.GetField,
                null, null, null);
                return guid;
            }
        }
    }
}
