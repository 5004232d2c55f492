/*
 * Switches the main form to single page display when the command is executed while unchecked. It
 * unchecks the zoom hand command, marks itself checked, turns off dual mode on the main control
 * and disables the view cover command. Executing it while it is already checked does nothing.
 */
using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.EldeVelGuiCommands.DualSinglePageModesCommands
{
    /// <summary>
    /// A GUI Command implementation. This command will activate Single Page mode
    /// for Main Form.
    /// </summary>
    internal sealed class SinglePageModeGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly MainForm m_Mainform;
        private readonly IPerson m_Person;

        public SinglePageModeGuiCommand(IPerson pPerson, MainForm pForm)
            : base(pPerson, GuiCommandType.SingleNormalizePageMode, Locale.SinglePageDisplay)
        {
            m_Mainform = pForm;
            m_Person = pPerson;
        }

        public override void Execute()
        {
            if (!Checked)
            {
                IGuiCommandManager lManager = m_Person.GuiCommandManager;
                lManager.CheckCommand(GuiCommandType.ZoomHand, false);
                Checked = true;
                m_Mainform.GetMainControl().IsDualMode = false;
                lManager.EnableCommand(GuiCommandType.ViewCover, false);
            }
        }
    }
}
