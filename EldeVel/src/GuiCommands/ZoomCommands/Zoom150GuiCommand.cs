/*
 * Radio command that sets the active view to 150% zoom when it becomes checked. The view's Zoom is
 * a factor, so a zoom of 1.5 times 100 equals 150 and the zoom is not set again. Unchecking
 * changes nothing, and the base handler runs in every case.
 */
using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Localization;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ZoomCommands
{
    /// <summary>
    /// A GUI Command implmentation. This command will activate 150% Zoom on the page editor.
    /// </summary>
    internal sealed class Zoom150GuiCommand : AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;

        public Zoom150GuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.Zoom150, Locale.Percent150)
        {
            m_Controller = pController;
        }

        protected override void OnCheckedChanged(EventArgs pEventArgs)
        {
            if (this.Checked && ((m_Controller.ActiveView.Zoom * 100)) != 150)
            {
                m_Controller.SetZoom(150);
            }
            base.OnCheckedChanged(pEventArgs);
        }
    }
}
