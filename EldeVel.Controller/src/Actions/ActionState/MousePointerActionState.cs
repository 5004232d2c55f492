/*
 * Adds middle-button handling to the alterable pointer state. Pressing the middle button counts as
 * contact, blocks selection and link or shade hits, marks commands as incorrect, and lets a middle
 * press finish the action. Reset clears the flag.
 */
using System.Windows.Forms;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model;
using EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.Actions.ActionState
{
	sealed class MousePointerActionState : BaseAlterablePointerActionState
	{
		#region Properties

		public bool IsMiddleButtonPressed{ get; set; }

		public override bool HasContact
		{
			get
			{
				return base.HasContact || IsMiddleButtonPressed;
			}
		}

		#endregion

		#region Public methods

		public override void BeginAction(PointerActionParameters pParameters)
		{
			// The test uses equality, so the flag is set only when the middle button is the only
			// button pressed.
			if (pParameters.PressedButtons == MouseButtons.Middle)
			{
				IsMiddleButtonPressed = true;
			}

			base.BeginAction(pParameters);
		}

		public override bool CanBeginSelection(IPerson Person)
		{
			return (!IsMiddleButtonPressed && (IsAltButtonPressed || base.CanBeginSelection(Person)));
		}

		public override bool CanFinishAction(PointerActionParameters pParameters)
		{
			return base.CanFinishAction(pParameters) || (IsActionStarted && IsMiddleButtonPressed && pParameters.PressedButtons == MouseButtons.Middle);
		}

		public override bool CanShowPalette()
		{
			return false;
		}

		public override void InterruptAction(IAction pAction)
		{
			base.InterruptAction(pAction);			
			// After the base interrupt, a middle-button drag sends a pointer-up at CurrentPoint so
			// the listener can end its stroke.
			if (IsMiddleButtonPressed)
			{
				((IPointerActionListener)pAction).OnPointerUp(new PointerActionParameters(CurrentPoint, MouseButtons.Middle, Keys.None));
			}
		}

		public override bool IsCommandIncorrect(ICommand pCommand)
		{
			return IsMiddleButtonPressed || base.IsCommandIncorrect(pCommand);
		}

		public override bool IsPointOnLinkOrShade()
		{
			if (IsMiddleButtonPressed)
			{
				return false;
			}

			return base.IsPointOnLinkOrShade();
		}

		public override void Reset()
		{
			IsMiddleButtonPressed = false;
			base.Reset();
		}

		#endregion
	}
}
