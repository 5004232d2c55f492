/*
 * Keeps a process-wide map from layout window type to window handle, one entry per type, behind a
 * single lazily created instance. Windows register themselves, and the hidden window does so on
 * handle creation. Looking up an unregistered type returns a default HandleRef, whose null wrapper
 * the typed getters cast to null. Every type other than Main, Hidden and ToolPaletteForm counts as
 * temporary: ClearTemporary drops those entries, and GetChildren returns them together with the
 * tool palette.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EldeVel.Utility.LayoutManager;
using Win32Interop;
using System.Runtime.InteropServices;
using InkNote.Utility;

namespace EldeVel.DrawingTool
{
    /// <summary>
    /// This class registers all windows created to the tray
    /// </summary>
    internal sealed class WindowsRegister : IWindowsRegister
    {
        private readonly Dictionary<LayoutWindowType, HandleRef> m_Windows;
        private static WindowsRegister m_Instance;

        private WindowsRegister()
        {
            m_Windows = new Dictionary<LayoutWindowType, HandleRef>();
        }

        /// <summary>
        /// The instance is created on first access.
        /// </summary>
        internal static WindowsRegister Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new WindowsRegister();
                }

                return m_Instance;
            }
        }

        #region Public methods

        /// <see cref="IWindowsRegister" />
        public void ClearTemporary()
        {
            foreach (var type in GetTemporaryWindowTypes())
            {
                m_Windows.Remove(type);
            }
        }

        /// <see cref="IWindowsRegister" />
        public List<HandleRef> GetChildren()
        {
            var temporaryWindows = new List<HandleRef>();

            foreach (var item in m_Windows)
            {
                if (IsChildWindowType(item.Key))
                {
                    temporaryWindows.Add(item.Value);
                }
            }

            return temporaryWindows;
        }

        /// <see cref="IWindowsRegister" />
        public Form GetHiddenAppWindow()
        {
            LayoutWindowType type = LayoutWindowType.Hidden;
            var window = GetWindow(type);
            // An unregistered Hidden type yields null, while a Hidden entry that wraps some other
            // object type makes the cast throw InvalidCastException.
            HiddenApplicationWindow hiddenAppWindow = (HiddenApplicationWindow)window.Wrapper;

            System.Diagnostics.Debug.Assert(null != hiddenAppWindow);
            return hiddenAppWindow;
        }

        public LayeredForm GetLayeredForm()
        {
            LayoutWindowType type = LayoutWindowType.Main;
            var window = GetWindow(type);
            LayeredForm layerForm = (LayeredForm)window.Wrapper;

            System.Diagnostics.Debug.Assert(null != layerForm);
            return layerForm;
        }

        public HandleRef GetToolPaletteWindowHandle()
        {
            return GetWindow(LayoutWindowType.ToolPaletteForm);
        }

        /// <see cref="IWindowsRegister" />
        public HandleRef GetWindow(LayoutWindowType pType)
        {
            HandleRef hWnd;
            // A missing type yields default(HandleRef), whose Handle is IntPtr.Zero and whose
            // Wrapper is null.
            if (!m_Windows.TryGetValue(pType, out hWnd))
            {
                hWnd = new HandleRef();
            }

            return hWnd;
        }

        /// <see cref="IWindowsRegister" />
        public void RegisterWindow(LayoutWindowType pType, HandleRef pHWnd)
        {
            // Removing before adding replaces an existing entry instead of throwing on a duplicate
            // key.
            m_Windows.Remove(pType);
            m_Windows.Add(pType, pHWnd);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Gets all the layout types that are temporary.
        /// </summary>
        private List<LayoutWindowType> GetTemporaryWindowTypes()
        {
            List<LayoutWindowType> tempTypes = new List<LayoutWindowType>();

            // Iterates every LayoutWindowType value, not just the registered ones, so
            // ClearTemporary also removes keys that are absent, which has no effect.
            foreach (LayoutWindowType type in Enum.GetValues(typeof(LayoutWindowType)))
            {
                if (IsTemporaryWindowType(type))
                {
                    tempTypes.Add(type);
                }
            }

            return tempTypes;
        }

        private bool IsChildWindowType(LayoutWindowType pType)
        {
            // The tool palette is not temporary, but it is still reported as a child.
            return IsTemporaryWindowType(pType) || (pType == LayoutWindowType.ToolPaletteForm);
        }

        private bool IsTemporaryWindowType(LayoutWindowType pType)
        {
            bool isTemporary = true;

            // Only these three values are permanent, and every other enum value is treated as
            // temporary.
            if ((pType == LayoutWindowType.Main) ||
                (pType == LayoutWindowType.Hidden) ||
                (pType == LayoutWindowType.ToolPaletteForm))
            {
                isTemporary = false;
            }

            return isTemporary;
        }

        #endregion Private methods
    }
}
