/*
 * Holds the latest known state of one touch contact: whether it is pressed, a copy of its last raw
 * input, its world location, the hit target and the action it drives. UpdateTouchState refreshes
 * the first three from each new touch message. All properties are nullable, so a value not yet
 * seen is distinct from a default one. ProcessTouch lets a handler report whether analysis of
 * touches may continue for this state.
 */
using System;
using System.Drawing;
using EldeVel.Model.Interface;
using Win32Interop;
using static Win32Interop.Win32Types;

namespace EldeVel.Controller.Multitouch
{
	/// <summary>State of a touch.</summary>
	public class TouchState
	{
        /// <summary>Method for processing of the  event</summary>
        /// <param name="touchState">State of current touch</param>
        /// <returns>Value indicating if can continue analyzing touches  for this state</returns>
        public delegate bool ProcessTouchHandler(TouchState touchState);

		public ProcessTouchHandler ProcessTouch;

		/// <summary>Boolean value indicating if touch is currently pushed (or not).</summary>
		public bool? IsPushed { get; set; }

		/// <summary>Last state of the touch input.</summary>
		public TOUCHINPUT? CurrentTouchInput { get; set; }

		/// <summary>Action performed at the current touch event.</summary>
		public IAction TouchAction { get; set; }
        
        public Guid? TouchGuid { get; set; }
        
		/// <summary>Last world location of the touch input.</summary>
		public Point? WorldLocation { get; set; }

		/// <summary>Hit target id at the current touch event.</summary>
		public Guid? HitTargetID { get; set; }

        /// <summary>Updates touch state. Usually called for WM_TOUCHDOWN/MOVE/UPDATE messages.</summary>
        /// <param name="pTouchInput">New input.</param>
        public void UpdateTouchState(TOUCHINPUT pTouchInput, Point worldLocation)
		{
			// An up event sets IsPushed to false, but the last input and location stay stored for
			// later readers.
			IsPushed = !pTouchInput.IsUpEvent;
			// Clone returns object, so the result is cast back to TOUCHINPUT before it is stored.
			CurrentTouchInput = (TOUCHINPUT)(pTouchInput.Clone());

			WorldLocation = worldLocation;
		}
	}
}
