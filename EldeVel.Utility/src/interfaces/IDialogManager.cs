using System.Windows.Forms;
using EldeVel.Utility.dialogs;

namespace EldeVel.Utility.interfaces
{
	/// <summary>
	/// basic interface for showing dialogs
	/// </summary>
    public interface IDialogManager
    {
		/// <summary>
		/// shows the common dialog with null owner
		/// </summary>
		/// <param name="pDialog">the common dialog to show</param>
		/// <returns>Dialog result</returns>
        DialogResult ShowDialog(CommonDialog pDialog);

		/// <summary>
		/// shows the common dialog with known owner
		/// </summary>
		/// <param name="pDialog">common dialog to show</param>
		/// <param name="owner">IWin32 window</param>
		/// <returns></returns>
        DialogResult ShowDialog(CommonDialog pDialog, IWin32Window owner);

		/// <summary>
		/// shows the form of the EldeVel.Utility.dialog namespace
		/// </summary>
		/// <param name="pDialog">EldeVel dialog to show</param>
		/// <param name="owner">a determined owner</param>
		/// <returns></returns>
        DialogResult ShowDialog(Form pDialog, IWin32Window owner);

		/// <summary>
		/// ShowMesageBox keeps its spelling across all overloads; implementers must match it. This
		/// overload takes a ready-built MsgBoxDialog.
		/// </summary>
		DialogResult ShowMesageBox(MsgBoxDialog pMsg);

		/// <summary>
		/// Shortest overload, taking only text and caption, with no owner, buttons or icon.
		/// </summary>
		DialogResult ShowMesageBox(string text, string caption);

		/// <summary>
		/// Mirrors the full set of MessageBox.Show parameters, including owner, buttons, icon,
		/// default button and options.
		/// </summary>
		DialogResult ShowMesageBox(IWin32Window pOwner,string pMessage,string pTitle,MessageBoxButtons pButtons,
									MessageBoxIcon pIcon,MessageBoxDefaultButton pDefaultButton,
									MessageBoxOptions pOptions);
    }
}
