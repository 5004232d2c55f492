/*
 * Grouping command bound to Ctrl+G that sends CommandType.Group to the controller for the current
 * selection. With no controller or an empty selection it does nothing.
 */
using System.Windows.Forms;
using CommonGuiCommands;
using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;


namespace EldeVel.GuiCommands.FormatCommands
{
    /// <summary>
    /// grouping 
    /// </summary>
    internal sealed class FormatGroupGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;
        public FormatGroupGuiCommand(IController pController)
            : base(GuiCommandManager.CommandNames.Group, Locale.Group)
        {
            // Assigns Ctrl+G through the inherited _shortcut field.
            this._shortcut = Shortcut.CtrlG;
            m_Controller = pController;
        }
        public override void Execute()
        {
            if ((m_Controller != null)
                && (m_Controller.Selection.Count != 0))
            {
                // Requested even for a single selected object, since the check above rules out
                // only an empty selection.
                m_Controller.ModifySelection(CommandType.Group, null, 0f, 0f, 0f, 0f, true);
            }
        }
    }
}
