/*
 * Pins the current page by forwarding to the main control of the form given at construction.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Utility;

using Localization = EldeVel.Localization.Locale;
#pragma warning disable 1591

namespace EldeVel.GuiCommands.PageOperationCommads
{
    sealed class PinPageGuiCommand : AbstractGuiCommand
    {
        private readonly MainForm m_MainForm;

        public PinPageGuiCommand(IPerson pPerson, MainForm pForm)
            : base(pPerson, GuiCommandType.PinPage, Localization.Locale.ClampPage)
        {
            m_MainForm = pForm;
            // Starts with Enabled false, and this class never sets it again, so other code must
            // switch it on.
            Enabled = false;
        }

        public override void Execute()
        {
            m_MainForm.GetMainControl().PinPage();
        }
    }
}
