/*
 * Wraps the ink library's InkAnalyzer through reflection, resolving its type once from the ink
 * analysis assembly. The constructor builds the real analyzer from an Ink wrapper and a
 * synchronizing object. Each method then forwards to the same-named method on that instance,
 * passing the wrapped objects of its arguments and wrapping results again. Strokes are added or
 * typed, Analyze is run, and FindNodesOfType reads the resulting context nodes.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using EldeVel.Model.utility;
using System.Reflection;
using System.ComponentModel;

namespace EldeVel.Model.Recognition.MicrosoftInk
{
	class InkAnalyzer:LateBindType, IDisposable
	{



        /// <summary>
        /// Resolved once per class in the static constructor and shared by all instances.
        /// </summary>
        private static System.Type _Type;
        static InkAnalyzer()
        {
            _Type = LateBindInkAnalizer.InkAnalysisAssembly.GetType("Microsoft.Ink.InkAnalyzer");
        }

        public override System.Type AssemblyType
        {
            get { return _Type; }
        }
        /////////////////////////////////////////////////Constructor
        internal InkAnalyzer(Ink ink, ISynchronizeInvoke synchronizeObject)
        {
            // The constructor is matched on the exact parameter types, the wrapped Ink type and
            // ISynchronizeInvoke, and the created analyzer is stored as the object all later calls
            // act on.
            System.Reflection.ConstructorInfo constructor = GetConstructor(new System.Type[] { 
                ink.AssemblyType, 
                typeof(ISynchronizeInvoke) });
            _Object = constructor.Invoke(new object[] { ink.AssemblyObject, synchronizeObject});
              
        }

        /// <summary>
        /// Releases the wrapped analyzer by calling its own Dispose.
        /// </summary>
        public void Dispose()
        {
            InvokeMethod("Dispose", new object[] { });
        }

        public ContextNode AddStrokes(Strokes strokes)
        {
            // The returned library node is wrapped through ContextNode.InstanceOf, not a plain
            // constructor.
            return ContextNode.InstanceOf(InvokeMethod("AddStrokes", new object[] { strokes.AssemblyObject }));
        }

        public void SetStrokesType(Strokes strokes, StrokeType strokeType)
        {
            InvokeMethod("SetStrokesType", new object[] { strokes.AssemblyObject, strokeType.AssemblyObject });
        }

        public void Analyze()
        {
            InvokeMethod("Analyze", new object[] { });
        }

        public ContextNodeCollection FindNodesOfType(Guid type)
        {
            // The Guid is passed to the library unchanged, and the returned collection is wrapped.
            return new ContextNodeCollection(InvokeMethod("FindNodesOfType", new object[] { type }));
        }

    }
}
