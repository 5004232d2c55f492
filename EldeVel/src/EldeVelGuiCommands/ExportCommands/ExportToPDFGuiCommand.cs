/*
 * Shows the PDF export dialog for the controller's document, pausing the current page's media
 * while the dialog is open and resuming it once the dialog closes.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GUI;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.EldeVelGuiCommands.ExportCommands
{
    internal sealed class ExportToPDFGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public ExportToPDFGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.ExportToPDF, Locale.PDF)
        {
            this.m_Controller = pController;
        }

        /// <summary>
        /// Execute the command
        /// </summary>
        public override void Execute()
        {
            // With no controller the command does nothing, not even pausing media.
            if (m_Controller != null)
            {

                m_Controller.StopCurPageMedia();
                try
                {
                    // The dialog gets the page count, the document and the controller, and is
                    // disposed as soon as the modal ShowDialog returns.
                    using (var newForm = new ExportPDF() { m_nTotalPages = m_Controller.GetPagesCount(), Doc = m_Controller.GetDocument(), m_pPresenter = m_Controller })
                        newForm.ShowDialog();
                }
                catch (System.Exception e)
                {
                    ExceptionService.Instance.HandleException("Message", e);
                }
                // This runs after a normal close and after a handled exception alike, because the
                // catch does not rethrow.
                m_Controller.ResumeCurPageMedia();
            }
        }
    }
}
