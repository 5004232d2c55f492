/*
 * Opens the PDF export dialog while the current page's media is paused. Before the dialog is shown
 * modally it receives the page count, the document, the main form's rendering engine and the
 * controller itself, and the using block disposes it once it closes.
 */
using System;
using CommonGuiCommands.@base;
using EldeVel.GUI;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;

namespace EldeVel.GuiCommands.ExportCommands
{
    internal sealed class ExportToPDFGuiCommand : AbstractGuiCommand
    {
        private readonly MainForm mainForm;
        private readonly IController m_Controller;

        public ExportToPDFGuiCommand(IController pController, MainForm form)
            : base(EldeVel.GuiCommands.EldeVelCommandManager.EBGuiCommandManager.CommandNames.ExportToPDF, Locale.PDF)
        {
            m_Controller = pController;
            mainForm = form;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                m_Controller.StopCurPageMedia();
                // An exception from building or showing the dialog goes to the shared exception
                // handler and is not rethrown, so control still reaches ResumeCurPageMedia below.
                try
                {
                    using (ExportPDF dlgExport = new ExportPDF())
                    {
                        dlgExport.m_nTotalPages = m_Controller.GetPagesCount();
                        dlgExport.Doc = m_Controller.GetDocument();
                        dlgExport.m_pEngine = mainForm.m_Engine2;
                        dlgExport.m_pPresenter = m_Controller;
                        dlgExport.ShowDialog();
                    }
                }
                catch (Exception e)
                {
                    ExceptionHandler.Instance.HandleException("Message", e);
                }
                m_Controller.ResumeCurPageMedia();
            }

        }
    }
}
