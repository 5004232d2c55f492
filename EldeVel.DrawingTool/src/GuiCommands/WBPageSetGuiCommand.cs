/*
 * Lets the user pick a background colour or picture for whiteboard pages through a modal
 * WBPageSetting dialog, then applies the choice to pages as a ModifyPageCommand. Execute pauses
 * the current page's media, opens the dialog in a remembered folder, and on OK hands the dialog to
 * ApplyChanges. ApplyChanges picks either every page whose caption starts with White_ or only the
 * current page. ApplyChangesToPage works out each page's size and runs the command through
 * CommandManager. The folder last used in the dialog is kept in a static field, so all instances
 * share it.
 */
#region using

using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Commands.Dialogs;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using PWB_GuiCommands = EldeVel.Localization.Locale;

#endregion

namespace EldeVel.DrawingTool.GuiCommands
{
    sealed class WBPageSetGuiCommand : AbstractGuiCommand
    {

        #region Private Fields
        private readonly IController m_Controller;

        /// <summary>
        /// Shared by every instance, so the next dialog opens where the last one ended; Execute
        /// resets it when it is empty or no longer exists on disk.
        /// </summary>
        private static String initialDirectory;

        #endregion
        #region Constructor

        public WBPageSetGuiCommand(IPerson pPerson, IController pController)
            : base (pPerson,GuiCommandType.WBPageSetting,PWB_GuiCommands.PictureFile)
        {
            // Failing here at construction means the rest of the class can use m_Controller
            // without checking it.
            if (pController == null)
            {
                throw new ArgumentNullException("pController",
                   "pController can not be a null reference");
            }

            m_Controller = pController;
        }

        private void ApplyChanges(WBPageSetting pageSettings)
        {
            // AllPageSetFlg spreads one setting over every page whose caption begins with White_,
            // and other pages stay untouched; without it only the page shown now is changed.
            if (pageSettings.AllPageSetFlg)
            {
                foreach (Page page in this.m_Controller.GetDocument().Pages)
                {
                    if (page.Caption.StartsWith("White_"))
                    {
                        this.ApplyChangesToPage(page, pageSettings);
                    }
                }
            }
            else
            {
                this.ApplyChangesToPage(this.m_Controller.GetCurrentPage(), pageSettings);
            }            
        }


        private void ApplyChangesToPage(Page page, WBPageSetting pageSettings)
        {
            Size newsize;
            // The loaded document size is kept only when it is larger than the active view in both
            // width and height; every other case takes the view size. Example: loaded 1920x1080
            // with a 1280x720 view gives 1920x1080, while loaded 1920x600 with the same view gives
            // 1280x720.
            if (page.Document.LoadPwbDataSize.Width > this.m_Controller.ActiveView.Size.Width && page.Document.LoadPwbDataSize.Height > this.m_Controller.ActiveView.Size.Height)
            {
                newsize = new Size(page.Document.LoadPwbDataSize.Width, page.Document.LoadPwbDataSize.Height);
            }
            else if(page.Document.LoadPwbDataSize.Width < this.m_Controller.ActiveView.Size.Width && page.Document.LoadPwbDataSize.Height < this.m_Controller.ActiveView.Size.Height)
            {
                 newsize = new Size(this.m_Controller.ActiveView.Size.Width, this.m_Controller.ActiveView.Size.Height);
                
            }
            else
            {
                 newsize =new Size(this.m_Controller.ActiveView.Size.Width, this.m_Controller.ActiveView.Size.Height);
             
            }
                // The page's own caption is passed back, so only size, colour and background image
                // come from the dialog.
                ModifyPageCommand.ModifyPageArgument modifyInfo = new ModifyPageCommand.ModifyPageArgument(
                                                                                             newsize,
                                                                                             page.Caption,
                                                                                             pageSettings.PageSetColor,
                                                                                             pageSettings.BackGroundImageSource);
                ICommand modifyCommand = new ModifyPageCommand(page);

                // The page is changed by executing the command through the shared CommandManager
                // with the controller, not by setting page fields here.
                CommandManager.Instance.ExecuteCommand(modifyCommand, modifyInfo, this.m_Controller);
        }
        #endregion
        #region IGuiCommand Members
        public override void Execute()
        {
            // Media on the current page stays stopped while the modal dialog is open. The matching
            // resume below runs even after an exception, because the catch does not rethrow.
            this.m_Controller.StopCurPageMedia();
            string fileName = String.Empty;
            try
            {
                // Fallback order: the remembered folder, else Gallery under the user's Personal
                // folder, else My Pictures.
                if (string.IsNullOrEmpty(initialDirectory) || !System.IO.Directory.Exists(initialDirectory))
                {
                    initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\elite Veltetor book\Gallery";
                    if (!System.IO.Directory.Exists(initialDirectory))
                    {
                        initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                    }
                }

                WBPageSetting pageSetting = new WBPageSetting(this.m_Controller.GetCurrentPage(), this.m_Controller.ActiveView, initialDirectory);
                pageSetting.TopMost = true;
                pageSetting.StartPosition = FormStartPosition.CenterScreen;

                DialogResult result = pageSetting.ShowDialog();
                // Read back before the result is checked, so the folder is remembered even when
                // the user cancels.
                initialDirectory = pageSetting.MyInitialDirectory;

                if (result == DialogResult.OK)
                {
                    this.ApplyChanges(pageSetting);
                }              

            }
            catch (Exception exc)
            {
                ExceptionService.Instance.HandleException(String.Format("Unable to load picture '{0}'.", fileName),
                                                          exc);
            }
            this.m_Controller.ResumeCurPageMedia();
            // Redraws after every run, whether or not anything was applied.
            this.m_Controller.ActiveView.UpdateView();
        }
        #endregion
    }
}
