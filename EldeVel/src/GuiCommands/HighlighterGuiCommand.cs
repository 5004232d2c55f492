/*
 * Puts the controller into object-creation mode for highlighter strokes, using the profile picked
 * in this colored command. The chosen index is stored in the shared HighlighterProfile singleton,
 * and that same index selects the profile given to a factory that builds Highliter objects.
 */
using CommonGuiCommands.@base;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model.Profiler;
using EldeVel.Model.Factory;
using EldeVel.Model.Drawn;
using EldeVel.Localization;

namespace EldeVel.GuiCommands
{
    internal sealed class HighlighterGuiCommand : AbstractGuiColoredCommand
    {
        private readonly IController m_Controller;

        public HighlighterGuiCommand(IController pController)
            : base(EldeVel.GuiCommands.EldeVelCommandManager.EBGuiCommandManager.CommandNames.HighlighterGuiCommand, Locale.Highlighter, false)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            // CurrentIndex must be set first so that CurrentColor returns the color of the newly
            // chosen profile. SelectedIndex must also be a valid index into GetProfiles().
            HighlighterProfile.Instance.CurrentIndex = SelectedIndex;
            Color = HighlighterProfile.Instance.CurrentColor;

            m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Highliter), null, HighlighterProfile.Instance.GetProfiles()[SelectedIndex]));
            m_Controller.Mode = PresenterMode.CreatingObject;
            m_Controller.CreationMouseCursor = MouseCursor.Highlighter;
            m_Controller.AutoGroup = false;
            this.Checked = true;
        }
    }
}
