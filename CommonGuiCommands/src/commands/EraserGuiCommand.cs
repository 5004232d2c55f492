/*
 * Switches the drawing controller into creation mode with an eraser whose properties come from the
 * mouse user's eraser profile. SelectedIndex picks both the creation cursor and the profile entry.
 * For example, index 1 gives the Eraser_md cursor and EraserProfile[1]. The command marks itself
 * checked only after the controller is configured.
 */
using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Controller;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace CommonGuiCommands.commands
{
    internal sealed class EraserGuiCommand : AbstractGuiRadioCommand
    {
        /// <summary>
        /// The constructor casts IController to BaseController, so this command needs a
        /// BaseController; any other implementation makes construction throw.
        /// </summary>
        private readonly BaseController m_Controller;

        public EraserGuiCommand(IController pController)
            : base(GuiCommandManager.CommandNames.Eraser, Locale.Eraser)
        {
            m_Controller = (BaseController)pController;
        }

        public override void Execute()
        {

            // Indices 0 to 5 each map to a cursor. Any other index leaves CreationMouseCursor at
            // its previous value but is still used as the profile index below.
            switch (SelectedIndex)
            {
                case 0: m_Controller.CreationMouseCursor = MouseCursor.Eraser; break;
                case 1: m_Controller.CreationMouseCursor = MouseCursor.Eraser_md; break;
                case 2: m_Controller.CreationMouseCursor = MouseCursor.Eraser_lg; break;
                case 3: m_Controller.CreationMouseCursor = MouseCursor.Text; break;
                case 4: m_Controller.CreationMouseCursor = MouseCursor.Text_md; break;
                case 5: m_Controller.CreationMouseCursor = MouseCursor.Text_lg; break;
            }

            var propertySet = ServiceManager.GetPersonManager().GetMousePerson().Profile.EraserProfile[SelectedIndex];
            // The factory is installed before Mode switches to Creator, so creation mode starts
            // with the eraser factory.
            var factory = new SimpleObjectCreationFactory(typeof(Eraser), null, propertySet);
            m_Controller.SetFactory(factory);
            m_Controller.Mode = PresenterMode.Creator;
            // Applies the cursor chosen by the switch to the active view, so the view and
            // CreationMouseCursor agree.
            m_Controller.ActiveView.MouseCursor = m_Controller.CreationMouseCursor;


            Checked = true;
        }
    }
}
