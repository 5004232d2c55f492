/*
 * Removes every object from the current page through the command manager. When the active view
 * holds an RTF control, it first sends a click at (-32000, -32000) to whichever form is active,
 * full-screen or main. If the delete command succeeds, the view's selection is cleared, since the
 * selected objects no longer exist. If it fails, the view is only redrawn.
 */
using System.Drawing;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GuiCommands;
using EldeVel.Localization;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.NavigatorCommands
{
    sealed class ClearCurrentPageGuiCommand
        : AbstractGuiCommand
    {
        public ClearCurrentPageGuiCommand(IPerson pPerson, IController pController, MainForm pForm, FullScreenForm pFScreenForm)
            : base(pPerson, GuiCommandType.ClearPage, Locale.ClearPage)
        {
            m_Controller = pController;
            m_MainForm = pForm;
            m_FScreenForm = pFScreenForm;
        }

        private readonly IController m_Controller;
        readonly FullScreenForm m_FScreenForm;        
        readonly MainForm m_MainForm;

        public override void Execute()
        {
            if (m_Controller.ActiveView.HasRTFControl())
            {
                if (FullScreenGuiCommand.IsfullScreen)
                    m_FScreenForm.ClickerCall(new Point(-32000,
                                        -32000));
                else
                    m_MainForm.ClickerCall(new Point(-32000,
                                        -32000));              
            }
            // The deletion runs as a command on the current page and is not done directly, so the
            // command manager handles it like other edits; both points are empty because no
            // position applies.
            ICommand c = new DeleteAllChildrenCommand(m_Controller, m_Controller.GetCurrentPage());
            if (CommandManager.Instance.ExecuteCommand(c,m_Controller,PointF.Empty,PointF.Empty))
                    m_Controller.ActiveView.GetSelection().Clear();
            else
                m_Controller.ActiveView.UpdateView();
        }
    }
}
