/*
 * Deletes the active view's selection through CommandManager, but only when at least one object is
 * selected, no gallery name is being edited, and every selected object is unlocked.
 */
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    internal sealed class DeleteGuiCommand : AbstractGuiCommand
    {
        private readonly MainForm m_MainForm;
        private readonly IController m_Presenter;

        public DeleteGuiCommand(IPerson pPerson, IController pPresenter, MainForm pMainForm)
            : base(pPerson, GuiCommandType.Delete, Locale.Delete)
        {
            Shortcut = Shortcut.Del;
            m_Presenter = pPresenter;
            // The main form is needed only to check the navigator's gallery rename state.
            m_MainForm = pMainForm;
        }

        /// <summary>
        /// Executing command
        /// </summary>
        public override void Execute()
        {
            if (m_Presenter != null)
            {
                // Don't delete anything if nothing is selected or a name in gallery panel is being edited
                if (m_Presenter.ActiveView.GetSelection().Count == 0 || m_MainForm.Navigator.NameInGalleryIsEditing)
                    return;

                // All-or-nothing check: one object whose LockMode is anything other than UNLOCKED
                // stops the whole delete, including the unlocked objects in the selection.
                foreach (Model.Abstractions.ObjectWithProperties objectWithProperties in m_Presenter.ActiveView.GetSelection())
                    if (objectWithProperties.LockMode != LockMode.UNLOCKED)
                        return;

                CommandManager.Instance.DeleteSelection(m_Presenter);
            }
        }
    }
}
