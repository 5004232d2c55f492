using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ZoomCommands
{
    internal sealed class Zoom75GuiCommand : AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;

        public Zoom75GuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.Zoom75, Locale.Percent75)
        {
            m_Controller = pController;
        }

        protected override void OnCheckedChanged(EventArgs pEventArgs)
        {
            if (Checked && m_Controller.ActiveView.Zoom * 100 != 75.0f)
                m_Controller.SetZoom(75);
            base.OnCheckedChanged(pEventArgs);
        }
    }
}
