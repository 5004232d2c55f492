/*
 * Wraps the Windows Forms message box in static helpers that fix the icon, buttons and default
 * button for common error, warning and question prompts. Every Show* call ends in the
 * five-argument Show. That method adds right-to-left alignment and reading when
 * Locale.IsRightToLeft is true, and parents the box to the window found for the shared Owner
 * handle. Overloads without a title pass the shared DefaultTitle, so callers set Owner and
 * DefaultTitle before prompting. The Get* methods put the same settings into a
 * dialogs.MsgBoxDialog and return it to the caller instead of calling the Windows Forms box.
 */
using System;
using System.Windows.Forms;
using EldeVel.Localization;

namespace EldeVel.Utility
{
    public static class MessageBox
    {
        /// <summary>
        /// Title for every overload that takes none. It stays null until DefaultTitle is set and is
        /// read at each call, so a later change affects only later prompts.
        /// </summary>
        private static string m_DefaultTitle;
        /// <summary>
        /// Native handle of the intended owner window; it is IntPtr.Zero until Owner is assigned.
        /// Only the handle is kept, and it is resolved to a window each time a box is shown or
        /// built.
        /// </summary>
        private static IntPtr m_Owner;
        #region Public Properties 
        /// <summary>
        /// The handle is read on every Show call and every GetCustomizedMessageBox build, so
        /// setting it changes the owner of all later prompts.
        /// </summary>
        public static IntPtr Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }

        public static string DefaultTitle
        {
            get { return m_DefaultTitle; }
            set { m_DefaultTitle = value; }
        }
        #endregion

        #region Public Static Methods 
        public static DialogResult Show
            (string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon, MessageBoxDefaultButton pButton)
        {
            // Zero means no options, and only the right-to-left pair below is ever added, so
            // left-to-right locales get the platform's default layout.
            MessageBoxOptions LocalMessageBoxOptions = 0;

            if (Locale.IsRightToLeft)
            {
                // RightAlign only moves the text, while RtlReading sets the reading order, so both
                // are set together for right-to-left locales.
                LocalMessageBoxOptions = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }

            // NativeWindow.FromHandle finds only a NativeWindow already associated with m_Owner
            // and yields null otherwise, in which case the box has no explicit owner.
            return System.Windows.Forms.MessageBox.Show(NativeWindow.FromHandle(m_Owner), pMessage, pTitle, pButtons, pIcon, pButton, LocalMessageBoxOptions);
        }

