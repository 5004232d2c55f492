/*
 * Layout manager of a child window: once its handle exists it asks the layout window for its
 * place, broadcasting its type and handle, and it moves to the place given in the response.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Win32Interop;

namespace EldeVel.Utility.LayoutManager
{
	public class ChildLayoutManager : ILayoutManager
	{
		private static readonly IntPtr HWND_BROADCAST = new IntPtr(0xffff);

		private readonly Form m_Owner;
		private readonly LayoutWindowType m_Type;
		private readonly LayoutMessenger m_Messenger = new LayoutMessenger();

		public ChildLayoutManager(Form pOwner, LayoutWindowType pType)
		{
			m_Owner = pOwner;
			m_Type = pType;
			if (pOwner.IsHandleCreated)
				RequestLayout();
			else
				pOwner.HandleCreated += (s, e) => RequestLayout();
		}

		private void RequestLayout()
		{
			User32.PostMessage(HWND_BROADCAST, (int)m_Messenger.RequestLayoutMsg, new IntPtr((int)m_Type), m_Owner.Handle);
		}

		public bool HandleMessage(ref Message pMessage)
		{
			if (pMessage.Msg != (int)m_Messenger.ResponseLayoutMsg)
				return false;
			int position = pMessage.LParam.ToInt32();
			m_Owner.Location = new Point((short)(position & 0xffff), (short)(position >> 16));
			pMessage.Result = new IntPtr(1);
			return true;
		}
	}
}
