/*
 * Wraps a PowerPoint slide-show view COM object. It reads the current slide and drives the show
 * through late-bound calls. Every member goes through reflection InvokeMember on the type and
 * object held by ComClassWrapper, so member names are resolved only at run time.
 */
using System.Reflection;

namespace EldeVel.DrawingTool.PowerPoint.Wrappers
{
    internal sealed class SlideShowView : ComClassWrapper
    {
        public SlideShowView(object pCOMObj) : base(pCOMObj)
        {
        }
        #region Properties

        public Slide Slide
        {
            get
            {
                // Each read builds a new Slide wrapper, and a null COM result gives null.
                object objItem = m_COMObjType.InvokeMember("Slide",
                                                           BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance,
                                                           null,
                                                           m_COMObj,
                                                           null);
                
                return (objItem == null) ? null : new Slide(objItem);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Ends the running slide show in PowerPoint.
        /// </summary>
        public void Exit()
        {
            m_COMObjType.InvokeMember("Exit",
                                      BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                                      null,
                                      m_COMObj,
                                      null);
        }

        public void GotoSlide(int pIndex)
        {
            // The index is boxed into a one-element argument array and passed unchanged. The
            // caller must therefore supply PowerPoint's own one-based slide index, not a
            // zero-based list position.
            object[] parameters = new object[1];
            parameters[0] = pIndex;

            m_COMObjType.InvokeMember("GotoSlide",
                                      BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                                      null,
                                      m_COMObj,
                                      parameters);
        }

        public void Next()
        {
            // This method takes no arguments, so null is passed as the argument array.
            m_COMObjType.InvokeMember("Next",
                                      BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                                      null,
                                      m_COMObj,
                                      null);
        }

        public void Previous()
        {
            m_COMObjType.InvokeMember("Previous",
                                      BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                                      null,
                                      m_COMObj,
                                      null);
        }

        #endregion
    }
}
