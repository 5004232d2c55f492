/*
 * Switches drawing to the red marker: SelectedIndex becomes the current red pen profile and sets
 * the command's color. The controller then gets a factory that creates Pen objects from that
 * profile's property set, along with creator mode and the pen cursor, and the command is checked.
 */
using EldeVel.Localization;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Profiler;
using EldeVel.Model.Property;
using EldeVel.Controller;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using CommonGuiCommands.@base;

namespace CommonGuiCommands.commands.SelectPensCommands
{
    internal sealed class PenRedGuiCommand : AbstractGuiColoredCommand
    {
        readonly BaseController m_Controller;
        public PenRedGuiCommand(IController pController) : base(GuiCommandManager.CommandNames.PenRed, Locale.RedMarker, true)
        {
            m_Controller = (BaseController)pController;
        }

        public override void Execute()
        {
            var profile = ServiceManager.GetPersonManager().GetMousePerson().Profile.RedPenProfile;
            profile.CurrentIndex = SelectedIndex;
            Color = profile.CurrentColor;

            // SelectedIndex must be a valid position in the profile list.
            AbstractPropertySet ap = profile[SelectedIndex];
            m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Pen), null, ap));
            m_Controller.Mode = PresenterMode.Creator;
            m_Controller.CreationMouseCursor = MouseCursor.Pen;
            m_Controller.ActiveView.MouseCursor = MouseCursor.Pen;
            m_Controller.AutoGroup = true;

            Checked = true;
        }
    }
}
