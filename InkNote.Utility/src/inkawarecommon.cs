/*
 * Declares Win32 calls for mapping points between a window's client area and the screen and for
 * reading window rectangles, plus plain data holders describing a drawn shape's position, line,
 * arrowheads, rotation and fill using Office drawing enums.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.Office.Core;

namespace InkNote.Utility
{
    public sealed class inkawarecommon
    {
        /// <summary>
        /// Scaling factor applied by multiplication, so 100 becomes 75.
        /// </summary>
        public static double PanaPonit2OfficePoint = 0.75f;
        /// <summary>
        /// Rewrites lpPoint in place from client to screen coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ClientToScreen(IntPtr hwnd, ref POINT lpPoint);

        /// <summary>
        /// Inverse of ClientToScreen; also rewrites the point in place.
        /// </summary>
        [DllImportAttribute("user32")]
        public static extern int ScreenToClient(IntPtr hwnd, ref POINT lpPoint);

        /// <summary>
        /// Win32 reports the client rectangle with left and top of zero.
        /// </summary>
        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int GetClientRect(IntPtr hWnd, ref RECT rc);

        [DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);
    }

    /// <summary>
    /// Mutable attribute record; fields not set in the constructor keep zero, false or their enum's
    /// zero value.
    /// </summary>
    public class INKAWAREINFO
    {
        public PointF position;
        public uint iWeight;
        public int iColor;

        public Microsoft.Office.Core.MsoArrowheadStyle iLineStart;
        public Microsoft.Office.Core.MsoArrowheadWidth iLineStartWidth;
        public Microsoft.Office.Core.MsoArrowheadLength iLineStartLength;

        public Microsoft.Office.Core.MsoArrowheadStyle iLineEnd;
        public Microsoft.Office.Core.MsoArrowheadWidth iLineEndWidth;
        public Microsoft.Office.Core.MsoArrowheadLength iLineEndLength;

        public Microsoft.Office.Core.MsoLineDashStyle iLineStyle;
        public int iRotate;

        public bool bFill;
        public int iFillColor;
        public uint iTransparent;
        public INKAWAREINFO()
        {
            // Opaque black as a signed ARGB int is -16777216.
            iColor = Color.Black.ToArgb();
            iRotate = 0;
        }
    }

    public class CustomShape
    {
        public CustomShapeType m_iShapeType;
        public CustomShape(CustomShapeType iShapeType)
        {
            m_iShapeType = iShapeType;
        }
    }

}
