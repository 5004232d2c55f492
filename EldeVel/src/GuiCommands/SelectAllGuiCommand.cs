/*
 * Selects everything on the active view's page. If that view holds a rich-text control, nothing
 * happens. Otherwise it runs auto-grouping, switches to the pointer tool through the shared
 * command manager, and then asks the view to select all.
 */
using EldeVel.Controller.CommonGuiCommands;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Utility;

using Localization = EldeVel.Localization.Locale;

namespace EldeVel.GuiCommands
{
    sealed class SelectAllGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;
        private readonly IPerson m_Person;

        public SelectAllGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.SelectAll, Localization.Locale.SelectAll) 
        {
            m_Controller = pController;
            m_Person = pPerson;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                // The rich-text check comes first, so grouping and the tool switch are skipped
                // entirely for such views.
                if (m_Controller.ActiveView.HasRTFControl())
                {
                    return;
                }
                m_Controller.DoAutoGroup();

                m_Person.GuiCommandManager.GetCommand(GuiCommandType.Selection).Execute();
                m_Controller.ActiveView.SelectAll();
            }
        }
    }
}
