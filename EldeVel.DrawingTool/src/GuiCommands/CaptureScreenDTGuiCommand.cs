/*
 * Takes a screenshot, asks the user for a target file and what to do if that file already exists,
 * then saves the image without blocking Execute. SaveImageAsync starts a worker thread that
 * marshals SaveImage onto the thread of the form owning the active view through Invoke, and
 * disposes the image once that call returns. IsCapturing is a static flag that is raised while
 * Execute runs. m_lastFilterIndex carries the chosen file-type filter over to the next capture.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DrawingTool.GuiCommands.Utilities;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    internal sealed class CaptureScreenDTGuiCommand :
        AbstractGuiCommand
    {
        /// <summary>
        /// Static, so all instances share it; Execute sets it to true first and back to false as
        /// its last step.
        /// </summary>
        public static bool IsCapturing;
        private readonly IController m_Controller;
        /// <summary>
        /// Starts at 0 and is passed to the save dialog helper; after each accepted save it is
        /// recomputed from the chosen file's extension.
        /// </summary>
        private int m_lastFilterIndex;   
        private readonly Screenshoter m_screenshoter;
        /// <summary>
        /// Reassigned on every SaveImageAsync call and handed to Invoke as the method to run on the
        /// form's thread.
        /// </summary>
        private SaveImageDelegate saveImageDelegate;

        public CaptureScreenDTGuiCommand(IController controller, IPerson pPerson)
            : base(pPerson, GuiCommandType.CaptureScreenDT, Locale.DTCapture)
        {
            m_lastFilterIndex = 0;
            m_screenshoter = new Screenshoter(controller);
            m_Controller = controller;
        }

        #region Methods

        // делегат для сохранения
        private delegate void SaveImageDelegate(Image pImage, string pFullFileName, FileMode pOverwriteMode);

        // сохранение скриншотов
        private void SaveImageAsync(Image pImage, string pFullFileName, FileMode pOverwriteMode)
        {
            saveImageDelegate = SaveImage;
            // Invoke blocks the worker until SaveImage has finished on the form's thread, so the
            // finally disposes the image only after the save completed or threw.
            var thread = new Thread(() =>
            {
                try
                {
                    m_Controller.ActiveView.GetControl().FindForm().Invoke(saveImageDelegate, pImage, pFullFileName, pOverwriteMode);
                }
                finally
                {
                    pImage.Dispose();
                }
            });
            
            // The thread is not joined, so Execute can return before the file is written.
            thread.Start();
        }

        // сохранение скриншотов 
        private static void SaveImage(Image pImage, string pFullFileName, FileMode pOverwriteMode)
        {
            
            // The name is passed by ref, so this call may change pFullFileName before it is used
            // for saving and in the error message below.
            ImageFormat imageFormat = ImageSave.GetImageFormat(ref pFullFileName);
            TTProperties tTProperties = TTConfigManager.Instance().GetProperties();
            IEBProperties propertyBag = EBConfigManager.Instance().GetProperties();
            // Only access and I/O failures are reported to the user here; any other exception
            // propagates out through Invoke.
            try
            {
                ImageSave.SaveImage(pFullFileName, pImage, imageFormat, pOverwriteMode,
                                    propertyBag.TempDirectory, tTProperties.JPEGCompression,
                                    tTProperties.TIFFCompression);
            }
            catch (UnauthorizedAccessException)
            {
                EldeVel.Utility.MessageBox.ShowOKError(Locale.Nfolderaccessden.Replace("*FILE NAME*", Path.GetDirectoryName(pFullFileName)));
            }
            catch (IOException)
            {
                EldeVel.Utility.MessageBox.ShowOKError(Locale.Ffailfulldisk);
            }
        }

        /// <summary>
        /// Function to determinate what we should to do when the same file already exists.
        /// </summary>
        /// <param name="pFullFileName"></param>
        /// <returns></returns>
        private static FileMode DeterminateOverrideMode(string pFullFileName)
        {
            // For TIFF targets the prompt names the file, and for other formats a generic rewrite
            // confirmation is shown; Execute treats (FileMode)(-1) from this method as "do not
            // save".
            string existsMessage = ImageSave.IsFileTiff(pFullFileName)
                                 ? Locale.Fexportexistadd.Replace("*FILE NAME*", pFullFileName)
                                 : Locale.WhiteBackgroundRewriteConfirmMsg;
            FileMode mode = Utility.DeterminateOverrideMode(pFullFileName, existsMessage);
            return mode;
        }

        public override void Execute()
        {
            IsCapturing = true;
           
            // From here on Execute owns the image, so it must either pass it to SaveImageAsync or
            // dispose it.
            var bitmap = (Image)m_screenshoter.GetScreenShot(true);
            
            string folder = Utility.GetSaveFolder();
            string name = ImageSave.MakeSaveDialogFileName("PBCap", folder);
            string fullFileName = Utility.GetFileName(folder, name, null, m_lastFilterIndex, Person);

            // True when the dialog returned a non-empty name; a null or empty result skips saving
            // and leads straight to disposal.
            var isFilelNameEmpty = !(string.IsNullOrEmpty(fullFileName));
            if (isFilelNameEmpty)
            {
                FileMode overrideMode = DeterminateOverrideMode(fullFileName);
                if (overrideMode != (FileMode)(-1))
                {
                    m_lastFilterIndex = Utility.GetFilterIndexByFileExt(fullFileName);
                    SaveImageAsync(bitmap, fullFileName, overrideMode);
                    // Nulling the local hands ownership to the worker thread, so the Dispose below
                    // cannot release an image that is still being saved.
                    bitmap = null;
                }
            }
            if (bitmap != null)
                bitmap.Dispose();
            // Pending window messages are processed before the capture flag is cleared.
            System.Windows.Forms.Application.DoEvents();
            IsCapturing = false;
        }

        #endregion
    }
}
