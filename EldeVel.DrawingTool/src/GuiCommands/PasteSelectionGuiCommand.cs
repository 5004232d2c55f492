/*
 * Pastes clipboard content into the controller's current document as a Ctrl+V command. When the
 * clipboard holds nothing the document can accept, the command does nothing.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using System.Windows.Forms;
using EldeVel.DrawingTool.GuiCommands.Utilities;

namespace EldeVel.DrawingTool.GuiCommands
{
    public sealed class PasteSelectionGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public PasteSelectionGuiCommand(IPerson pPerson, IController pController) : 
            base(pPerson, GuiCommandType.Paste, Locale.Paste)
        {
            Shortcut = Shortcut.CtrlV;
            m_Controller = pController;
        }

        public override void Execute()
        {
            if (DTClipboardProccesing.Instance.CanPasteFromClipboard(m_Controller.GetDocument()))
            {
                // Painting is switched off for the whole paste so the view does not redraw
                // part-way through. It is turned back on before a single full view update.
                m_Controller.ActiveView.Engine.CanPaint = false;
                DTClipboardProccesing.Instance.Paste(m_Controller, m_Controller.GetDocument());
                m_Controller.ActiveView.Engine.CanPaint = true;
                m_Controller.ActiveView.UpdateView();
            }
        }
    }
}