        public static DialogResult Show
            (string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon)
        {
            // Button1 is the default button for every path that does not take one explicitly.
            return Show(pMessage, pTitle, pButtons, pIcon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowError(string pMessage, string pTitle, MessageBoxButtons pButtons)
        {
            return Show(pMessage, pTitle, pButtons, MessageBoxIcon.Hand);
        }

        public static DialogResult ShowException(string pMessage)
        {
            // Uses a fixed title instead of DefaultTitle, and no icon.
            return Show(pMessage, "exception!!!!", MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult ShowOKCancelError(string pMessage)
        {
            // Example: with DefaultTitle "Editor", ShowOKCancelError("Save failed") shows an
            // OK/Cancel box titled "Editor" with the Hand icon and OK as the default button.
            return ShowOKCancelError(pMessage, m_DefaultTitle);
        }

        public static DialogResult ShowOKCancelError(string pMessage, string pTitle)
        {
            return ShowError(pMessage, pTitle, MessageBoxButtons.OKCancel);
        }

        public static DialogResult ShowOKCancelWarning(string pMessage)
        {
            return ShowOKCancelWarning(pMessage, m_DefaultTitle);
        }

        public static DialogResult ShowOKCancelWarning(string pMessage, string pTitle)
        {
            return ShowWarning(pMessage, pTitle, MessageBoxButtons.OKCancel);
        }

        public static DialogResult ShowOKError(string pMessage)
        {
            return ShowOKError(pMessage, m_DefaultTitle);
        }

        public static DialogResult ShowOKError(string pMessage, string pTitle)
        {
            return ShowError(pMessage, pTitle, MessageBoxButtons.OK);
        }

        public static DialogResult ShowOKWarning(string pMessage, string pTitle)
        {
            return ShowWarning(pMessage, pTitle, MessageBoxButtons.OK);
        }

        public static DialogResult ShowOKWarning(string pMessage)
        {
            return ShowOKWarning(pMessage, m_DefaultTitle);
        }

        public static DialogResult ShowQuestion(string pMessage, string pTitle, MessageBoxButtons pButtons)
        {
            return Show(pMessage, pTitle, pButtons, MessageBoxIcon.Question);
        }

        public static DialogResult ShowWarning(string pMessage, string pTitle, MessageBoxButtons pButtons)
        {
            return Show(pMessage, pTitle, pButtons, MessageBoxIcon.Exclamation);
        }

        public static DialogResult ShowYesNoCancelError(string pMessage)
        {
            return ShowYesNoCancelError(pMessage, m_DefaultTitle);
        }

        public static DialogResult ShowYesNoCancelError(string pMessage, string pTitle)
        {
            return ShowError(pMessage, pTitle, MessageBoxButtons.YesNoCancel);
        }

        public static DialogResult ShowYesNoCancelQuestion(string pMessage)
        {
            return ShowYesNoCancelQuestion(pMessage, m_DefaultTitle);
        }

        public static DialogResult ShowYesNoCancelQuestion(string pMessage, string pTitle)
        {
            return ShowQuestion(pMessage, pTitle, MessageBoxButtons.YesNoCancel);
        }

        /// <summary>
        /// This is the only Show helper here that lets the caller pick the default button, and its
        /// title is always DefaultTitle.
        /// </summary>
        public static DialogResult ShowYesNoCancelWarning(string pMessage, MessageBoxDefaultButton pDefaultButton)
        {
            return Show(pMessage, m_DefaultTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, pDefaultButton);
        }

        public static DialogResult ShowYesNoCancelWarning(string pMessage)
        {
            // m_DefaultTitle is a string, so this call binds to the (string, string) overload
            // below rather than the MessageBoxDefaultButton one, and the prompt defaults to
            // Button1.
            return ShowYesNoCancelWarning(pMessage, m_DefaultTitle);
        }

        public static DialogResult ShowYesNoCancelWarning(string pMessage, string pTitle)
        {
            return ShowWarning(pMessage, pTitle, MessageBoxButtons.YesNoCancel);
        }

        public static DialogResult ShowYesNoError(string pMessage)
        {
            return ShowYesNoError(pMessage, m_DefaultTitle);
        }

        public static DialogResult ShowYesNoError(string pMessage, string pTitle)
        {
            return ShowError(pMessage, pTitle, MessageBoxButtons.YesNo);
        }

        public static DialogResult ShowYesNoQuestion(string pMessage)
        {
            return ShowYesNoQuestion(pMessage, m_DefaultTitle);
        }

        public static DialogResult ShowYesNoQuestion(string pMessage, string pTitle)
        {
            return ShowQuestion(pMessage, pTitle, MessageBoxButtons.YesNo);
        }

        public static DialogResult ShowYesNoWarning(string pMessage)
        {
            return ShowYesNoWarning(pMessage, m_DefaultTitle);
        }

        public static DialogResult ShowYesNoWarning(string pMessage, string pTitle)
        {
            return ShowWarning(pMessage, pTitle, MessageBoxButtons.YesNo);
        }

        /// <summary>
        /// The dialog is first built with the window from m_Owner as owner, and that owner is then
        /// replaced by a new form marked TopMost. The form is created here but not shown.
        /// </summary>
        public static dialogs.MsgBoxDialog GetYesNoCancelWarningMsgTopMost(string pMessage)
        {
            Form form = new Form();
            form.TopMost = true;
            var msgB = GetYesNoCancelWarningMsg(pMessage,m_DefaultTitle);
            msgB.Owner = form;
            return msgB;
        }

        public static dialogs.MsgBoxDialog GetYesNoCancelWarningMsg(string pMessage)
        {
            return GetYesNoCancelWarningMsg(pMessage, m_DefaultTitle);
        }

        public static dialogs.MsgBoxDialog GetYesNoCancelWarningMsg(string pMessage, string pTitle)
        {
            return GetYesNoCancelWarningMsg(pMessage, pTitle, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Yes/No/Cancel with the Exclamation icon, matching ShowYesNoCancelWarning but returned as
        /// a dialog object.
        /// </summary>
        public static dialogs.MsgBoxDialog GetYesNoCancelWarningMsg
            (string pMessage, string pTitle, MessageBoxDefaultButton pDefaultButton)
        {
            return GetCustomizedMessageBox
                (pMessage, pTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, pDefaultButton);
        }

        public static dialogs.MsgBoxDialog GetYesNoWarningMsg(string pMessage)
        {
            return GetYesNoWarningMsg(pMessage, m_DefaultTitle);
        }

        public static dialogs.MsgBoxDialog GetYesNoWarningMsg(string pMessage, string pTitle)
        {
            return GetCustomizedMessageBox
                (pMessage, pTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        public static dialogs.MsgBoxDialog GetShowOKErrorMsg(string pMessage)
        {
            return GetShowOKErrorMsg(pMessage, m_DefaultTitle);
        }

        public static dialogs.MsgBoxDialog GetShowOKErrorMsg(string pMessage, string pTitle)
        {
            return GetShowErrorMsg(pMessage, pTitle, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Hand is the same icon ShowError uses, so built and shown error prompts look alike.
        /// </summary>
        public static dialogs.MsgBoxDialog GetShowErrorMsg
            (string pMessage, string pTitle, MessageBoxButtons pButtons)
        {
            return GetCustomizedMessageBox
                (pMessage, pTitle, pButtons, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Unlike Show, this sets Options to 0 whatever Locale.IsRightToLeft returns, so dialogs
        /// built here carry no right-to-left flags. The owner is looked up from m_Owner when the
        /// object is built, so changing Owner afterwards leaves an already built dialog unchanged.
        /// </summary>
        public static dialogs.MsgBoxDialog GetCustomizedMessageBox
            (string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon, MessageBoxDefaultButton pDefaultButton)
        {
            return
                new dialogs.MsgBoxDialog
                    ()
                    {
                        Message = pMessage,
                        Title = pTitle,
                        Buttons = pButtons,
                        DefaultButton = pDefaultButton,
                        Icon = pIcon,
                        Owner = NativeWindow.FromHandle(m_Owner),
                        Options = 0
                    };
        }

        #endregion

    }
}
