/*
 * Selects the green marker, reading GreenPenProfile and otherwise following the same sequence as
 * the black and blue pen commands. The class is not sealed, unlike those two. SelectedIndex is
 * stored as CurrentIndex, the resulting CurrentColor updates Color, and the indexed property set
 * feeds a Pen creation factory. The controller then enters Creator mode with the pen cursor and
 * AutoGroup enabled.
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
    internal class PenGreenGuiCommand : AbstractGuiColoredCommand
    {
        private readonly BaseController m_Controller;

        public PenGreenGuiCommand(IController pController)
            : base(GuiCommandManager.CommandNames.PenGreen, Locale.GreenMarker, true)
        {
            m_Controller = (BaseController)pController;
          }

        public override void Execute()
        {
            var profile = ServiceManager.GetPersonManager().GetMousePerson().Profile.GreenPenProfile;
            profile.CurrentIndex = SelectedIndex;
            Color = profile.CurrentColor;

            var propertySet = profile[SelectedIndex];
            m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Pen), null, propertySet));
            m_Controller.Mode = PresenterMode.Creator;
            m_Controller.CreationMouseCursor = MouseCursor.Pen;
            m_Controller.ActiveView.MouseCursor = MouseCursor.Pen;
            // Pens turn AutoGroup on, which the eraser command does not touch.
            m_Controller.AutoGroup = true;
            Checked = true;
        }
    }
}
