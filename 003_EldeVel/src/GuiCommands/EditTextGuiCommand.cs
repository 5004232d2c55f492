using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    /// <summary>
    /// Registers the text edit entry with no Execute of its own, so it runs the base class
    /// behavior.
    /// </summary>
    internal sealed class EditTextGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_controller;

        public EditTextGuiCommand(IPerson person, IController controller)
            : base(person, GuiCommandType.EDIT_TEXT, Locale.TextEdit)
        {
            m_controller = controller;
        }
    }
}
