/*
 * Wraps an ink-analysis ContextNodeCollection through late binding. The type is looked up once, by
 * name, from the assembly that LateBindInkAnalizer loads. Count and the indexer read the "Count"
 * and "Item" properties by name, and each item is wrapped with ContextNode.InstanceOf.
 */
using EldeVel.Model.utility;
using System;

namespace EldeVel.Model.Recognition.MicrosoftInk
{
    internal class ContextNodeCollection : LateBindType
    {
        private static Type _Type;
        static ContextNodeCollection()
        {
            _Type = LateBindInkAnalizer.InkAnalysisAssembly.GetType("Microsoft.Ink.ContextNodeCollection");
        }

        #region LateBindType overrides
        public override Type AssemblyType
        {
            get { return _Type; }
        }
        #endregion

        #region constructor
        internal ContextNodeCollection(object contextNodeCollection) : base(contextNodeCollection) { }
        #endregion

        #region properties
        public int Count
        {
            get { return (int)GetProperty("Count", new object[0]); }
        }

        public ContextNode this[int index]
        {
            // The index is passed as the argument to the "Item" property.
            get { return ContextNode.InstanceOf(GetProperty("Item", new object[] { index })); }
        }
        #endregion
    }
}
