/*
 * Checkable command that turns on two-page display. When not already checked, it unchecks the dual
 * storyboard command, marks itself checked and sets the main control's IsDualMode.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Utility;

using Localization = EldeVel.Localization.Locale;

namespace EldeVel.EldeVelGuiCommands.DualSinglePageModesCommands
{
    sealed class DualPageModeGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly MainForm m_Mainform;
        private readonly IPerson m_Person;

        public DualPageModeGuiCommand(IPerson pPerson, MainForm pForm)
            :base(pPerson, GuiCommandType.DualPageMode, Localization.Locale.DualPageDisplay)
        {
            m_Mainform = pForm;
            m_Person = pPerson;
        }

        public override void Execute()
        {
            // Running it while checked does nothing, so this command can only enter dual mode,
            // never leave it.
            if (!Checked)
            {
                m_Person.GuiCommandManager.CheckCommand(GuiCommandType.SingleNormalizePageMode, false);
                Checked = true;
                m_Mainform.GetMainControl().IsDualMode = true;
            }
        }
    }
}
