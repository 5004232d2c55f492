/*
 * Does the same as the black pen command but reads BluePenProfile. SelectedIndex becomes the
 * profile's CurrentIndex before CurrentColor is copied into Color, and the same index selects the
 * property set for the new Pen factory. The controller then switches to Creator mode with the pen
 * cursor and AutoGroup on, and the command marks itself checked.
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
    internal sealed class PenBlueGuiCommand : AbstractGuiColoredCommand
    {
        private readonly BaseController m_Controller;

        public PenBlueGuiCommand(IController pController)
            : base(GuiCommandManager.CommandNames.PenBlue, Locale.BlueMarker, true)
        {
            // Like the other pen commands, this cast requires a BaseController.
            m_Controller = (BaseController)pController;
        }

        public override void Execute()
        {
            var profile = ServiceManager.GetPersonManager().GetMousePerson().Profile.BluePenProfile;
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
