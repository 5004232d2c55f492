/*
 * Format menu command, bound to Ctrl+U, that asks the controller to ungroup the current selection.
 */
using EldeVel.GuiCommands.EldeVelCommandManager;
using CommonGuiCommands.@base;
using System.Windows.Forms;
using CommonGuiCommands;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;
using CommandNames = CommonGuiCommands.GuiCommandManager.CommandNames;

namespace EldeVel.GuiCommands.FormatCommands
{
    /***************************************************************************************
     * Gui Commands for format the Ungroup 
     ***************************************************************************************/
    internal sealed class FormatUngroupGuiCommand : CommonGuiCommands.@base.AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public FormatUngroupGuiCommand(IController pController)
            :
            base(CommandNames.Ungroup, Locale.Ungroup)
        {
            // The shortcut is set through the inherited field here, because the base constructor
            // takes only the command name and text.
            _shortcut = Shortcut.CtrlU;
            this.m_Controller = pController;
        }

        public override void Execute()
        {
            if (this.m_Controller != null)
            {
                // Does nothing without a controller or with an empty selection; otherwise passes
                // Unground with a null value and zero numeric arguments.
                if(this.m_Controller.Selection.Count != 0)
                    this.m_Controller.ModifySelection(CommandType.Unground, null, 0, 0, 0, 0, true);
            }
        }
    }
}
