/*
 * Ctrl+X command: the selection goes to the clipboard and leaves the page.
 */
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DrawingTool.GuiCommands.Utilities;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    internal sealed class CutSelectionGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public CutSelectionGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.EditCut, Locale.Cut)
        {
            Shortcut = Shortcut.CtrlX;
            m_Controller = pController;
        }

        public override void Execute()
        {
            DTClipboardProccesing.Instance.Cut(m_Controller, m_Controller.GetDocument());
        }
    }
}
