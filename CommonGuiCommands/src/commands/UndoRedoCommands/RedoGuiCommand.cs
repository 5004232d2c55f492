/*
 * Redoes the last undone step through the controller, bound to Ctrl+Y. It does nothing when no
 * controller was given or nothing can be redone.
 */
using System.Windows.Forms;

using EldeVel.Localization;
using EldeVel.Model.Interface;
using CommonGuiCommands.@base;

namespace CommonGuiCommands.commands.UndoRedoCommands
{
    internal sealed class RedoGuiCommand : AbstractGuiCommand
    {
        readonly IController m_Controller;
        public RedoGuiCommand(IController pController) : base(GuiCommandManager.CommandNames.Redo, Locale.Redo)
        {
            // Ctrl+Y goes into the shortcut field inherited from the base class.
            _shortcut = Shortcut.CtrlY;
            m_Controller = pController;
        }
        public override void Execute()
        {
            if (m_Controller != null && m_Controller.CanRedo())
            {
                m_Controller.Redo();
            }
        }
    }
}
