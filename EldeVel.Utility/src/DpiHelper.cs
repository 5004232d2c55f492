/*
 * The screen's DPI and its ratio to the 96 DPI that WPF units are based on; a ratio of 1.5 turns
 * 300 pixels into 200 units.
 */
using System.Drawing;

namespace EldeVel.Utility
{
	public static class DpiHelper
	{
		public const double DefaultDpi = 96.0;

		public static double DpiX { get; private set; }
		public static double DpiY { get; private set; }
		public static double DpiXRatio { get { return DpiX / DefaultDpi; } }
		public static double DpiYRatio { get { return DpiY / DefaultDpi; } }

		static DpiHelper()
		{
			InitDpiValues();
		}

		public static void InitDpiValues()
		{
			using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
			{
				DpiX = g.DpiX;
				DpiY = g.DpiY;
			}
		}
	}
}
