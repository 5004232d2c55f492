/*
 * Wraps a COM presentations collection through late binding, calling members by name on the stored
 * COM object and its type. Open asks the collection to open a file path, and the indexer reads the
 * default member. Both wrap any non-null result in a new Presentation and return null otherwise.
 */
using System;
using System.Reflection;

namespace EldeVel.DrawingTool.PowerPoint.Wrappers
{
    internal sealed class Presentations : Collection
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pCOMObj">Root COM object to wrap.</param>
        public Presentations(object pCOMObj) : base(pCOMObj)
        {
        }

        /// <summary>
        /// Open presentation.
        /// </summary>
        /// <param name="pFileName">
        /// Path to file to open.
        /// </param>
        /// <returns>Opened presentation.</returns>
        public Presentation Open(string pFileName)
        {
            object zins = m_COMObjType.InvokeMember(
                "Open",
                BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                null, m_COMObj, new object[] { pFileName });

            if (zins != null)
            {
                return new Presentation(zins);
            }

            return null;
        }

        public Presentation this[int Index]
        {
            get
            {
                // The name [DispID=0] calls the COM default member by dispatch ID rather than by
                // name, passing Index on unchanged.
                object zins = m_COMObjType.InvokeMember(
                    "[DispID=0]",
                    BindingFlags.InvokeMethod,
                    null,
                    m_COMObj,
                    new object[] { Index }
                );

                if (zins != null)
                {
                    return new Presentation(zins);
                }

                return null;
            }
        }
    }
}
