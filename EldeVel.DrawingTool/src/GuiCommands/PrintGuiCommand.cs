/*
 * Prints a screenshot taken through Screenshoter as a single landscape page. Execute captures the
 * bitmap, calls PrintScreenshot and then disposes the bitmap, holding the static IsPrinting flag
 * true throughout. The flag is cleared on success and in the catch. PrintScreenshot builds a
 * one-page PrintDocument, shows a print dialog whose owner depends on the tool palette, the hidden
 * app window and the text direction, and prints if the user confirms. While Print runs,
 * OnPrintPage scales the stored bitmap to fit the page and centres it.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DrawingTool.GuiCommands.Utilities;
using EldeVel.Localization;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using EldeVel.Utility.Logger;

namespace EldeVel.DrawingTool.GuiCommands
{
    internal sealed class PrintGuiCommand : AbstractGuiCommand
    {
        /// <summary>
        /// Static, so it is shared by every instance; it is true from the start of Execute until
        /// Execute finishes or catches an exception.
        /// </summary>
        public static bool IsPrinting;
        private readonly Screenshoter m_screenshoter;
        private Bitmap m_screenshotBitmap;

        public PrintGuiCommand(IController controller, IPerson pPerson) : base(pPerson, GuiCommandType.Print,
            Locale.DTPrint)
        {
            m_screenshoter = new Screenshoter(controller);
        }

        public override void Execute()
        {
            IsPrinting = true;

            try
            {
                // OnPrintPage reads this field while Print runs inside PrintScreenshot, so it is
                // assigned before that call and disposed only after it returns.
                m_screenshotBitmap = m_screenshoter.GetScreenShot(false);
                PrintScreenshot();
                m_screenshotBitmap.Dispose();
                m_screenshotBitmap = null;

                IsPrinting = false;
            }
            catch (Exception e)
            {
                EldeVelLogManager.Logger.LogError("Incorrect work of PrintGuiCommand in DT" + e);
                ExceptionService.Instance.HandleException("Message", e);
                IsPrinting = false;
            }
        }

        private void PrintScreenshot()
        {
            var pd = new PrintDocument();
            pd.PrintPage += OnPrintPage;
            // The page range is fixed at 1 to 1, and the dialog's page options are turned off
            // below, because OnPrintPage always reports no further pages.
            pd.PrinterSettings.MinimumPage = 1;
            pd.PrinterSettings.MaximumPage = 1;
            pd.PrinterSettings.FromPage = 1;
            pd.PrinterSettings.ToPage = 1;
            pd.DefaultPageSettings.Landscape = true;
            // Swapping in StandardPrintController prints without the progress dialog.
            if (pd.PrintController is PrintControllerWithStatusDialog)
            {
                pd.PrintController = new StandardPrintController();
            }
            var dlg = new PrintDialog
                          {
                              AllowPrintToFile = false,
                              AllowSelection = false,
                              AllowSomePages = false,
                              PrintToFile = false,
                              ShowNetwork = true,
                              ShowHelp = false,
                              Document = pd
                          };
            IToolPalette toolPalette = ServiceManager.GetToolPalettesForm().GetPersonToolPalette(Person.PersonID);
            DialogResult res;
            // With a palette for this person, a hidden app window and left-to-right text, that
            // window owns the dialog. A CommonDialogRelocator, built from the Print button's
            // rectangle and the palette's available area, exists only for the duration of the
            // using block.
            if (toolPalette != null && ServiceManager.GetWindowsRegister() != null && 
                ServiceManager.GetWindowsRegister().GetHiddenAppWindow() != null && !Locale.IsRightToLeft)
            {
                using (
                    new CommonDialogRelocator(
                        ServiceManager.GetWindowsRegister().GetHiddenAppWindow().Handle,
                        toolPalette.GetButtonRect(Type), toolPalette.AvailableAreaRounded))
                {
                    res = dlg.ShowDialog(ServiceManager.GetWindowsRegister().GetHiddenAppWindow());
                }
            }
            else
            {
                if (Locale.IsRightToLeft)
                {
                    // use this ugly code in order to open the print dialog in RTL mode
                    using (var f = new Form
                        { RightToLeft = RightToLeft.Yes, RightToLeftLayout = true, TopMost = true })
                    {
                        res = dlg.ShowDialog(f);
                    }
                }
                else
                {
                    res = dlg.ShowDialog();
                }
            }

            if (res == DialogResult.OK)
            {
                // Nothing is printed on a 64-bit OS when the lowercased printer name contains "
                // xps " with a space on each side. In every other case the document, which now
                // carries the dialog's printer choice, is printed.
                if (!dlg.PrinterSettings.PrinterName.ToLower().Contains(" xps ") || 
                    !OSVersion.Is64BitOperatingSystem()) //workaround for fix undocumented problem with XPS printer on 64-bit Windowses
                {
                    pd = dlg.Document;
                    try
                    {
                        pd.Print();
                    }
                    catch (Exception ex)
                    {
                        // Print errors are logged, with the native code appended for a
                        // Win32Exception, and are not rethrown, so Execute still disposes the
                        // bitmap.
                        var win32Exception = ex as System.ComponentModel.Win32Exception;
                        EldeVelLogManager.Logger.LogError("printDoc.Print()!!!" + ex +
                                                            (win32Exception != null
                                                                 ? win32Exception.NativeErrorCode.ToString()
                                                                 : string.Empty));
                    }
                }
            }
        }

        private void OnPrintPage(object pSender, PrintPageEventArgs pEventArgs)
        {
            try
            {
                Rectangle scBounds = Screen.PrimaryScreen.Bounds;
                const float PosX = 0.0f;
                const float PosY = 0.0f;
                // Width and height of PrintableArea are swapped when the page is landscape, which
                // is set as the default above.
                var printableArea = new RectangleF(PosX, PosY,
                                                   pEventArgs.PageSettings.Landscape
                                                       ? pEventArgs.PageSettings.PrintableArea.Height
                                                       : pEventArgs.PageSettings.PrintableArea.Width,
                                                   pEventArgs.PageSettings.Landscape
                                                       ? pEventArgs.PageSettings.PrintableArea.Width
                                                       : pEventArgs.PageSettings.PrintableArea.Height);

                int newWidth = scBounds.Width;
                int newHeight = scBounds.Height;

                // Fits the primary screen's size into the area while keeping its aspect ratio:
                // first by width, then by height, then by width again. Example: screen 1920x1080,
                // area 1050x800: the height becomes 1080*1050/1920 = 590 after truncation and the
                // width becomes 1050; 590 fits within 800, so neither later step changes anything.
                if (newWidth > printableArea.Width)
                {
                    newHeight = (int)(newHeight*printableArea.Width/newWidth);
                    newWidth = (int)printableArea.Width;
                }

                if (newHeight > printableArea.Height)
                {
                    newWidth = (int)(newWidth*printableArea.Height/newHeight);
                    newHeight = (int)printableArea.Height;
                }

                // if still new width is above the width of the page
                if (newWidth > printableArea.Width)
                {
                    newHeight = (int)(newHeight*printableArea.Width/newWidth);
                    newWidth = (int)printableArea.Width;
                }
                pEventArgs.Graphics.InterpolationMode =
                    System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // Centres the image on the page: in the example, x = (1050 - 1050)/2 = 0 and y =
                // (800 - 590)/2 = 105.
                var printRect = new Rectangle((int)((printableArea.Width - newWidth)/2),
                                              (int)((printableArea.Height - newHeight)/2),
                                              newWidth, newHeight);
                EldeVelLogManager.Logger.LogInfo("OnPrintPage: Rectangle - " + printRect + " Bounds - " + scBounds);
                // The source rectangle is the primary screen's bounds in pixels, and that region
                // of the bitmap is scaled into printRect.
                pEventArgs.Graphics.DrawImage(m_screenshotBitmap, printRect, scBounds, GraphicsUnit.Pixel);
                pEventArgs.HasMorePages = false;
            }
            catch (Exception ex)
            {
                // Failures go to ExceptionService rather than propagating out of the PrintPage
                // handler.
                ExceptionService.Instance.HandleException("Print from Drawing Tool failed", ex);
            }
        }
    }
}
