/*
 * Prints pages of the controller's document through the standard Windows Forms print dialog.
 * Execute pauses current-page media, clones the document, lets the user choose a page range, drops
 * the pages before the first chosen page from the clone, then prints synchronously. Each PrintPage
 * event renders the next clone page to a bitmap, fits it within the margins and centres it.
 * Execute and OnPrintPage share the clone and the page counter, so the clone's page 0 must be the
 * first page to print.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands
{
    using Graphics = System.Drawing.Graphics;

    /// <summary>
    /// Command initiating current page printing.
    /// </summary>
    sealed internal class PrintGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;
        /// <summary>
        /// Index of the next clone page to print; reset to 0 before each run and after the last
        /// page.
        /// </summary>
        private int m_CurrentPrintPage;
        private Document m_DocumentClone;

        public PrintGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.Print, Locale.Print)
        {
            Shortcut = Shortcut.CtrlP;
            m_Controller = pController;
        }
        /// <summary>
		/// Prints current page.
		/// </summary>
		public override void Execute()
        {
            if (m_Controller != null)
            {
                // Paired with ResumeCurPageMedia at the end, which still runs when printing throws
                // because the catch swallows the exception.
                m_Controller.StopCurPageMedia();
                try
                {
                    // Clone our document object so we don't pickup changes made by the
                    // users while they are in the print dialog.
                    // Otherwise, the browser preview displayed in PrintPreviewDialog will
                    // be different from what actually gets printed.
                    if (m_DocumentClone != null)
                    {
                        // A clone left over from an earlier run is disposed before a fresh one
                        // replaces it.
                        m_DocumentClone.Dispose();
                        m_DocumentClone = null;
                    }
                    m_DocumentClone = m_Controller.GetDocument().Clone();

                    m_CurrentPrintPage = 0;
                    PrintDocument lPrintDocument = new PrintDocument();
                    lPrintDocument.PrintPage += OnPrintPage;
                    // The selectable range covers every page, from 1 to the page count, and
                    // defaults to all of them.
                    lPrintDocument.PrinterSettings.MinimumPage = 1;
                    lPrintDocument.PrinterSettings.MaximumPage = m_Controller.GetPagesCount();
                    lPrintDocument.PrinterSettings.FromPage = 1;
                    lPrintDocument.PrinterSettings.ToPage = m_Controller.GetPagesCount();

                    PrintDialog lPrintDialog = new PrintDialog();
                    lPrintDialog.AllowPrintToFile = false;
                    lPrintDialog.AllowSelection = false;
                    lPrintDialog.AllowSomePages = true;
                    lPrintDialog.PrintToFile = false;
                    lPrintDialog.ShowNetwork = true;
                    lPrintDialog.ShowHelp = false;
                    lPrintDialog.Document = lPrintDocument;

                    var properties = EBConfigManager.Instance().GetProperties();

                    IToolPalette toolPalette = ServiceManager.GetToolPalettesForm().GetPersonToolPalette(Person.PersonID);
                    DialogResult dialogResult;
                    // With a tool palette and a hidden application window available, the dialog is
                    // owned by that window and shown inside a CommonDialogRelocator scope built
                    // from this command's palette button rectangle and the palette's rounded
                    // available area; otherwise it is shown without an owner.
                    if (toolPalette != null
                        && ServiceManager.GetWindowsRegister() != null
                        && ServiceManager.GetWindowsRegister().GetHiddenAppWindow() != null)
                    {
                        using (new CommonDialogRelocator(ServiceManager.GetWindowsRegister().GetHiddenAppWindow().Handle,
                                                          toolPalette.GetButtonRect(Type),
                                                          toolPalette.AvailableAreaRounded))
                        {
                            dialogResult = lPrintDialog.ShowDialog(ServiceManager.GetWindowsRegister().GetHiddenAppWindow());
                        }

                    }
                    else
                    {
                        dialogResult = lPrintDialog.ShowDialog();
                    }
                    if (dialogResult == DialogResult.OK)
                    {
                        lPrintDocument = lPrintDialog.Document;
                        properties.PrintDocument = lPrintDocument;
                        // Removing the pages before FromPage lets OnPrintPage start at clone index
                        // 0. Example: FromPage 3 runs the loop for i = 1 and 2, removing two
                        // pages, so the original page 3 becomes index 0.
                        for (int i = 1; i < lPrintDocument.PrinterSettings.FromPage; i++)
                        {
                            Page lRemovingPage = m_DocumentClone.Pages[0];
                            m_DocumentClone.RemovePage(0);
                            if (lRemovingPage != null)
                            {
                                lRemovingPage.Dispose();
                            }
                        }
                        // Printing is skipped only when the lower-cased printer name contains "
                        // xps " and the operating system is 64-bit.
                        if (!lPrintDialog.PrinterSettings.PrinterName.ToLower().Contains(" xps ") || !OSVersion.Is64BitOperatingSystem())
                        {
                            lPrintDocument.Print();
                        }

                    }
                    lPrintDialog.Dispose();
                    // PrintDocument.Print raises all PrintPage events before it returns, so the
                    // clone can be disposed here.
                    if (m_DocumentClone != null)
                    {
                        m_DocumentClone.Dispose();
                        m_DocumentClone = null;
                    }
                    // The print document stored in the properties is disposed and replaced by a
                    // new empty one before the properties are saved.
                    if (properties.PrintDocument != null && properties.PrintDocument is PrintDocument)
                    {
                        (properties.PrintDocument as PrintDocument).Dispose();
                        properties.PrintDocument = new PrintDocument();
                    }
                    EBConfigManager.Instance().SetProperties(properties);                    
                }
                catch (Exception e)
                {
                    ExceptionService.Instance.HandleException("Message", e);
                }
                m_Controller.ResumeCurPageMedia();
            }
        }

        private void OnPrintPage(object pSender, PrintPageEventArgs pEventArgs)
        {
            if (m_Controller != null)
            {
                try
                {
                    var lPrintDocument = pSender as PrintDocument;
                    Document lPrintableDocument = m_DocumentClone;
                    Page lPage = lPrintableDocument.Pages[m_CurrentPrintPage];
                    // Page size comes from the frame's second corner, cast to whole pixels, and
                    // the bitmap is rendered at that size.
                    int lPageWidth = (int)lPage.Frame.Point2.X;
                    int lPageHeight = (int)lPage.Frame.Point2.Y;

                    // Generate the image of this page.
                    var lPageBitmap = (Bitmap)m_Controller.ActiveView.Engine.ToImageEx(lPage, lPageWidth, lPageHeight, lPageWidth, lPageHeight, false);
                    // The page is disposed as soon as it is rendered; each clone index is read
                    // only once per run.
                    lPage.Dispose();

                    // Resize bitmap so it con be printed on available paper size.
                    if (lPageWidth > pEventArgs.MarginBounds.Width)
                    {
                        lPageHeight = lPageHeight * pEventArgs.MarginBounds.Width / lPageWidth;
                        lPageWidth = pEventArgs.MarginBounds.Width;
                    }
                    if (lPageHeight > pEventArgs.MarginBounds.Height)
                    {
                        lPageWidth = lPageWidth * pEventArgs.MarginBounds.Height / lPageHeight;
                        lPageHeight = pEventArgs.MarginBounds.Height;
                    }
                    if (lPageWidth > pEventArgs.MarginBounds.Width)
                    {
                        lPageHeight = lPageHeight * pEventArgs.MarginBounds.Width / lPageWidth;
                        lPageWidth = pEventArgs.MarginBounds.Width;
                    }
                    var lScaledPageBitmap = new Bitmap(lPageWidth, lPageHeight);
                    Graphics lScaledPageGraphics = Graphics.FromImage(lScaledPageBitmap);
                    lScaledPageGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // The white fill makes transparent parts of the page image print as white.
                    lScaledPageGraphics.FillRectangle(Brushes.White, 0, 0, lScaledPageBitmap.Width, lScaledPageBitmap.Height);
                    lScaledPageGraphics.DrawImage(lPageBitmap, new RectangleF(0, 0, lPageWidth, lPageHeight), new RectangleF(0, 0, lPageBitmap.Width, lPageBitmap.Height), GraphicsUnit.Pixel);
                    lScaledPageGraphics.Dispose();

                    pEventArgs.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // Centres the image within the margins using integer division. Example: margin
                    // X 100 and width 800 with a 714-pixel page give a left edge of (800 − 714) /
                    // 2 + 100 = 143.
                    pEventArgs.Graphics.DrawImage(lScaledPageBitmap, new RectangleF((pEventArgs.MarginBounds.Width - lPageWidth) / 2 + pEventArgs.MarginBounds.X, (pEventArgs.MarginBounds.Height - lPageHeight) / 2 + pEventArgs.MarginBounds.Y, lPageWidth, lPageHeight), new RectangleF(0, 0, lPageWidth, lPageHeight), GraphicsUnit.Pixel);

                    // If there are more pages to print, set HasMorePages to true.
                    // Otherwise set m_CurrentPrintPage to 0 and HasMorePages
                    //  to false.
                    m_CurrentPrintPage++;
                    // Example with FromPage 3 and ToPage 4: after the first page the counter is 1
                    // and 3 + 1 > 4 is false, so another page follows; after the second page, 3 +
                    // 2 > 4 ends the job and resets the counter.
                    if (lPrintDocument != null && lPrintDocument.PrinterSettings.FromPage + m_CurrentPrintPage > lPrintDocument.PrinterSettings.ToPage)
                    {
                        pEventArgs.HasMorePages = false;
                        m_CurrentPrintPage = 0;
                    }
                    else
                    {
                        pEventArgs.HasMorePages = true;
                    }

                    lPageBitmap.Dispose();
                    lScaledPageBitmap.Dispose();
                }
                catch (Exception e)
                {
                    ExceptionService.Instance.HandleException("Message", e);
                }
            }
        }
    }
}
