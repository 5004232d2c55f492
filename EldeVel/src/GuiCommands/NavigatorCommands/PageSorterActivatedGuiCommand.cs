using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.NavigatorCommands
{
    internal sealed class PageSorterActivatedGuiCommand : AbstractGuiRadioCommand
    {
        private readonly MainForm m_MainForm;

        public PageSorterActivatedGuiCommand(IPerson pPerson, MainForm pForm)
            : base(pPerson, GuiCommandType.PageSorterActivated, Locale.PageSorter)
        {
            m_MainForm = pForm;
        }

        public override void Execute()
        {
            Checked = true;
            m_MainForm.Navigator.ShowPageSorter();
        }
    }
}
