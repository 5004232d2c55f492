/*
 * A check box that acts as press-and-release under interaction calls: Down arms it, and Up clicks
 * only if it is still armed.
 */
using System.Windows;
using System.Windows.Controls;

namespace EldeVel.InteractionControls
{
	public class InteractionCheckBox : CheckBox, IInteraction
	{
		#region IInteraction Members

		public bool PersonInputDown(Point point)
		{
			IsPressed = true;
			return true;
		}

		public void PersonInputMove(Point point)
		{
		}

		public void PersonInputUp(Point point)
		{
			if (IsPressed)
			{
				OnClick();
				IsPressed = false;
			}
		}

		/// <summary>
		/// Leaving cancels the press, so the Up does not click.
		/// </summary>
		public void PersonInputLeave()
		{
			IsPressed = false;
		}

		public bool IsPopupOpen()
		{
			return false;
		}

		public UIElement GetPopup()
		{
			return null;
		}

		#endregion
	}
}
