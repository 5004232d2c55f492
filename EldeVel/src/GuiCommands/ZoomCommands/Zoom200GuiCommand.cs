/*
 * Radio command for 200% zoom that acts when its checked state changes, not in Execute: on
 * becoming checked it calls SetZoom(200) unless the active view is already there.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using System;

namespace EldeVel.GuiCommands.ZoomCommands
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class Zoom200GuiCommand : AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;
        
        public Zoom200GuiCommand(IPerson pPerson, IController pController)
			: base(pPerson, GuiCommandType.Zoom200, Locale.Percent200)
        {
            m_Controller = pController;
        }

        protected override void OnCheckedChanged(EventArgs pEventArgs)
        {
            // Zoom is compared as a factor times 100, so 2.0 gives 200 and skips the call.
            if (Checked && m_Controller.ActiveView.Zoom * 100 != 200)
            {
                m_Controller.SetZoom(200);
            }
            base.OnCheckedChanged(pEventArgs);
        }
    }

}
