/*
 * A combo box item whose highlight changes only through the public IsHighlighted, since mouse
 * entry is ignored.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace EldeVel.InteractionControls {
	public class InteractionComboBoxItem : ComboBoxItem {
		public new bool IsHighlighted {
			get { return base.IsHighlighted; }
			set { base.IsHighlighted = value; }
		}

		protected override void OnMouseEnter(MouseEventArgs e) {}
	}
}
