using System.Windows.Forms;

namespace EldeVel.GUI
{
	/// <summary>
	/// Number box of the dialogs. Without AllowNullInput an empty or unreadable entry is refused
	/// and the box shows its last value again; with it, an emptied box keeps its empty text.
	/// </summary>
	public class CtiNumericUpDown : NumericUpDown
	{
		public bool AllowNullInput { get; set; }

		protected override void ValidateEditText()
		{
			if (AllowNullInput && Text.Length == 0)
				return;
			base.ValidateEditText();
		}
	}
}
