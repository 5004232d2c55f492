/*
 * Builds and runs the drawing tool. The constructor sets the locale, creates the view, initializes
 * the shared service manager with it, fills the document with ten white whiteboard pages followed
 * by one transparent page, and installs a message filter. The manager then listens to the
 * controller as a model listener, swapping the view's page on page changes and tracking unsaved
 * state. It also listens to the hidden application window and to the whiteboard command, closing
 * pop-up toolbars and switching whiteboard mode. Static helpers expose the whiteboard pages,
 * report whether any of them holds content, and reset pen profiles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Runtime.InteropServices;

namespace EldeVel.DrawingTool
{
    /// <summary>
    /// Acts as the controller's model listener. Most IForm members are empty because only page,
    /// model and document changes matter here.
    /// </summary>
    internal sealed class DrawingToolManager : EldeVel.Model.Interface.IForm
    {
        #region Member Variables.
        /// <summary>
        /// The single view, whose Page is replaced on every page change. It must exist before the
        /// service manager is initialized.
        /// </summary>
        private readonly DrawingToolView m_View = null;

        /// <summary>
        /// Hidden DT window in start of application 
        /// </summary>
        private readonly HiddenApplicationWindow m_AppWindow = null;

        /// <summary>
        /// Set once in the constructor and read by ToolbarFormHelper, which forwards touch messages
        /// to this window.
        /// </summary>
        internal static IntPtr ActiveViewHandle { get; private set; }
        #endregion    
        #region Initialize

        public DrawingToolManager()
        {

            //Set current localization
            EldeVel.Localization.Locale.GetInstance().SetLocalization(System.Globalization.CultureInfo.CurrentCulture);
            // The locale is set first so that this title and all later text come from the current
            // culture.
            EldeVel.Utility.MessageBox.DefaultTitle = EldeVel.Localization.Locale.EliteVeltetorSoftware;
            m_View = new DrawingToolView();
            m_View.Initialize(new EldeVel.Controller.AnimationTimer(m_View));
            ActiveViewHandle = m_View.GetViewHandle();
            // The service manager is built around this view and command set, and GetController and
            // GetPersonManager are used only after this call.
            EldeVel.Model.SingletonRepository.ServiceManager.Initialize(
                new ServicesFactory(
                    this.m_View,
                    new EldeVel.DrawingTool.GuiCommands.DTGuiCommands.DrawingToolGuiCommands()
                )
            );
            EldeVel.Model.Interface.IController zController = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
            zController.AddModelChangedListener(this);
            // Zoom stays at 100 because ZoomChanged rejects every other value.
            zController.SetZoom(100);

            //Create handle window
            m_AppWindow = new HiddenApplicationWindow();
            
            //Inits events
            m_AppWindow.Load += OnAppWindowLoad;
            m_AppWindow.Resize += OnAppWindowResize;
            //Initialize mouse persion commands
            EldeVel.Model.Interface.IPerson zMousePerson = EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson();

            //tune commands for pens in drawind tool
            TunePenCommands();
            //subscribe to white board command change
            EldeVel.Model.Interface.IGuiCommand zWBCommand = zMousePerson.GuiCommandManager.GetCommand(EldeVel.Utility.GuiCommandType.WhiteBackground);
            // Toggling the whiteboard command updates manipulation rights and whiteboard mode in
            // OnWBCommandChanged.
            zWBCommand.Changed += OnWBCommandChanged;

            //Document create
            zController.GetDocument().ClearPages();

            //White board page
            Model.Page zWhitePage = null;
            // Indexes 0 to 9 become White_0 to White_9, each with a white background property.
            for (int i = 0; i <= 9; i++)//10
            {
                zWhitePage = new EldeVel.Model.Page(new EldeVel.Model.Property.AbstractPropertySet());
                zWhitePage.Caption = String.Format("White_{0}", i);                
                zWhitePage.Properties.Add(EldeVel.Utility.PropertyTypes.Color_FillColor, new EldeVel.Model.Property.ColorPropertyValue(Color.White));
                zController.GetDocument().AddPage(zWhitePage);
                // Clearing the undo stack after adding leaves each new page with an empty undo
                // history.
                zWhitePage.UndoRedoStack.Clear();
            }

            //Add page for set transparent color by hue.
            zWhitePage = new EldeVel.Model.Page();
            zWhitePage.Caption = "Transparent";
            // Page 10 takes its background colour from GlobalSettings.DTBackgroundColor instead of
            // white. Elsewhere in this class, any index above 9 is treated as outside the
            // whiteboard.
            zWhitePage.BackgroundColor = EldeVel.Configuration.GlobalSettings.DTBackgroundColor;
            zController.GetDocument().AddPage(zWhitePage);
            zWhitePage.UndoRedoStack.Clear();
                        
            //Set current page index to first white board page
            zController.SetCurrentPage(10);

            //Create message filter;
            LayoutManagerMessageFilter zFilter = new LayoutManagerMessageFilter();
            // The filter stays on the application message loop for the life of the process.
            System.Windows.Forms.Application.AddMessageFilter(zFilter);
        }

        /// <summary>
        /// Create top ApplicationContext fro drawing tool.
        /// </summary>
        /// <returns>Application context.</returns>
        public System.Windows.Forms.ApplicationContext CreateApplicationContext()
        {
            // The hidden window is the context's main form, so the message loop ends when that
            // window closes.
            return new System.Windows.Forms.ApplicationContext(m_AppWindow);
        }
        #endregion

        /// <summary>
        /// Model changed event ho handler.
        /// </summary>
        /// <param name="pCommand">Command that was executed.</param>
        public void ModelChanged(EldeVel.Model.Commands.ICommand pCommand)
        {
            EldeVel.Model.Document zDocument = EldeVel.Model.SingletonRepository.ServiceManager.GetController().GetDocument();                      

            // Edits outside the first ten pages clear the document's FileSaved flag, while edits
            // on a whiteboard page clear WhiteBoardGuiCommand.IsWBSaved so the save prompt appears
            // on exit. For example, a stroke on page 3 resets IsWBSaved, and one on page 10 resets
            // FileSaved.
            if (zDocument.Pages.IndexOf(m_View.Page) > 9)
            {
                //Set file saved flag to false
                if (zDocument.FileSaved)
                {
                    zDocument.FileSaved = false;
                }
            }
            else
            {
                // reset wb command for show white board save confirm dialog
                if (GuiCommands.WhiteBoardGuiCommand.IsWBSaved)
                {
                    GuiCommands.WhiteBoardGuiCommand.IsWBSaved = false;
                }
            }
        }

        /// <summary>
        /// Zoom changed. 
        /// </summary>
        /// <param name="pNewZoom">Zoom pNewZoom</param>
        public void ZoomChanged(int pNewZoom)
        {
            if (pNewZoom != 100)
            {
                // Any zoom other than 100 throws, so callers must not change zoom on this view.
                throw new InvalidOperationException("This view is not supports zooms.");
            }            
        }

        /// <summary>
        /// Select changed
        /// </summary>
        /// <param name="pSelection">Selection.</param>
        public void ModelChanged(EldeVel.Model.Selection pSelection)
        {
        }

        /// <summary>
        /// Page index changed.
        /// </summary>
        /// <param name="pSender">Sender.</param>
        /// <param name="pNewPageIndex">Pageindex pNewPageIndex</param>
        /// <param name="pOldPageIndex">Page pOldPageIndex</param>
        public void PageIndexChanged(object pSender, int pNewPageIndex, int pOldPageIndex)
        {
            EldeVel.Model.Interface.IController controller = EldeVel.Model.SingletonRepository.ServiceManager.GetController();

            //force close toolbars
            ForceCloseTextToolBarsInWBMode();

            //Remove selection items.
            m_View.GetSelection().Clear();

            // Toolbars are closed and the selection emptied before the view switches page, so no
            // pop-up or selected object from the old page remains. pNewPageIndex must be a valid
            // index into Pages.
            m_View.Page = controller.GetDocument().Pages[pNewPageIndex];
            controller.CheckZoom();
        }

        public void CheckVideoMenu(EldeVel.Model.Selection pSelection)
        {
        }
        #region Not Used Methods

        /// <summary>
        /// View rect Changed
        /// </summary>
        /// <param name="pOwner">Owner.</param>
        /// <param name="pNewRect">Old Rectangle</param>
        public void ViewRectangleChangedListener(object pOwner, System.Drawing.RectangleF pNewRect)
        {
        }

        /// <summary>
        /// Drop from other presenter.
        /// </summary>
        /// <param name="pSender">Sender.</param>
        /// <param name="pFromPage">Page pFromPage</param>
        public void DropFromOtherPresenter(object pSender, EldeVel.Model.Page pFromPage)
        {
        }
        #endregion

        /// <summary>
        /// Zoom options changed. This method is called when Zoom options in config file changed.
        /// </summary>
        public void ZoomOptionsChanged()
        {
        }
        
        /// <summary>
        /// Enable to Load drow doc in here
        /// </summary>
        /// <param name="pSender">Sender.</param>
        /// <param name="pDocument">Loaded document.</param>
        public void DocumentLoaded(object pSender, EldeVel.Model.Document pDocument)
        {
            EldeVel.Model.Interface.IController zController = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
            // A loaded document replaces the current one and opens at index 0.
            zController.SetDocument(pDocument, 0);
            this.m_View.Update();
        }


        /// <summary>
        /// Resets the current index of the mouse person's black, blue, red and green pen profiles
        /// to 0.
        /// </summary>
        public static void TunePenCommands()
        {
            EldeVel.Model.Interface.IPersonProfile personProfile = EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().Profile;
            personProfile.BlackPenProfile.CurrentIndex = 0;
            personProfile.BluePenProfile.CurrentIndex = 0;
            personProfile.RedPenProfile.CurrentIndex = 0;
            personProfile.GreenPenProfile.CurrentIndex = 0;
        }

        public static IList<Model.Page> GetWhiteBoardPages()
        {
            const int NumberOfPagesInWB = 10;
            EldeVel.Model.Interface.IController zController = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
            IList<Model.Page> zAllPages = zController.GetDocument().Pages;
            List<Model.Page> zResult = new List<Model.Page>();
            // Takes at most the first ten pages. For example, a document with eleven pages gives
            // ten and one with four gives four. The returned list is read-only.
            for (int i = 0, count = Math.Min(zAllPages.Count, NumberOfPagesInWB); i < count; ++i)
            {
                zResult.Add(zAllPages[i]);
            }
            return new System.Collections.ObjectModel.ReadOnlyCollection<Model.Page>(zResult);
        }

        public static bool IsWBContainsObjects()
        {
            IList<Model.Page> zWBPages = GetWhiteBoardPages();
            foreach (var zPage in zWBPages)
            {
                // A page counts as empty only when it has no objects, a white background by ARGB
                // value and no background image. The first page that is not empty returns true,
                // and a document with no pages gives false.
                if (zPage.Count <= 0)
                {
                    Color zColor = zPage.BackgroundColor;
                    // Comparing ToArgb values matches any fully opaque white, however the Color
                    // was created.
                    if (zColor.ToArgb() == Color.White.ToArgb() && zPage.BackgroundImageSource == null)
                    {
                        continue;
                    }
                }
                return true;
            }
            return false;
        }

        #region Event handlers

        private void OnAppWindowResize(object pSender, EventArgs pEventArgs)
        {
            // Minimizing the hidden window closes any open pop-up toolbars.
            if (m_AppWindow.WindowState == System.Windows.Forms.FormWindowState.Minimized)
            {
                ForceCloseTextToolBarsInWBMode();
            }
        }

        ///<summary>
        /// handler hide/show toolbars 
        ///</summary>
        void OnWBCommandChanged(object pSender, EventArgs pEventArgs)
        {
            // Only checkable commands are handled. Their Checked state sets both whether
            // manipulations are allowed and whether the view is in whiteboard mode.
            EldeVel.Controller.CommonGuiCommands.Base.AbstractGuiCheckableCommand zCommand = pSender as EldeVel.Controller.CommonGuiCommands.Base.AbstractGuiCheckableCommand;
            if (zCommand != null)
            {
                //force change flag alowing manipulations
                EldeVel.Model.Interface.IController zController = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
                if (zController != null)
                {
                    zController.IsManipulationsAllowed = zCommand.Checked;
                }

                //force close toolbars
                ForceCloseTextToolBarsInWBMode();

                //deselect selected objects
                m_View.ClearSelection();

                //force change state, page or model (if selected page state needs change)
                //switch to wb mode if need
                m_View.IsWBMode = zCommand.Checked;
            }
        }

        ///<summary>
        /// force close popuptool
        ///</summary>        
        private static void ForceCloseTextToolBarsInWBMode()
        {
            List<Model.Dialogs.PopUpTool> zToolBars = new List<Model.Dialogs.PopUpTool>();
            System.Windows.Forms.FormCollection zAll = System.Windows.Forms.Application.OpenForms;
            foreach (System.Windows.Forms.Form zForm in zAll)
            {
                Model.Dialogs.PopUpTool zPopuptool = zForm as Model.Dialogs.PopUpTool;
                if (zPopuptool != null && zPopuptool.Visible)
                {
                    zToolBars.Add(zPopuptool);
                }
            }
            // Visible toolbars are gathered first and closed afterwards, because closing a form
            // removes it from OpenForms, and that collection must not change while it is being
            // enumerated.
            foreach (var zPopuptool in zToolBars)
            {
                zPopuptool.Close();
            }
        }

        /// <summary>
        /// On app window load evnet handler
        /// </summary>
        /// <param name="pSender">Sender</param>
        /// <param name="pEventArgs">Event arguments</param>
        void OnAppWindowLoad(object pSender, EventArgs pEventArgs)
        {
            // The window handle exists once Load fires, so it can serve as owner for message boxes
            // before the view is shown.
            EldeVel.Utility.MessageBox.Owner = m_AppWindow.Handle;
            m_View.Show();
            // The tool palette's Win32 handle is only available after its source is initialized,
            // so registration waits for that event.
            EldeVel.Model.SingletonRepository.ServiceManager.GetToolPalettesForm().AddSourceInitializedHandler(ToolPalettesForm_SourceInitialized);  
        }

        private void ToolPalettesForm_SourceInitialized(object pSender, EventArgs pEventArgs)
        {
            System.Windows.Interop.WindowInteropHelper zWindowsInfo = new System.Windows.Interop.WindowInteropHelper(EldeVel.Model.SingletonRepository.ServiceManager.GetToolPalettesForm().Window);
            System.Windows.Interop.HwndSource zHwndSource = System.Windows.Interop.HwndSource.FromHwnd(zWindowsInfo.Handle);
            // FromHwnd gives null when the handle does not belong to a WPF source, and that case
            // is treated as fatal.
            if (zHwndSource == null)
            {
                throw new InvalidOperationException("Unable to get win32 handle for wpf form.");
            }

            // The handle is registered with the window register as the tool palette and is also
            // stored on the palette form itself.
            WindowsRegister.Instance.RegisterWindow(EldeVel.Utility.LayoutManager.LayoutWindowType.ToolPalette, new HandleRef(EldeVel.Model.SingletonRepository.ServiceManager.GetToolPalettesForm(), zHwndSource.Handle));
            EldeVel.Model.SingletonRepository.ServiceManager.GetToolPalettesForm().Win32Handle = zHwndSource.Handle;

            // Set DT mode for TP to turn off tooltips.
            EldeVel.Model.SingletonRepository.ServiceManager.GetToolPalettesForm().SetIsDrawingToolMode(true);            
        }

        #endregion              
   }
}
