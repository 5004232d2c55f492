/*
 * Wraps late-bound COM objects behind typed properties that call members by name through
 * reflection. ComClassWrapper holds the object and its runtime type, and releases the COM
 * reference on Dispose or on finalization. Selection builds on it to read a selection's slide
 * range and type.
 */
using System;

namespace EldeVel.DrawingTool.PowerPoint.Wrappers
{
    internal abstract class ComClassWrapper : IDisposable
    {
        #region Constants

        protected const System.Reflection.BindingFlags PUBLIC_METHOD = System.Reflection.BindingFlags.Instance |
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod;

        protected const System.Reflection.BindingFlags PUBLIC_GETTER = System.Reflection.BindingFlags.Instance |
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty;

        #endregion Constants

        #region Protected memebers

        /// <summary>
        /// Both fields are set only by the constructor that takes an object. That constructor calls
        /// GetType, so passing null throws there.
        /// </summary>
        protected object m_COMObj = null;
        protected Type m_COMObjType = null;

        #endregion Protected memebers

        #region Constructor(s)

        protected ComClassWrapper()
        {
            m_IsDisposed = false;
        }

        protected ComClassWrapper(Object pCOMObj)
            : this()
        {
            m_COMObj = pCOMObj;
            m_COMObjType = m_COMObj.GetType();
        }

        /// <summary>
        /// The finalizer path still releases the COM reference, because the release does not depend
        /// on pDisposing.
        /// </summary>
        ~ComClassWrapper()
        {
            if (false == m_IsDisposed)
            {
                this.Dispose(false);
            }
        }

        #endregion Constructor(s)

        #region Public methods

        public void Dispose()
        {
            if (!m_IsDisposed)
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
                m_IsDisposed = true;
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// The object field is set to null whether or not the wrapper had already been disposed.
        /// </summary>
        protected virtual void Dispose(bool pDisposing)
        {
            if (!m_IsDisposed)
            {
                // Releases the runtime-callable wrapper's reference (a stand-in's plain object has
                // none). The field is then nulled, so later member reads have no object to call.
                if (m_COMObj != null && System.Runtime.InteropServices.Marshal.IsComObject(m_COMObj))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_COMObj);
                }
            }

            m_COMObj = null;
        }

        #endregion Private methods

        #region Private Fields

        // To detect redundant calls to dispose.
        private bool m_IsDisposed;

        #endregion
    }

    internal sealed class Selection : ComClassWrapper
    {
        #region Constructors

        public Selection(Object pCOMObj)
            : base(pCOMObj)
        { }

        #endregion Constructors

        #region Public methods

        #region Properties

        public SlideRange SlideRange
        {
            get
            {
                // Invokes the SlideRange getter by name on each read and wraps a non-null result
                // in a new SlideRange, so every call yields a separate wrapper.
                Object comObj = m_COMObjType.InvokeMember("SlideRange", PUBLIC_GETTER, null, m_COMObj, null);
                return (comObj != null) ? new SlideRange(comObj) : (SlideRange)null;
            }
        }

        public PpSelectionType Type
        {
            get
            {
                Object type = m_COMObjType.InvokeMember("Type", PUBLIC_GETTER, null, m_COMObj, null);
                // Values not defined in PpSelectionType map to ppSelectionNone. Enum.IsDefined
                // throws if the boxed value's type is not the enum's underlying type.
                return System.Enum.IsDefined(typeof(PpSelectionType), type) ? (PpSelectionType)type : PpSelectionType.ppSelectionNone;
            }
        }

        #endregion Properties

        #endregion Public methods
    }
}
