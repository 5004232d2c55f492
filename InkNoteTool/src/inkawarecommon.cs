using System;
using System.Runtime.InteropServices;

namespace InkNoteTool
{
    /// <summary>
    /// Win32 helpers for changing between window client and screen coordinates and reading window
    /// sizes.
    /// </summary>
    public sealed class inkawarecommon
    {
        /// <summary>
        /// Multiplying by this factor turns the drawing tool's units into Office points. For
        /// example, 200 × 0.75 = 150 points.
        /// </summary>
        public static double PanaPonit2OfficePoint = 0.75;

        /// <summary>
        ///Api函数，将窗体客户区上的点转换为屏幕坐标
        /// </summary>
        /// <param name="hwnd">窗体句柄</param>
        /// <param name="lpPoint">窗体上的点,使用POINT结构体</param>
        /// <returns> true表示转换成功,false表示转换失败</returns>
        [DllImport("user32.dll")]
        public static extern bool ClientToScreen(IntPtr hwnd, ref POINT lpPoint);

        /// <summary>
        ///Api函数，将屏幕上的点转换为窗体客户区坐标
        /// </summary>
        /// <param name="hwnd">窗体句柄</param>
        /// <param name="lpPoint">屏幕上的点,使用POINT结构体</param>
        /// <returns> 非零表示转换成功,0表示转换失败</returns>
        [DllImport("user32")]
        public static extern int ScreenToClient(IntPtr hwnd, ref POINT lpPoint);

        /// <summary>
        /// 获得窗口大小
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClientRect(IntPtr hWnd, ref RECT rc);

        /// <summary>
        /// 获得窗口大小，若只想获得客户区大小则用GetClientRect
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);
    }

    /// <summary>
    /// 定义第一个点结构
    /// </summary>
    public struct POINT
    {
        /// <summary>
        /// Layout matches the Win32 POINT struct, so field order and types must not change.
        /// </summary>
        public int x;
        public int y;
    }

    /// <summary>
    /// 矩形结构
    /// </summary>
    public struct RECT
    {
        /// <summary>
        /// Layout matches the Win32 RECT struct in left, top, right, bottom order; right and bottom
        /// are the far edges.
        /// </summary>
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
