/*
 * Prints the current document page by page after the user confirms a print dialog. Execute pauses
 * current-page media and clones the document. It lets the user pick a printer and page range,
 * stores the settings in the shared configuration, trims pages before the start page from the
 * clone, and calls Print. PrintDocument then calls event_PrintPage once per page. The handler
 * renders the page at its frame size, scales it into the margins keeping the aspect ratio, centers
 * it and advances the shared page index. Errors go to ExceptionHandler, and media is resumed at
 * the end.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using CommonGuiCommands.@base;
using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility;

using CommonGuiCommands.GuiCommandManager;
namespace CommonGuiCommands.commands
{
    internal sealed class PrintGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public PrintGuiCommand(IController pController) : base(GuiCommandManager.CommandNames.FilePrint, Locale.Print)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            // Without a controller nothing is printed, and media is neither stopped nor resumed.
            if (m_Controller == null)
                return;
            m_Controller.StopCurPageMedia();
            try
            {
                // A clone left from an earlier run is released before a new one is taken, for
                // example when an exception skipped the disposal after printing.
                if (m_DocumentClone != null)
                {
                    m_DocumentClone.Dispose();
                    m_DocumentClone = null;
                }

                // Pages are read from and removed from this copy, not from the document the
                // controller returns.
                m_DocumentClone = m_Controller.GetDocument().Clone() as Document;
                // Index into the trimmed clone, shared with event_PrintPage; 0 means the first
                // page to print.
                m_CurrentPrintPage = 0;

                var printDocument = new PrintDocument();
                var properties = EBConfigManager.Instance().GetProperties();

                printDocument.PrintPage += new PrintPageEventHandler(event_PrintPage);
                // The range defaults to all pages, 1 to GetPagesCount, and AllowSomePages lets the
                // user narrow it in the dialog.
                printDocument.PrinterSettings.MinimumPage = 1;
                printDocument.PrinterSettings.MaximumPage = m_Controller.GetPagesCount();

                printDocument.PrinterSettings.FromPage = 1;
                printDocument.PrinterSettings.ToPage = m_Controller.GetPagesCount();


                var dialogToPrint = new PrintDialog();
                dialogToPrint.AllowPrintToFile = false;
                dialogToPrint.AllowSelection = false;
                dialogToPrint.AllowSomePages = true;
                dialogToPrint.PrintToFile = false;
                dialogToPrint.ShowNetwork = true;
                dialogToPrint.ShowHelp = false;
                dialogToPrint.Document = printDocument;

                if (dialogToPrint.ShowDialog() == DialogResult.OK)
                {
                    // The document is read back from the dialog and kept in the configuration
                    // properties, so the saved configuration holds the chosen printer settings.
                    printDocument = (PrintDocument)dialogToPrint.Document;
                    properties.PrintDocument = printDocument;
                    // The chosen printer settings are saved before printing.
                    EBConfigManager.Instance().SaveConfig();

                    // Removes FromPage - 1 pages from the front, so Pages[0] becomes the first
                    // requested page. With FromPage 3, pages 1 and 2 are removed and disposed, and
                    // original page 3 becomes index 0.
                    for (var pageIndex = 1; pageIndex < printDocument.PrinterSettings.FromPage; pageIndex++)
                    {
                        var page = m_DocumentClone.Pages[0];
                        m_DocumentClone.Pages.RemoveAt(0);
                        if (page != null) page.Dispose();
                    }

                    // Print raises PrintPage repeatedly until the handler sets HasMorePages to
                    // false.
                    printDocument.Print();
                }
                // Reached after both OK and cancel, so the dialog and the clone are released
                // either way.
                dialogToPrint.Dispose();
                if (m_DocumentClone != null)
                {
                    m_DocumentClone.Dispose();
                    m_DocumentClone = null;
                }

                // The stored PrintDocument is disposed and replaced with a new instance, so the
                // properties never keep a disposed object. This happens after SaveConfig, and also
                // when the dialog was cancelled.
                if (properties.PrintDocument != null && properties.PrintDocument is PrintDocument)
                {
                    (properties.PrintDocument as PrintDocument).Dispose();
                    properties.PrintDocument = new PrintDocument();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Instance.HandleException("Message", ex);

            }
            // Sits outside the try, so media resumes after a caught exception as well.
            m_Controller.ResumeCurPageMedia();
        }

        /// <summary>
        /// Called by PrintDocument once per printed page. It relies on Execute having set up
        /// m_DocumentClone and reset m_CurrentPrintPage.
        /// </summary>
        private void event_PrintPage(Object sender, PrintPageEventArgs ev)
        {
            if (m_Controller == null)
                return;
            try
            {
                var printDoc = sender as PrintDocument;

                var doc = m_DocumentClone;

                // Index 0 is FromPage, because Execute removed the earlier pages from the clone.
                var page = doc.Pages[m_CurrentPrintPage];



                // The page frame's Point2 gives the render width and height, truncated to int.
                var pw = (int)page.Frame.Point2.X;
                var ph = (int)page.Frame.Point2.Y;

                var bmpFull = m_Controller.ActiveView.Engine.ToImageEx(page, pw, ph, pw, ph, false) as Bitmap;

                // The page is disposed right after rendering; the index only moves forward, so
                // this job never reads it again.
                page.Dispose();

                // Integer fit into the margins, keeping the aspect ratio. A 1600x1200 page in
                // 650x900 margins becomes 650x487 at the width step. An 800x1200 page becomes
                // 650x975 at the width step, then 600x900 at the height step.
                if (pw > ev.MarginBounds.Width)
                {
                    ph = ph * ev.MarginBounds.Width / pw;
                    pw = ev.MarginBounds.Width;
                }

                if (ph > ev.MarginBounds.Height)
                {
                    pw = pw * ev.MarginBounds.Height / ph;
                    ph = ev.MarginBounds.Height;
                }

                if (pw > ev.MarginBounds.Width)
                {
                    ph = ph * ev.MarginBounds.Width / pw;
                    pw = ev.MarginBounds.Width;
                }

                // The scaled copy is filled white first, so transparent parts of the rendered page
                // print as white.
                var bmpShrinked = new Bitmap(pw, ph);
                var g = Graphics.FromImage(bmpShrinked);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.FillRectangle(Brushes.White, 0, 0, bmpShrinked.Width, bmpShrinked.Height);
                g.DrawImage(bmpFull, new RectangleF(0, 0, pw, ph), new RectangleF(0, 0, bmpFull.Width, bmpFull.Height), GraphicsUnit.Pixel);
                g.Dispose();

                bmpFull.Dispose();

                ev.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // Centers the image inside the margins. With margin X 100, width 650 and pw 600,
                // the left edge is (650 - 600) / 2 + 100 = 125.
                ev.Graphics.DrawImage(
                    bmpShrinked,
                    new RectangleF(
                        (ev.MarginBounds.Width - pw) / 2 + ev.MarginBounds.X,
                        (ev.MarginBounds.Height - ph) / 2 + ev.MarginBounds.Y,
                        pw,
                        ph),
                    new RectangleF(0, 0, pw, ph),
                    GraphicsUnit.Pixel);


                m_CurrentPrintPage++;

                // Stops once FromPage plus the pages done exceeds ToPage. With FromPage 3 and
                // ToPage 5, the checks after each page give 4, 5 and then 6, so pages 3 to 5
                // print.
                if (printDoc != null && printDoc.PrinterSettings.FromPage + m_CurrentPrintPage > printDoc.PrinterSettings.ToPage)
                {
                    ev.HasMorePages = false;
                    // Reset so a later job starts at the beginning of its own clone.
                    m_CurrentPrintPage = 0;
                }
                else ev.HasMorePages = true;



                bmpShrinked.Dispose();
            }
            catch (Exception ex)
            {
                // Errors are reported through ExceptionHandler and not rethrown to PrintDocument.
                ExceptionHandler.Instance.HandleException("Message", ex);
            }
        }

		/// <summary>
		/// Shared between Execute and event_PrintPage; it counts pages printed from the trimmed
		/// clone.
		/// </summary>
		private int m_CurrentPrintPage;

        /// <summary>
        /// Owned by this command and disposed at the start and end of each Execute.
        /// </summary>
        private Document m_DocumentClone;
    }
}
