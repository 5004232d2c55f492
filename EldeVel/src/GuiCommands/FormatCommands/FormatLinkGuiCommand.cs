/*
 * Opens a modeless link dialog for the active view's current selection and applies a link change
 * when the dialog closes with OK. Open dialogs are tracked in a dictionary keyed by the selection
 * they were opened for. Running the command again for the same objects brings that dialog forward
 * instead of opening another. Page media is stopped while a dialog is open and resumed on close,
 * using the dialog's handle. On close the entry is removed, focus returns to the full-screen or
 * main form, and the view and navigator are refreshed.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Commands.Dialogs;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.FormatCommands
{
    /// <summary>
    /// GuiCommand for link dialog creation
    /// </summary>
    internal sealed class FormatLinkGuiCommand : AbstractGuiCommand
    {
        #region Private Fields

        private readonly MainForm m_MainForm;
        private readonly FullScreenForm m_FSForm;
        private readonly IController m_Controller;
        /// <summary>
        /// Overwritten by every Execute that gets past the empty-selection check, even when an
        /// existing dialog is reused.
        /// </summary>
        private EldeVel.Model.Selection m_selection;
        /// <summary>
        /// One entry per open dialog, so several dialogs for different selections can be open at
        /// once.
        /// </summary>
        private readonly IDictionary<EldeVel.Model.Selection, Form> m_OpenForms = new Dictionary<EldeVel.Model.Selection, Form>();
        
        #endregion Private Fields


        #region Public Constructors

        public FormatLinkGuiCommand(IPerson pPerson, IController pController, MainForm pForm, FullScreenForm pFSForm)
            : base(pPerson, GuiCommandType.Link, Locale.Link)
        {
            m_Controller = pController;
            m_MainForm = pForm;
            m_FSForm = pFSForm;
        }

        #endregion Public Constructors

        #region Public Methods

        public override void Execute()
        {
            if (m_Controller == null || m_Controller.ActiveView.GetSelection().Count == 0)
            {
                return;
            }

            m_selection = new EldeVel.Model.Selection(m_Controller.ActiveView.GetSelection());
            // The scan uses EqualsObjects, so a dialog opened for the same objects matches even
            // when the Selection instance is a different one.
            foreach (EldeVel.Model.Selection sel in m_OpenForms.Keys)
            {
                if (m_selection.EqualsObjects(sel))
                {
                    Form form = m_OpenForms[sel];
                    form.Activate();
                    return;
                }
            }
            
            {
                // Only the first selected object is passed to the dialog, while the
                // ModifyLinkCommand on close is built from the whole stored selection.
                ObjectWithProperties objprops = m_Controller.ActiveView.GetSelection()[0];
                var linkDialog = new LinkDialog(objprops, m_Controller);
                linkDialog.Closing += linkDialog_Closing;
                m_Controller.StopCurPageMedia(linkDialog.Handle);
                // The dialog is registered before it is shown so its Closing handler can find the
                // selection it belongs to.
                m_OpenForms.Add(m_selection, linkDialog);
                TopMostFormManager.Instance.RegisterForm(linkDialog);
                linkDialog.Show();
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// m_selection holds the most recent Execute's selection, not always the one this dialog
        /// was opened for, so the link change and the dictionary removal both use the selection
        /// stored with this dialog.
        /// </summary>
        private void linkDialog_Closing(object sender, CancelEventArgs e)
        {
            var dialog = (LinkDialog) sender;
            EldeVel.Model.Selection selection = m_selection;
            foreach (KeyValuePair<EldeVel.Model.Selection, Form> pair in m_OpenForms)
            {
                if (pair.Value == dialog)
                {
                    selection = pair.Key;
                    break;
                }
            }
            if (dialog.DialogResult == DialogResult.OK)
            {
                var cmnd = new ModifyLinkCommand(selection, m_Controller);
                var p = PointF.Empty;
                CommandManager.Instance.ModifySelection(cmnd, p, p, true, m_Controller);
            }
            if (m_OpenForms.ContainsKey(selection))
            {
                m_OpenForms.Remove(selection);
            }

            // The static full-screen flag decides which of the two held forms gets focus back.
            if (FullScreenGuiCommand.IsfullScreen)
            {
                m_FSForm.Focus();
            }
            else
            {
                m_MainForm.Focus();
            }
            m_Controller.ActiveView.UpdateView();
            // The refresh runs on every close, OK or not.
            m_MainForm.Navigator.UpdateNavigator(m_Controller.GetCurrentPageIndex(), true, false);
            m_Controller.ResumeCurPageMedia(dialog.Handle);
        }
        #endregion Private Methods
    }
}
