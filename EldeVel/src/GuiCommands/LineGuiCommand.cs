/*
 * Puts the controller into line-creation mode. The factory is built from the line profile at
 * SelectedIndex, and the current line colour, transparency, weight and style are reset each time
 * the tool is picked.
 */
using CommonGuiCommands.@base;
using EldeVel.Localization;
using CommonGuiCommands;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Profiler;
using EldeVel.Utility;
using EldeVel.Model.Interface;
using EldeVel.Model;
using EldeVel.Controller;

namespace EldeVel.GuiCommands
{
    sealed class LineGuiCommand:AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;

        public LineGuiCommand(IController pController):
            base(GuiCommandManager.CommandNames.Line,Locale.Line)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            // SelectedIndex indexes the list from GetProfiles(), so an index outside that list
            // throws here before any mode changes.
            m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Line), null, LineProfile.Instance.GetProfiles()[SelectedIndex]));
            m_Controller.Mode = PresenterMode.ObjectCreation;
            m_Controller.CreationMouseCursor = MouseCursor.Line;
            m_Controller.AutoGroup = false;

            // These reset values replace whatever current line settings the line profile already
            // held.
            LineProfile.Instance.CurrentColor = System.Drawing.Color.Empty;
            LineProfile.Instance.CurrentTransparency = -1;
            LineProfile.Instance.CurrentLineWeight = -1;
            LineProfile.Instance.CurrentLineStyle = LineStylePropertyValues.Solid;

            Checked = true;
        }

   
    }
}
