/*
 * Carries one pointer event's location, pressed mouse buttons and modifier keys. The Is...Pressed
 * flags test single bits of ModifierKeys. GestureActionParameters adds the recognised gesture.
 */
using System.Windows.Forms;
using System.Drawing;

namespace EldeVel.Model.Interface.Parameters
{
	public class PointerActionParameters
	{
		public MouseButtons PressedButtons
		{
			get;
			set;
		}

		public System.Windows.Forms.Keys ModifierKeys
		{
			get;
			set;
		}

		public bool IsCtrlPressed
		{
			// Bitwise tests, so combined modifiers set several flags at once. Control together
			// with Shift makes both IsCtrlPressed and IsShiftPressed true.
			get{ return (this.ModifierKeys & Keys.Control) != 0;}
		}
		
		public bool IsAltPressed
		{
			get { return (this.ModifierKeys & Keys.Alt) != 0; }
		}

		public bool IsShiftPressed
		{
			get { return (this.ModifierKeys & Keys.Shift) != 0; }
		}

		public System.Drawing.PointF PointerLocation
		{
			get;
			set;
		}

		public PointerActionParameters(
			PointF pPointerLocation, MouseButtons pButtons, System.Windows.Forms.Keys pModifierKeys)
		{
			this.PointerLocation = pPointerLocation;
			this.PressedButtons = pButtons;
			this.ModifierKeys = pModifierKeys;
		}
	}

	public class GestureActionParameters : PointerActionParameters
	{
		public GesturesAnalyser.GestureInfoClasses.GestureInfoBase GestureInfo
		{
			get;
			// Set only through the constructor.
			private set;
		}

		public GestureActionParameters(PointF pPointerLocation, MouseButtons pButtons, 
			System.Windows.Forms.Keys pModifierKeys, GesturesAnalyser.GestureInfoClasses.GestureInfoBase gestureInfo)
			: base(pPointerLocation, pButtons,pModifierKeys)
		{
			this.GestureInfo = gestureInfo;
		}
	}
}
