/*
 * Radio command for 100% zoom, which acts when it becomes checked.
 */
using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ZoomCommands
{
    internal sealed class Zoom100GuiCommand : AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;

        public Zoom100GuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.Zoom100,Locale.Percent100)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Override event handler from base class
        /// for 100% RadioImage case
        /// </summary>
        /// <param name="pEventArgs"></param>
        protected override void OnCheckedChanged(EventArgs pEventArgs)
        {
            // Zoom is set only when the command is checked and the view is not already at 100%.
            // For example, Zoom 1.0 gives 100 and is skipped, while Zoom 0.5 gives 50 and triggers
            // SetZoom(100).
            if (Checked)
                if (m_Controller.ActiveView.Zoom * 100 != 100.0f)
                    m_Controller.SetZoom(100);
            // Called in every case, so the base handling of the change always runs.
            base.OnCheckedChanged(pEventArgs);
        }
    }
}
