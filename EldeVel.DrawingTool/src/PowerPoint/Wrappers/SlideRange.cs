/*
 * Wraps a PowerPoint slide range COM object through late binding. Members are called by name
 * through reflection on the object's runtime type, held in m_COMObjType. Returned slides are
 * wrapped in Slide.
 */
#region using

using System.Reflection;

#endregion

namespace EldeVel.DrawingTool.PowerPoint.Wrappers
{
    /// <summary>
    /// The slide range.
    /// </summary>
    internal sealed class SlideRange : ComClassWrapper
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SlideRange(object pCOMObj)
            : base(pCOMObj)
        {
        }

        /// <summary>
        ///  The slide type.
        /// </summary>
        public Slide this[int pIndex]
        {
            get
            {
                // Calls the COM Item method with the index as its only argument. A null result
                // yields null rather than an empty Slide.
                object obj = m_COMObjType.InvokeMember("Item",
                                                       BindingFlags.Instance | 
                                                       BindingFlags.Public |
                                                       BindingFlags.InvokeMethod, 
                                                       null, 
                                                       m_COMObj,
                                                       new object[] { pIndex });
                return obj != null ? new Slide(obj) : null;
            }
        }

        public int Count
        {
            get
            {
                object obj =  m_COMObjType.InvokeMember("Count",
                                                       BindingFlags.Instance |
                                                       BindingFlags.Public |
                                                       BindingFlags.GetProperty,
                                                       null,
                                                       m_COMObj, 
                                                       null);
                // Unboxing needs Count to come back as a boxed Int32: any other type throws
                // InvalidCastException, and null throws NullReferenceException.
                return (int)obj;
            }
        }  
    }
}
