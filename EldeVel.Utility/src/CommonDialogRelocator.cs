/*
 * Places a dialog beside the palette button that opened it, inside the palette's available area.
 * An instance watches, while it lives, for the first visible window owned by the given owner on
 * this thread (the common dialog shown next) and moves it there once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Win32Interop;

namespace EldeVel.Utility
{
	public class CommonDialogRelocator : IDisposable
	{
		private const uint GW_OWNER = 4;

		private readonly IntPtr m_Owner;
		private readonly Rectangle m_Location;
		private readonly Rectangle m_Available;
		private readonly Timer m_Timer;

		public CommonDialogRelocator(IntPtr pOwner, Rectangle pLocation, Rectangle pAvailable)
		{
			m_Owner = pOwner;
			m_Location = pLocation;
			m_Available = pAvailable;
			m_Timer = new Timer { Interval = 10 };
			m_Timer.Tick += OnTick;
			m_Timer.Start();
		}

		/// <summary>
		/// Right of the button, top-aligned with it; left of it when the right side has no room.
		/// The result is then kept inside the available area.
		/// </summary>
		public static Point GetNewPosition(int pWidth, int pHeight, Rectangle pLocation, Rectangle pAvailable)
		{
			int x = pLocation.Right;
			if (x + pWidth > pAvailable.Right)
				x = pLocation.Left - pWidth;
			int y = pLocation.Top;
			x = Math.Max(pAvailable.Left, Math.Min(x, pAvailable.Right - pWidth));
			y = Math.Max(pAvailable.Top, Math.Min(y, pAvailable.Bottom - pHeight));
			return new Point(x, y);
		}

		private void OnTick(object pSender, EventArgs pArgs)
		{
#pragma warning disable 618
			int threadId = AppDomain.GetCurrentThreadId();
#pragma warning restore 618
			User32.EnumThreadWindows(threadId, TryRelocate, IntPtr.Zero);
		}

		private bool TryRelocate(IntPtr pWnd, IntPtr pParam)
		{
			if (!User32.IsWindowVisible(pWnd) || User32.GetWindow(pWnd, GW_OWNER) != m_Owner)
				return true;
			Win32Types.RECT rect = new Win32Types.RECT();
			User32.GetWindowRect(pWnd, ref rect);
			Point p = GetNewPosition(rect.Right - rect.Left, rect.Bottom - rect.Top, m_Location, m_Available);
			User32.SetWindowPos(pWnd, IntPtr.Zero, p.X, p.Y, 0, 0, Win32Constants.SetWindowPos.SWP_NOSIZE);
			m_Timer.Stop();
			return false;
		}

		public void Dispose()
		{
			m_Timer.Stop();
			m_Timer.Dispose();
		}
	}
}
