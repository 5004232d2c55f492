using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ZoomCommands
{
    internal sealed class Zoom125GuiCoomand : AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;

        public Zoom125GuiCoomand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.Zoom125, Locale.Percent125)
        {
            m_Controller = pController;
        }

        protected override void OnCheckedChanged(EventArgs pEventArgs)
        {
            if (Checked && m_Controller.ActiveView.Zoom * 100 != 125.0f)
                m_Controller.SetZoom(125);
            base.OnCheckedChanged(pEventArgs);
        }
    }
}
