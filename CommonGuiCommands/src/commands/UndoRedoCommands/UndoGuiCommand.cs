/*
 * Undoes the last step through the controller, bound to Ctrl+Z. It does nothing when no controller
 * was given or nothing can be undone.
 */
using System.Windows.Forms;

using EldeVel.Localization;
using EldeVel.Controller;
using EldeVel.Model.Interface;
using CommonGuiCommands.@base;

namespace CommonGuiCommands.commands.UndoRedoCommands
{
    internal sealed class UndoGuiCommand : AbstractGuiCommand
    {
        readonly BaseController m_Controller;
        public UndoGuiCommand(IController pController) : base(GuiCommandManager.CommandNames.Undo, Locale.Undo)
        {
            _shortcut = Shortcut.CtrlZ;
            m_Controller = (BaseController)pController;
        }
        public override void Execute()
        {
            if (m_Controller != null && m_Controller.CanUndo())
            {
                // AutoGroup is set before undoing, as the red pen command does; Redo leaves it as
                // is.
                m_Controller.AutoGroup = true;
                m_Controller.Undo();
            }
        }
    }
}
