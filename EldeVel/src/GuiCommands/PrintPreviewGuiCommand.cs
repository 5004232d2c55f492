/*
 * Shows a print preview of the current document, drawing each page as an image scaled to fit and
 * centered within the printer margins. Execute pauses the page media, clones the document, sets
 * the page range to all pages and runs a modal PrintPreviewDialog whose PrintDocument calls
 * OnPrintPage once per page. OnPrintPage reads page sizes from the clone through the shared
 * m_CurrentPrintPage counter and gets each page image from the controller. After the dialog
 * closes, the clone is disposed, the print document in the configuration is replaced, and the page
 * media resumes even when an error was handled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using CommonConfiguration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    internal sealed class PrintPreviewGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;
        /// <summary>
        /// Zero-based index of the next page to render. Execute resets it, and OnPrintPage advances
        /// it and wraps it back to zero after the last page.
        /// </summary>
        private int m_CurrentPrintPage;
        /// <summary>
        /// Disposed before a new clone is taken and again after the preview closes, so it exists
        /// only while the preview is open.
        /// </summary>
        private Document m_Document;

        public PrintPreviewGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.PrintPreview, Locale.PrintPreview)
        {
            this.m_Controller = pController;
        }

        public override void Execute()
        {
            if (this.m_Controller == null)
            {
                return;
            }
            m_Controller.StopCurPageMedia();  

            try
            {
                if (m_Document != null)
                {
                    m_Document.Dispose();
                    m_Document = null;
                }
                this.m_Document = this.m_Controller.GetDocument().Clone();

                this.m_CurrentPrintPage = 0;

                PrintDocument lPrintDocument = new PrintDocument();
                lPrintDocument.PrintPage += new PrintPageEventHandler(this.OnPrintPage);
                lPrintDocument.PrinterSettings.MinimumPage = 1;
                // The range runs from 1 to GetPagesCount, which also sets how many pages
                // OnPrintPage produces.
                lPrintDocument.PrinterSettings.MaximumPage = this.m_Controller.GetPagesCount();
                lPrintDocument.PrinterSettings.FromPage = 1;
                lPrintDocument.PrinterSettings.ToPage = this.m_Controller.GetPagesCount();

                System.Windows.Forms.PrintPreviewDialog printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
                printPreviewDialog.Size = new Size(800,600);
                printPreviewDialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                printPreviewDialog.TopLevel = true;
                printPreviewDialog.MaximizeBox = true;
                printPreviewDialog.MinimizeBox = false;

                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
                printPreviewDialog.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));

                printPreviewDialog.UseAntiAlias = true;
                printPreviewDialog.Document = lPrintDocument;

                // ShowDialog is modal, so the disposals below run only after the preview window
                // closes.
                printPreviewDialog.ShowDialog();
                printPreviewDialog.Dispose();
                lPrintDocument.Dispose();
                
                if (m_Document != null)
                {
                    m_Document.Dispose();
                    m_Document = null;
                }

                IEBProperties lConfig = EBConfigManager.Instance().GetProperties();
                // Any PrintDocument held in the configuration is disposed, replaced by a new
                // instance and written back.
                if (lConfig.PrintDocument != null && lConfig.PrintDocument is System.Drawing.Printing.PrintDocument)
                {
                    (lConfig.PrintDocument as System.Drawing.Printing.PrintDocument).Dispose();
                    lConfig.PrintDocument = new System.Drawing.Printing.PrintDocument();
                    EBConfigManager.Instance().SetProperties(lConfig);
                }
            }
            catch (InvalidPrinterException lEx)
            {
                // Printer setting errors, such as having no printer available, are logged and
                // their message is shown in a warning box.
                ExceptionService.Instance.HandleException("TODO: change message here", lEx);
                MessageBox.ShowOKWarning(lEx.Message);

            }
            catch (System.Exception e) // generic
            {
                ExceptionService.Instance.HandleException("Message", e);
            }
            // This line runs after both catch blocks, so the page media resumes whether or not the
            // preview succeeded.
            m_Controller.ResumeCurPageMedia();
        }

        private void OnPrintPage(object pSender, PrintPageEventArgs pEventArgs)
        {
            if (this.m_Controller == null)
            {
                return;
            }
            try
            {
                Page lPage = this.m_Document.Pages[this.m_CurrentPrintPage];
                // The X and Y of the frame's Point2 serve as the page width and height, truncated
                // to integers.
                int lWidthPage = (int)lPage.Frame.Point2.X;
                int lHeightPage = (int)lPage.Frame.Point2.Y;

                // Get image of the page
                Bitmap lImageBackground = (Bitmap)m_Controller.GetThumbnailImage((int)m_CurrentPrintPage, lWidthPage, lHeightPage, true, true);

                // Pages stay alive until the clone is disposed after the preview closes, so the
                // clone can be rendered again.

                // Scale image to the size of printing area. 
                if (lWidthPage > pEventArgs.MarginBounds.Width)
                {
                    // Scaling keeps the aspect ratio, with integer division rounding down. In an
                    // 800x1000 margin, a 1600x1200 page becomes 800x600. A 1000x2000 page becomes
                    // 800x1600 here and then 500x1000 in the height check.
                    lHeightPage = (lHeightPage * pEventArgs.MarginBounds.Width) / lWidthPage;
                    lWidthPage = pEventArgs.MarginBounds.Width;
                }

                if (lHeightPage > pEventArgs.MarginBounds.Height)
                {
                    lWidthPage = (lWidthPage * pEventArgs.MarginBounds.Height) / lHeightPage;
                    lHeightPage = pEventArgs.MarginBounds.Height;
                }

                if (lWidthPage > pEventArgs.MarginBounds.Width)
                {
                    lHeightPage = (lHeightPage * pEventArgs.MarginBounds.Width) / lWidthPage;
                    lWidthPage = pEventArgs.MarginBounds.Width;
                }

                // Image to print
                Bitmap lBitmap = new Bitmap(lWidthPage, lHeightPage);
                System.Drawing.Graphics lGraphics = System.Drawing.Graphics.FromImage(lBitmap);
                lGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                // A new bitmap starts transparent, so it is filled white before the page image is
                // stretched onto it.
                lGraphics.FillRectangle(Brushes.White, 0, 0, lBitmap.Width, lBitmap.Height);
                lGraphics.DrawImage(lImageBackground, new RectangleF(0, 0, (float)lWidthPage, (float)lHeightPage),
                                    new RectangleF(0, 0, (float)lImageBackground.Width, (float)lImageBackground.Height), GraphicsUnit.Pixel);
                lGraphics.Dispose();

                // put drawn image on the printing graphics
                pEventArgs.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // Centers the image in the margin box: a 500 pixel wide image in an 800 pixel wide
                // margin starting at X 100 is drawn at X 250.
                pEventArgs.Graphics.DrawImage(lBitmap,
                   new RectangleF(((pEventArgs.MarginBounds.Width - lWidthPage) / 2) + pEventArgs.MarginBounds.X, ((pEventArgs.MarginBounds.Height - lHeightPage) / 2) + pEventArgs.MarginBounds.Y, (float)lWidthPage, (float)lHeightPage),
                   new RectangleF(0, 0, (float)lWidthPage, (float)lHeightPage), GraphicsUnit.Pixel);

                // Go to next printing page if it exists, otherwise set HasMorePages to false
                PrintDocument printDocument = pSender as PrintDocument;
                // With FromPage 1 and ToPage 3, the check after the third page sees 1 + 3 > 3. It
                // ends the job and resets the counter, so a later render starts again from the
                // first page.
                m_CurrentPrintPage++;
                if (printDocument != null &&
                    ((printDocument.PrinterSettings.FromPage + m_CurrentPrintPage)) > printDocument.PrinterSettings.ToPage)
                {
                    pEventArgs.HasMorePages = false;
                    m_CurrentPrintPage = 0;
                }
                else
                {
                    pEventArgs.HasMorePages = true;
                }

                // Clean
                lImageBackground.Dispose();
                lBitmap.Dispose();
            }
            catch (System.Exception e) 
            {
                // An exception raised before HasMorePages is set leaves it at its default of
                // false, so the job ends after this page.
                ExceptionService.Instance.HandleException("Message", e);
            }
        }
    }
}
