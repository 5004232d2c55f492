/*
 * An immutable pairing of a pen id with button flags for one touch input. The flags are separate
 * bits, so several buttons can be set at once.
 */
using System;

namespace EldeVel.Controller.Multitouch
{
	/// <summary>Extra information attached to a touch input.</summary>
	public struct TouchExtraInfo
	{
		public readonly uint PenID;

		public readonly TouchExtraInfoFlags Flags;

		public TouchExtraInfo(uint pPenID, TouchExtraInfoFlags pFlags)
		{
			PenID = pPenID;
			Flags = pFlags;
		}

		/// <summary>Boolean value indicating if the first button is pushed.</summary>
		public bool IsButton1Pushed
		{
			get
			{
				// Tests only the lowest bit: Flags = 5 (Button1 | Button3) gives true, and Flags =
				// 2 gives false.
				return (Flags & TouchExtraInfoFlags.Button1Pushed) != 0;
			}
		}

		[Flags]
		public enum TouchExtraInfoFlags
		{
			Button1Pushed = 1,
			Button2Pushed = 2,
			Button3Pushed = 4
		}
	}
}
