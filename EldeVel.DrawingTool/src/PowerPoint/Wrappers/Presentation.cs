/*
 * Wraps a late-bound PowerPoint presentation COM object. Each property reads the same-named COM
 * property through reflection, using the type and instance held by ComClassWrapper. Object-valued
 * results come back in the matching wrapper class, or as null when COM returns null. Nothing is
 * cached: every get makes a new COM call and builds a new wrapper, so two reads never return the
 * same wrapper instance.
 */
using System;
using System.Reflection;

namespace EldeVel.DrawingTool.PowerPoint.Wrappers
{
    internal sealed class Presentation : ComClassWrapper
    {
        public Presentation(object pCOMObj) : base(pCOMObj)
        {
        }
        #region Properties
        public SlideShowSettings SlideShowSettings
        {
            get
            {
                // The name string must match the COM property exactly, because late binding
                // resolves it only when the getter runs. A misspelling surfaces at call time, not
                // at build time.
                object objItem = m_COMObjType.InvokeMember("SlideShowSettings",
                                                           BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance,
                                                           null,
                                                           m_COMObj,
                                                           null);
                return (objItem == null) ? null : new SlideShowSettings(objItem);
            }
        }

        public string FullName
        {
            get
            {
                object objItem = m_COMObjType.InvokeMember("FullName",
                                                           BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance,
                                                           null,
                                                           m_COMObj,
                                                           null);

                // Convert.ToString turns a null COM result into an empty string rather than null,
                // unlike the object-valued properties.
                return Convert.ToString(objItem);
            }
        }

        public SlideShowWindow SlideShowWindow
        {
            get
            {
                object objItem = m_COMObjType.InvokeMember("SlideShowWindow",
                                                           BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance,
                                                           null,
                                                           m_COMObj,
                                                           null);

                // The result is null when COM yields null, so callers check it before use.
                return (objItem == null) ? null : new SlideShowWindow(objItem);
            }
        }

        public DocumentWindows Windows
        {
            get
            {
                object objItem = m_COMObjType.InvokeMember("Windows",
                                                           BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance,
                                                           null,
                                                           m_COMObj,
                                                           null);

                return (objItem == null) ? null : new DocumentWindows(objItem);
            }
        }

        public Slides Slides
        {
            get
            {
                object objItem = m_COMObjType.InvokeMember("Slides",
                                                           BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance,
                                                           null,
                                                           m_COMObj,
                                                           null);

                return (objItem == null) ? null : new Slides(objItem);
            }
        }
        #endregion
    }
}
