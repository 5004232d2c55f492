using System.Windows.Forms;
using EldeVel.Utility.interfaces;

namespace EldeVel.Utility.dialogs
{
    public class DialogManager : IDialogManager
    {
        #region IDialogManager Members

        public DialogResult ShowDialog(CommonDialog pDialog)
        {
            return pDialog.ShowDialog();
        }

        /// <summary>
        /// Show commondialog (file browse dialogs, for example) with parent window specified
        /// </summary>
        /// <param name="pDialog">Common Dialog to show</param>
        /// <param name="owner">Dialog's owner</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowDialog(CommonDialog pDialog, IWin32Window owner)
        {
            return pDialog.ShowDialog(owner);
        }

        ///<summary>
        /// show Form (like About form)
        /// </summary>
        /// <param name="pDialog">Form to show</param>
        /// <param name="owner">Dialog's owner</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowDialog(Form pDialog, IWin32Window owner)
        {
            return pDialog.ShowDialog(owner);
        }


        /// <summary>
        /// show standard OK MessageBox.
        /// </summary>
        /// <param name="pMessage">text of message</param>
        /// <param name="pTitle">message caption text</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMesageBox(string pMessage, string pTitle)
        {
			// No right-to-left handling here, unlike the other overloads.
			return MessageBox.Show(pMessage, pTitle, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        /// <summary>
        /// show MessageBox based on MsgBoxDialog configuration
        /// </summary>
        /// <param name="pMsg">MsgBoxDialog instance</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMesageBox(MsgBoxDialog pMsg)
        {
			MessageBoxOptions msgOptions = pMsg.Options;
			// In right-to-left locales both right alignment and RTL reading are forced on, added
			// to whatever options the caller passed.
			if (EldeVel.Localization.Locale.IsRightToLeft)
				msgOptions |= MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;

			// The owner keeps the box modal to that window.
			return System.Windows.Forms.MessageBox.Show(pMsg.Owner, pMsg.Message, pMsg.Title, pMsg.Buttons, pMsg.Icon, pMsg.DefaultButton, msgOptions);    
        }

        /// <summary>
        /// show MessageBox.
        /// </summary>
        /// <param name="pOwner">owner of message box</param>
        /// <param name="pMessage">text of message</param>
        /// <param name="pTitle">message caption text</param>
        /// <param name="pButtons">which buttons to add on message box</param>
        /// <param name="pIcon">which icon to show</param>
        /// <param name="pDefaultButton">which button should be default</param>
        /// <param name="pOptions">another options</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMesageBox(IWin32Window pOwner, string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon, MessageBoxDefaultButton pDefaultButton, MessageBoxOptions pOptions)
        {
			MessageBoxOptions msgOptions = pOptions;
			if (EldeVel.Localization.Locale.IsRightToLeft)
				msgOptions |= MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;

			return System.Windows.Forms.MessageBox.Show(pOwner, pMessage, pTitle, pButtons, pIcon, pDefaultButton, msgOptions);    
        }

        #endregion
    }
}
