/*
 * Wraps the ink library's Strokes collection through reflection, with its type resolved once from
 * the ink assembly. It forwards Add, Count and indexing to the wrapped object by name and unboxes
 * or rewraps the results.
 */
using System;

namespace EldeVel.Model.Recognition.MicrosoftInk
{
   

	/// <summary>
	/// Summary description for Strokes.
	/// </summary>
	class Strokes : EldeVel.Model.utility.LateBindType
	{

		


        /// <summary>
        /// Shared by all instances, and taken from the ink assembly rather than the analysis
        /// assembly.
        /// </summary>
        private static System.Type _Type;
        static Strokes()
        {
            _Type = LateBindInkAnalizer.InkAssembly.GetType("Microsoft.Ink.Strokes");
        }

        public override System.Type AssemblyType
        {
            get { return _Type; }
        }
        /////////////////////////////////////////////////Constructor
        internal Strokes(object strokes)
            : base(strokes)
        {
        }

        //////////////////////////////////////////////// Methods


        public int Add(Stroke stroke)
        {
            // Passes the wrapped stroke object to the library and unboxes the int it returns.
            return (int)InvokeMethod("Add", new object[] { stroke.AssemblyObject });
        }

        /////////////////////////////////////// Properties
        public int Count
        {
            get
            {
                return (int)GetProperty("Count", new object[] { });
            }
        }

        public Stroke this[int index]
        {
            get
            {
                // Reads the library's "Item" property, and each access creates a new Stroke
                // wrapper, even for the same index.
                return new Stroke(GetProperty("Item", new object[] { index }));
            }

        }


   

    }
}
