/*
 * The rest of the late-bound PowerPoint wrappers that the other wrappers hand out: the collection
 * base, the slides of a presentation, one slide, a slide show window and the document windows.
 */
using System;

namespace EldeVel.DrawingTool.PowerPoint.Wrappers
{
    /// <summary>
    /// Base of the wrapped COM collections.
    /// </summary>
    internal abstract class Collection : ComClassWrapper
    {
        protected Collection(Object pCOMObj) : base(pCOMObj) { }

        public int Count
        {
            get { return (int)m_COMObjType.InvokeMember("Count", PUBLIC_GETTER, null, m_COMObj, null); }
        }
    }

    /// <summary>
    /// Wrapper for the POWERPNT.Slides class.
    /// </summary>
    internal sealed class Slides : Collection
    {
        public Slides(Object pCOMObj) : base(pCOMObj) { }
    }

    /// <summary>
    /// Wrapper for the POWERPNT.DocumentWindows class.
    /// </summary>
    internal sealed class DocumentWindows : Collection
    {
        public DocumentWindows(Object pCOMObj) : base(pCOMObj) { }
    }

    /// <summary>
    /// Wrapper for the POWERPNT.Slide class.
    /// </summary>
    internal sealed class Slide : ComClassWrapper
    {
        public Slide(Object pCOMObj) : base(pCOMObj) { }

        /// <summary>
        /// One-based position of the slide in its presentation.
        /// </summary>
        public int SlideIndex
        {
            get { return (int)m_COMObjType.InvokeMember("SlideIndex", PUBLIC_GETTER, null, m_COMObj, null); }
        }
    }

    /// <summary>
    /// Wrapper for the POWERPNT.SlideShowWindow class.
    /// </summary>
    internal sealed class SlideShowWindow : ComClassWrapper
    {
        public SlideShowWindow(Object pCOMObj) : base(pCOMObj) { }

        public SlideShowView View
        {
            get
            {
                Object comObj = m_COMObjType.InvokeMember("View", PUBLIC_GETTER, null, m_COMObj, null);
                return comObj == null ? null : new SlideShowView(comObj);
            }
        }
    }
}
