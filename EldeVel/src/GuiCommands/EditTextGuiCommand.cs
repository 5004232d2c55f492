/*
 * Execute reads the active view's selection through the stored controller and hands the single
 * Text object, along with the controller and that view, to a new TextObjectEditor.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.utility;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    /// <summary>
    /// Opens the text editor on the one selected text object.
    /// </summary>
    internal sealed class EditTextGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_controller;

        public EditTextGuiCommand(IPerson person, IController controller)
            : base(person, GuiCommandType.EDIT_TEXT, Locale.TextEdit)
        {
            m_controller = controller;
        }

        public override void Execute()
        {
            Model.Selection selection = m_controller.ActiveView.GetSelection();
            // An empty selection, several selected objects, or one object that is not Text all
            // leave Execute doing nothing.
            if (selection.Count == 1 && selection[0] is Text)
                new TextObjectEditor(m_controller, m_controller.ActiveView, (Text)selection[0]).EditTextObject();
        }
    }
}
