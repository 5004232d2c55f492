using Win32Interop;

namespace EldeVel.Utility.LayoutManager
{
	/// <summary>
	/// The registered window messages by which a window asks for its place (request) and is told
	/// it (response). The response's lParam holds the new left in its low word and top in its high
	/// word.
	/// </summary>
	public class LayoutMessenger
	{
		public uint RequestLayoutMsg
		{
			get { return User32.RegisterWindowMessage("EldeVel.Layout.Request"); }
		}

		public uint ResponseLayoutMsg
		{
			get { return User32.RegisterWindowMessage("EldeVel.Layout.Response"); }
		}
	}
}
