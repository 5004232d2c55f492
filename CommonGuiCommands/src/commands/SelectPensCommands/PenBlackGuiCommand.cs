/*
 * Puts the drawing controller into pen-creation mode using the mouse user's black pen profile.
 * Execute first stores SelectedIndex as the profile's CurrentIndex, then copies CurrentColor into
 * Color, which raises Changed. It builds the Pen factory from the profile entry at that same
 * index. After setting the pen cursor and enabling AutoGroup, it marks the command checked.
 */
using CommonGuiCommands;
using CommonGuiCommands.@base;
using EldeVel.Model;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Controller;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.Profiler;
using EldeVel.Utility;
using EldeVel.Localization;

namespace CommonGuiCommands.commands.SelectPensCommands
{
    internal sealed class PenBlackGuiCommand : AbstractGuiColoredCommand
    {
        private readonly BaseController m_Controller;

        public PenBlackGuiCommand(IController pController)
            : base(GuiCommandManager.CommandNames.PenBlack, Locale.BlackMarker, true)
        {
            // Requires the controller to be a BaseController; the cast throws for any other
            // IController.
            m_Controller = (BaseController)pController;
        }

        /// <see cref="CommonGuiCommands.@base.AbstractGuiCommand"/>
        public override void Execute()
        {
            var profile = ServiceManager.GetPersonManager().GetMousePerson().Profile.BlackPenProfile;
            profile.CurrentIndex = SelectedIndex;
            Color = profile.CurrentColor;

            var propertySet = profile[SelectedIndex];
            m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Pen), null, propertySet));
            m_Controller.Mode = PresenterMode.Creator;
            m_Controller.CreationMouseCursor = MouseCursor.Pen;
            m_Controller.ActiveView.MouseCursor = MouseCursor.Pen;
            m_Controller.AutoGroup = true;
            Checked = true;
        }
    }
}
