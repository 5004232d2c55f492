/*
 * Builds the two right-click menus of the page editor, one for selected objects and one for an
 * empty page, and links each item to a command looked up from the GUI command manager. Click and
 * Enter handlers on the left and right page views and their border panels move focus between the
 * two views, and stop running pointer actions when the active view changes. Zoom values are kept
 * per view in DSModeZoomHash and sent to the zoom menu listeners, and resize handlers recompute
 * zoom and re-centre the pages. Model change handlers refresh the controls, keep the scroll
 * position steady while a changed page is re-centred, and clear the document's saved flag, raising
 * OnFileModified.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Utility;
using EldeVel.View;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Controller;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.Settings;
using EldeVel.Localization;
using EldeVel.Model.SingletonRepository;
using EldeVel.Properties;
using EldeVel.Controller.CommonGuiCommands.Base;
using Win32Interop;
using Resources = EldeVel.Properties.Resources;
#endregion

namespace EldeVel
{
    /// <summary>
    /// Summary description for MainControl.
    /// </summary>
    public partial class MainControl : UserControl, IPointerActionListener, IDragDropListener, IForm
    {
        #region Initialize context menues

        #region Create context menu with selections

        /// <summary>
        /// Initialize context menu with selection
        /// </summary>
        private void InitializeMenuFigureProp()
        {
            // Every command in the selection menu is fetched by GuiCommandType from this manager
            // and handed to the IconMenuItem that shows it.
            IGuiCommandManager xcommandManger =GetGuiManager();            
            // A single ContextMenu instance is given to both page views. Enabling an item or
            // changing its text for one view therefore also shows in the other.
            ContextMenu menuWithSelection = new ContextMenu();
            graphicsViewLeft.SelectionMenu = menuWithSelection;
            graphicsViewRight.SelectionMenu = menuWithSelection;

            #region Cut, Copy, Paste, Delete

            // The first number given to IconMenuItem matches the position the item ends up at in
            // its parent menu. Cut, Copy, Paste and Delete are 0 to 3, and the numbering continues
            // through the plain items' Index values: the separator is 4 and Recognize is 5.
            IconMenuItem cut = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.Cut), 0, false, xcommandManger.GetCommand(GuiCommandType.Cut));
            IconMenuItem copy = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.Copy), 1, false, xcommandManger.GetCommand(GuiCommandType.Copy));

            IconMenuItem paste = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.Paste),
                2, false, xcommandManger.GetCommand(GuiCommandType.Paste));

            IconMenuItem delete = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.Delete), 3, true, xcommandManger.GetCommand(GuiCommandType.Delete));

            // Each icon resource is turned into a bitmap twice. Icon.ToBitmap returns a new bitmap
            // on each call, so the normal Image and the greyed ImageGrey made by MakeDisabledImage
            // are separate objects.
            cut.Image = Resources.cut_sm.ToBitmap();
            cut.ImageGrey = ImagesHelper.MakeDisabledImage(Resources.cut_sm.ToBitmap());
            copy.Image = Resources.copy_sm.ToBitmap();
            copy.ImageGrey = ImagesHelper.MakeDisabledImage(Resources.copy_sm.ToBitmap());
            paste.Image = Resources.paste_sm.ToBitmap();
            paste.ImageGrey = ImagesHelper.MakeDisabledImage(Resources.paste_sm.ToBitmap());
            delete.Image = Resources.delete_sm.ToBitmap();
            delete.ImageGrey = ImagesHelper.MakeDisabledImage(Resources.delete_sm.ToBitmap());
            #endregion

            // Windows Forms draws a plain MenuItem whose text is "-" as a separator line. Its
            // Index of 4 keeps the running position after Delete.
            MenuItem objectContextMenuSeparator1 = new MenuItem("-");
            objectContextMenuSeparator1.Index = 4;

            //="Recognize"
            menuItemRecognize = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.Recognize));
            // menuItemRecognize is a field rather than a local, so other members can reach it
            // after the menu is built. Unlike the command-backed items, it runs menuRecognizeClick
            // through its Click event.
            menuItemRecognize.Index = 5;
            menuItemRecognize.Click +=  menuRecognizeClick;

            // The languages item is also kept in a field. It gets no click handler and no
            // sub-items here. menuRecognazeLangClick picks a culture from the Index of whichever
            // item raises it.
            menuItemRecognitionLanguages = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.RecognizeLang));
            menuItemRecognitionLanguages.Index = 6;            

            // This separator is kept in a field so that other members can reach it.
            objectContextMenuSeparator2 = new MenuItem("-");
            objectContextMenuSeparator2.Index = 7;

            #region Order

            // Order, Flip and Lock are parent items with no command of their own. Only their
            // sub-items carry commands.
            IconMenuItem order = new IconMenuItem(Locale.RemoveAmps(Locale.Order));
            order.Index = 8;

            IconMenuItem bringToFront = new IconMenuItem(Locale.RemoveAmps(Locale.BringToFront), 0, true,
                                                xcommandManger.GetCommand(GuiCommandType.FormatOrderToFront));
            
            IconMenuItem sendToBack = new IconMenuItem(Locale.RemoveAmps(Locale.SendToBack), 1, true,
                                            xcommandManger.GetCommand(GuiCommandType.FormatOrderToBack));
            
            IconMenuItem bringToForward = new IconMenuItem(Locale.RemoveAmps(Locale.BringToForward), 2, true,
                                            xcommandManger.GetCommand(GuiCommandType.OrderStepToFront));
            
            IconMenuItem sendBackward = new IconMenuItem(Locale.RemoveAmps(Locale.SendBackward), 3, true,
                                            xcommandManger.GetCommand(GuiCommandType.FormatOrderStepToBack));

            // The four ordering commands become the Order submenu in the order front, back,
            // forward, backward.
            order.MenuItems.AddRange(new IconMenuItem[] { bringToFront, sendToBack, bringToForward, sendBackward });
            
            #endregion

            #region Flip
            
            // Flip sits at position 9. Its two sub-items are horizontal at 0 and vertical at 1.
            IconMenuItem flipMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.Flip));
            flipMenuItem.Index = 9;

            IconMenuItem flipHorizontalMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.RightLeft), 0, true,
                                            xcommandManger.GetCommand(GuiCommandType.FormatFlipHorizontal));
            
            IconMenuItem flipVerticalMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.UpDown), 1, true,
                                            xcommandManger.GetCommand(GuiCommandType.FlipVertical));

            flipMenuItem.MenuItems.AddRange(new IconMenuItem[] { flipHorizontalMenuItem, flipVerticalMenuItem });
            #endregion

            #region Lock
            IconMenuItem lockMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.Lock));
            lockMenuItem.Index = 10;

            // The lock choices use a longer IconMenuItem overload that takes two numbers. For each
            // item, both numbers equal its position 0 to 3 in the Lock submenu.
            IconMenuItem unlockMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.Unlock), 0, 0, true, false, true,
                                            xcommandManger.GetCommand(GuiCommandType.LOCK));
            
            IconMenuItem lockInPlaceMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.LockInPlace), 1, 1, true, false, true,
                                            xcommandManger.GetCommand(GuiCommandType.FormatFixLockInPlace));
            
            IconMenuItem moveLockMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.AllowMove), 2, 2, true, false, true,
                                            xcommandManger.GetCommand(GuiCommandType.FormatFixAllowMove));
            
            IconMenuItem moveRotateMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.AllowMoveAndRotate), 3, 3, true, false, true,
                                            xcommandManger.GetCommand(GuiCommandType.FormatFixAllowMoveAndRotate));

            // PaintDotInMenu is set on all four lock choices alike. No other item in this menu
            // sets it.
            unlockMenuItem.PaintDotInMenu = true;
            lockInPlaceMenuItem.PaintDotInMenu = true;
            moveLockMenuItem.PaintDotInMenu = true;
            moveRotateMenuItem.PaintDotInMenu = true;

            lockMenuItem.MenuItems.AddRange(new IconMenuItem[] { unlockMenuItem, lockInPlaceMenuItem, moveLockMenuItem, moveRotateMenuItem });
            #endregion

            #region Shade
            // A static helper builds the shade submenu and needs only the command manager. The
            // Index is set here so that the submenu lands at position 11, right after Lock.
            IconMenuItem shadeMenuItem =  CreateShadeContextMenuItem(xcommandManger);
            shadeMenuItem.Index = 11;
            #endregion

            MenuItem objectContextMenuSeparator3 = new MenuItem("-");
            objectContextMenuSeparator3.Index = 12;

            #region Group
            // Group and Ungroup take positions 13 and 14, after the separator at 12. Link follows
            // at 16, after the separator at 15.
            IconMenuItem groupMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.Group), 13, true,
                                            xcommandManger.GetCommand(GuiCommandType.Group));

            IconMenuItem ungroupMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.Ungroup), 14, true,
                                            xcommandManger.GetCommand(GuiCommandType.Ungroup));

            MenuItem objectContextMenuSeparator4 = new MenuItem("-");
            objectContextMenuSeparator4.Index = 15;

            IconMenuItem linkMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.Link), 16, true,
                                            xcommandManger.GetCommand(GuiCommandType.Link));
            #endregion

            MenuItem objectContextMenuSeparator5 = new MenuItem("-");
            objectContextMenuSeparator5.Index = 17;

            // The media parent takes a plain localized string, while most other items pass theirs
            // through RemoveAmps or RemoveAccelerationKeys first. Its children are five playback
            // items at 0 to 4, a separator at 5 and the loop item at 6.
            IconMenuItem objectContextMenuTPF = new IconMenuItem(Locale.TpfMediaContext);
            IconMenuItem objectContextMenuTPFPlay = new IconMenuItem(Locale.TpfPlay, 0, false,
                                            xcommandManger.GetCommand(GuiCommandType.MediaPlay));
            IconMenuItem objectContextMenuTPFPause = new IconMenuItem(Locale.TpfPause, 1, false,
                                            xcommandManger.GetCommand(GuiCommandType.MediaPause));
            IconMenuItem objectContextMenuTPFStop = new IconMenuItem(Locale.TpfStop, 2, false,
                                            xcommandManger.GetCommand(GuiCommandType.SelectedMediaStop));
            IconMenuItem objectContextMenuTPFBackward = new IconMenuItem(Locale.TpfBackward, 3, false,
                                            xcommandManger.GetCommand(GuiCommandType.TpfBackward));
            IconMenuItem objectContextMenuTPFForward = new IconMenuItem(Locale.TpfForward, 4, false,
                                            xcommandManger.GetCommand(GuiCommandType.TpfForward));
            MenuItem objectContextMenuTPFSeperator1 = new MenuItem("-");
            objectContextMenuTPFSeperator1.Index = 5;
            IconMenuItem objectContextMenuTPFLoop = new IconMenuItem(Locale.TpfLoop, 6, false,
                                            xcommandManger.GetCommand(GuiCommandType.Loop));

            MenuItem objectContextMenuSeparator6 = new MenuItem("-");
            objectContextMenuSeparator6.Index = 19;

            IconMenuItem itemProperties = new IconMenuItem(Locale.RemoveAmps(Locale.SetItemProperties), 20, true, xcommandManger.GetCommand(GuiCommandType.SetItemProperties));

            // The media submenu sits at position 18, between the separators at 17 and 19. It is
            // created disabled and follows Play, which CheckVideoMenu enables for a selection with media.
            objectContextMenuTPF.Index = 18;
            objectContextMenuTPF.Enabled = false;
            objectContextMenuTPFPlay.Command.Changed += delegate { objectContextMenuTPF.Enabled = objectContextMenuTPFPlay.Command.Enabled; };

            // The five playback items go in first.
            objectContextMenuTPF.MenuItems.AddRange(new IconMenuItem[] { objectContextMenuTPFPlay,
                                                                         objectContextMenuTPFPause,
                                                                         objectContextMenuTPFStop,
                                                                         objectContextMenuTPFBackward,
                                                                         objectContextMenuTPFForward});
            // The separator is added on its own between the two AddRange calls. Those calls take
            // IconMenuItem arrays, which cannot hold a plain MenuItem.
            objectContextMenuTPF.MenuItems.Add(objectContextMenuTPFSeperator1);
            objectContextMenuTPF.MenuItems.AddRange(new IconMenuItem[] { objectContextMenuTPFLoop });

            //Add items to context menu...
            menuWithSelection.MenuItems.AddRange(new IconMenuItem[] { cut, copy, paste, delete});
            // The finished menu has 21 top-level entries at positions 0 to 20: Cut, Copy, Paste,
            // Delete, separator, Recognize, languages, separator, Order, Flip, Lock, Shade,
            // separator, Group, Ungroup, separator, Link, separator, media, separator, Item
            // Properties.
            menuWithSelection.MenuItems.Add(objectContextMenuSeparator1);
            menuWithSelection.MenuItems.AddRange(new MenuItem[] {menuItemRecognize,    menuItemRecognitionLanguages});
            menuWithSelection.MenuItems.Add(objectContextMenuSeparator2);
            menuWithSelection.MenuItems.AddRange(new MenuItem[] { order, flipMenuItem, lockMenuItem, shadeMenuItem });
            menuWithSelection.MenuItems.Add(objectContextMenuSeparator3);
            menuWithSelection.MenuItems.AddRange(new IconMenuItem[] { groupMenuItem, ungroupMenuItem });
            menuWithSelection.MenuItems.Add(objectContextMenuSeparator4);
            menuWithSelection.MenuItems.AddRange(new IconMenuItem[] { linkMenuItem });
            menuWithSelection.MenuItems.Add(objectContextMenuSeparator5);
            menuWithSelection.MenuItems.AddRange(new MenuItem[] { objectContextMenuTPF });
            menuWithSelection.MenuItems.Add(objectContextMenuSeparator6);
            menuWithSelection.MenuItems.AddRange(new IconMenuItem[] { itemProperties });
        }

        /// <summary>
        /// Create shade context menu
        /// </summary>
        /// <param name="manager">Gui command manager</param>
        /// <returns>Shade menu</returns>
        private static IconMenuItem CreateShadeContextMenuItem(IGuiCommandManager manager)
        {
            // The Shade item is returned without an Index, which the caller sets. Its sub-items
            // are Off, the two On variants, a separator and two shade-colour choices. Their
            // position numbers 0, 1, 2, 4 and 5 skip 3 because the separator takes that slot.
            IconMenuItem shadeMenuItem = new IconMenuItem(Locale.RemoveAmps(Locale.Shade));
            shadeMenuItem.MenuItems.AddRange(new MenuItem[]
                                                 {
                                                        new IconMenuItem(Locale.RemoveAmps(Locale.Off),0, 0, true,  false, true, manager.GetCommand(GuiCommandType.FormatShadeOff)),
                                                        new IconMenuItem(Locale.RemoveAmps(Locale.OnS),1, 0, true, false, true,
                                            manager.GetCommand(GuiCommandType.FormatShadeOnShaded)),
                                                        new IconMenuItem(Locale.RemoveAmps(Locale.OnU),2, 0, true, false, true,  
                                            manager.GetCommand(GuiCommandType.FormatShadeOnUnshaded)),
                                                        new MenuItem("-"),
                                                        new IconMenuItem(Locale.RemoveAmps(Locale.ShadeColor), 4, 0, false, false, true,
                                            manager.GetCommand(GuiCommandType.ShadeColorGuiCommand)),
                                                        new IconMenuItem(Locale.RemoveAmps(Locale.ShadeColorAsBackground), 5, 0, false, false, true,
                                            manager.GetCommand(GuiCommandType.ShadeColorAsBackground))
                                                 });
            // The caller owns the returned item and adds it to the selection menu.
            return shadeMenuItem;
        }

        /// <summary>
        /// Recognize menu click handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        private void menuRecognizeClick(object sender, EventArgs e)
        {
            // Recognition runs on the active view's current selection, using the language stored
            // in configuration, so a language chosen through menuRecognazeLangClick applies from
            // the next click. The target point is the cursor position, read through
            // Control.MousePosition when this handler runs, and ViewPointToWorldPoint converts it
            // before it reaches ModifySelection.
            GetCommandParams gcommand = new GetCommandParams(CommandType.Recognize, CommandStyle.menuClick, ServiceManager.GetController().ActiveView.GetSelection(),
                                                                                   EBConfigManager.Instance().GetProperties().RecognitionLanguage,
                                                                                   ServiceManager.GetController(), ServiceManager.GetPersonManager().GetMousePerson());
            // modify selection
            CommandManager.Instance.ModifySelection(gcommand, PointF.Empty, ServiceManager.GetController().ActiveView.ViewPointToWorldPoint(MousePosition), true, ServiceManager.GetController());
        }
        
        /// <summary>
        /// Initialize context menu without selection
        /// </summary>
        private void InitializeMenuWithoutSelection()
        {
            // This method fills menuWithoutSelection but does not create it. The field must
            // therefore already hold a ContextMenu before the call, and calling the method twice
            // would add every entry again.
            IGuiCommandManager xcommandManger =GetGuiManager();                        

            #region Clear All, Paste, Select All, Delete Background, Unlock All
            
            // Clear Page, Paste, Select All, Delete Background, Display All Shade and Unlock All
            // take positions 0 to 5 in the empty-page menu.
            IconMenuItem clearAll = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.ClearPage),
                                               0, true, xcommandManger.GetCommand(GuiCommandType.ClearPage));
          
            
            //="Paste"
            menuItemPasteWS = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.Paste),
                                            1, false, xcommandManger.GetCommand(GuiCommandType.Paste));

            IconMenuItem selectAll = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.SelectAll),
                                            2, true, xcommandManger.GetCommand(GuiCommandType.SelectAll));

            IconMenuItem deleteBackground = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.DeletePageBackground),
                                           3, false, xcommandManger.GetCommand(GuiCommandType.DeleteBackground));

            IconMenuItem optionShowShade = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.DisplayAllShade),
                                            4, false, xcommandManger.GetCommand(GuiCommandType.DisplayAllShade));

            IconMenuItem unlockMenuItem = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.UnlockAll),
                                        5, true, xcommandManger.GetCommand(GuiCommandType.UnlockAll));
            #endregion

            #region Page Properties
            
            // Page Properties is added after a separator, below the six page actions.
            IconMenuItem pageProperties = new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.PageProperties),
                                                    6, true, xcommandManger.GetCommand(GuiCommandType.PAGE_PROPERTIES));
            #endregion

            #region Add items to menu
            // The paste item here is the field menuItemPasteWS. It is a different object from the
            // local paste item in the selection menu, although both use the same Paste command.
            menuWithoutSelection.MenuItems.AddRange(
                                                     new IconMenuItem[] { clearAll, 
                                                                          menuItemPasteWS, 
                                                                          selectAll, 
                                                                          deleteBackground,
                                                                          optionShowShade,
                                                                          unlockMenuItem});
            menuWithoutSelection.MenuItems.Add(new MenuItem("-"));
            menuWithoutSelection.MenuItems.AddRange(new IconMenuItem[] { pageProperties });
            #endregion

            // menuWithoutSelection_Popup is attached only after all the items are added. Windows
            // Forms raises Popup each time the menu is about to be shown.
            menuWithoutSelection.Popup += menuWithoutSelection_Popup;

            #region Add images
            
            // Paste;
            menuItemPasteWS.Image = Resources.paste_sm.ToBitmap();
            // Only menuItemPasteWS is given a normal and a greyed image in this method.
            menuItemPasteWS.ImageGrey = ImagesHelper.MakeDisabledImage(Resources.paste_sm.ToBitmap());
            #endregion
        }
      
        /// <summary>
        /// Recognize language item click handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        private void menuRecognazeLangClick(object sender,System.EventArgs e)
        {
            // The clicked item's Index, which is its position among its siblings, selects the
            // culture from m_CultureIDsList. The language items must therefore be in the same
            // order as that list: clicking the third item stores entry 2, cast to int. The whole
            // properties object is read, changed and written back through SetProperties before the
            // languages menu is refreshed.
            IEBProperties settings = CommonConfiguration.EBConfigManager.Instance().GetProperties();

            // configuration for current installation        
            settings.RecognitionLanguage = (int)m_CultureIDsList[((MenuItem)sender).Index];

            CommonConfiguration.EBConfigManager.Instance().SetProperties(settings);     
            UpdateRecognitionLanguagesMenu();        
        }
        #endregion
        #endregion

        #region Private methods
        #region Event handlers
        #region Common event handlers           

        #region Focus control when user mouse click it.
        // --------------Right eventhandlers
        private void graphicsViewRight_Enter(object sender, System.EventArgs e)
        {
            // Entering the right view only moves focus to it. Unlike a click, entering never stops
            // the persons' running actions.
            FocusOnGraphicsViewRight(true);
        }

        private void graphicsViewRight_Click(object sender, System.EventArgs e)
        {
            // A click stops all persons' running actions only when the right view was not already
            // the active view. Clicking the view that is already active leaves those actions
            // running.
            if (ServiceManager.GetController().ActiveView != graphicsViewRight)
            {
                ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(false);
            }

            FocusOnGraphicsViewRight(true);
        }

        // --------------Left eventhandlers
        private void graphicsViewLeft_Click(object sender, System.EventArgs e)
        {
            // Same rule for the left view: actions are stopped only when the click moves activity
            // over from the right view.
            if (ServiceManager.GetController().ActiveView != graphicsViewLeft)
            {
                ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(false);
            }

            FocusOnGraphicsViewLeft(true);
        }

        private void graphicsViewLeft_Enter(object sender, System.EventArgs e)
        {
            // Entering the left view moves focus without stopping any actions.
            FocusOnGraphicsViewLeft(true);
        }

        private void panelLeftBorder_Click(object sender, System.EventArgs e)
        {
            // The border panels act like the page they surround. A click on the left border
            // follows the same interrupt-then-focus steps as a click on the left view.
            if (ServiceManager.GetController().ActiveView != graphicsViewLeft)
            {
                ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(false);
            }

            FocusOnGraphicsViewLeft(true);
        }

        private void panelRightBorder_Click(object sender, System.EventArgs e)
        {
            // A click on the right border follows the right view's click rules.
            if (ServiceManager.GetController().ActiveView != graphicsViewRight)
            {
                ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(false);
            }

            FocusOnGraphicsViewRight(true);
        }

        private void panelLeftBorder_Enter(object sender, System.EventArgs e)
        {
            // Entering a border panel focuses its page view, just as entering the view itself
            // does.
            FocusOnGraphicsViewLeft(true);
        }

        private void panelRightBorder_Enter(object sender, System.EventArgs e)
        {
            FocusOnGraphicsViewRight(true);
        }
        #endregion

        private void panelPages_SizeChanged(object sender, EventArgs e)
        {
            // In full screen, each page panel gets half the pages area minus half the width of its
            // split panel. For example, a 1200-pixel area with a 400-pixel Panel1 gives panelLeft
            // 600 - 200 = 400 pixels. Both views are re-centred even when the right panel is
            // hidden.
            if (GuiCommands.FullScreenGuiCommand.IsfullScreen)
            {
                if (panelRight.Visible)
                {
                    panelLeft.Size = new Size((panelPages.Size.Width / 2) - (splitContainer.Panel1.Size.Width / 2), panelPages.Size.Height);
                    panelRight.Size = new Size((panelPages.Size.Width / 2) - (splitContainer.Panel2.Size.Width / 2), panelPages.Size.Height);
                }
                ViewToCentralParent(graphicsViewRight);
                ViewToCentralParent(graphicsViewLeft);
            }
            else
            {
                // Outside full screen, the panels are only repainted, with false leaving child
                // controls out, and then split evenly. Integer division gives 600 each for a
                // 1201-pixel area, and the views are not re-centred on this path.
                panelLeft.Invalidate(false);
                panelRight.Invalidate(false);

                if (panelRight.Visible)
                {
                    panelLeft.Size = new Size(panelPages.Size.Width / 2, panelPages.Size.Height);
                    panelRight.Size = new Size(panelPages.Size.Width / 2, panelPages.Size.Height);
                }
            }
        }
        #endregion            

        #region Pointer Move Listener implementations

        /// <summary>
        /// Method invoked when left mouse button is double clicked inside drawing area
        /// </summary>
        public void OnDoubleClick()
        {

        }

        /// <summary>
        /// Method invoked when pointer is released
        /// </summary>
        /// <param name="pParameters">UP pointer action parameters</param>
        public void OnPointerUp(PointerActionParameters pParameters)
        {
        }

        /// <summary>
        /// Method invoked when pointer is pressed
        /// </summary>
        /// <param name="pParameters">DOWN pointer action parameters</param>
        public void OnPointerDown(PointerActionParameters pParameters)
        {

        }

        /// <summary>
        /// Method invoked when pointer is moved
        /// </summary>
        /// <param name="pParameters">MOVE pointer action parameters</param>
        public void OnPointerMove(PointerActionParameters pParameters)
        {
            // Each pointer move sends its X and Y location to the status bar. The other pointer
            // callbacks here do nothing.
            updateStatusBarPanel(pParameters.PointerLocation.X, pParameters.PointerLocation.Y);
        }
        #endregion

        #region Invoked from Document and from Model
        #region Document event handlers

        /// <summary>
        /// Document loaded event handler
        /// </summary>
        /// <param name="pSender">Sender object</param>
        /// <param name="pDocument">Document that was loaded</param>
        public void DocumentLoaded(object pSender, Document pDocument)
        {
            // The cast requires the DisplayTwoPages command to be an AbstractGuiCheckableCommand.
            // Its Checked state and a page count above one choose the layout, so a one-page
            // document always takes the single-page path, even when two-page display is on.
            AbstractGuiCheckableCommand command = (AbstractGuiCheckableCommand)GetGuiManager().GetCommand(GuiCommandType.DualPageMode);
            if (command.Checked && pDocument.Pages.Count > 1)
            {
                // Both paths open the document at page 0. They differ only in which views are
                // focused and centred afterwards.
                ServiceManager.GetController().SetDocument(pDocument, 0);

                ViewToCentralParent(graphicsViewLeft);
                ViewToCentralParent(graphicsViewRight);
            }
            else
            {
                ServiceManager.GetController().SetDocument(pDocument, 0);

                // In single-page layout only the left view is focused and centred. The right view
                // is left untouched.
                FocusOnGraphicsViewLeft(false, false);
                ViewToCentralParent(graphicsViewLeft);
            }

            // The navigator is fully refreshed last, once the controller holds the new document.
            navigator.FullUpdateNavigator(true);
        }
        #endregion
        #region Model event handler

        /// <summary>
        /// Model change event handler
        /// </summary>
        /// <param name="command">Command that call event</param>
        public void ModelChanged(ICommand command)
        {
            // In full screen this handler skips zoom clamping, re-centring and the video menu
            // check. It refreshes the zoom menu only for a ModifyPageCommand, and it clears
            // FileSaved and raises OnFileModified on every model change.
            if (GuiCommands.FullScreenGuiCommand.IsfullScreen)
            {
                // update undo/redo

                UpdateAllControls(ServiceManager.GetController().ActiveView.GetSelection());

                if (command is ModifyPageCommand)
                {
                    UpdateZoomMenu();
                }
                UpdateUndoRedoStatus();

                // update document status
                ServiceManager.GetController().GetDocument().FileSaved = false;
                if (OnFileModified != null)
                {
                    OnFileModified(this, EventArgs.Empty);
                }
            }
            else
            {
                // update undo/redo
                UpdateAllControls(ServiceManager.GetController().ActiveView.GetSelection());

                // Only a ModifyPageCommand affects layout. Other commands just refresh the
                // controls, the saved flag and the video menu.
                if (command is ModifyPageCommand)
                {
                    // is user wants to capture the entire page and use this scale?
                    if (ServiceManager.GetController().ActiveView.IsEntirePage() || ServiceManager.GetController().ActiveView.IsFitWidth())
                    {
                        // update zoom menu
                        UpdateZoomMenu();
                    }
                    else
                    {
                        // A page change can lower the largest allowed zoom, so the current zoom is
                        // clamped. If the zoom is 400 and GetMax returns 300, the zoom becomes
                        // 300. A zoom at or below the maximum is left unchanged.
                        int max = GetMax();
                        if ((ServiceManager.GetController().GetZoom() > max))
                        {
                            ServiceManager.GetController().SetZoom(max);
                        }

                        // The view's parent panel holds the scroll bars. The AutoScrollPosition
                        // getter returns negative offsets while the setter takes positive ones, so
                        // Math.Abs is applied when the saved values are written back. A read of
                        // (-120, -40) is restored as (120, 40).
                        Point point = ((Panel)((Panel)ServiceManager.GetController().ActiveView).Parent).AutoScrollPosition;
                        // save old page scroll positions value
                        int Xx = point.X;
                        int Xy = point.Y;

                        // Avoiding real drawing operation - Avoids flickering.
                        User32.LockWindowUpdate(ServiceManager.GetController().ActiveView.GetControl().Parent.Handle);
                        //Set view correctly inside
                        ServiceManager.GetController().ActiveView.DisableScroll();
                        // ViewToCentralParent runs between DisableScroll and EnableScroll while
                        // LockWindowUpdate holds the parent window. The intermediate layout is
                        // therefore not painted, and scrolling is back on before the saved
                        // position is restored.
                        ServiceManager.GetController().ActiveView.ViewToCentralParent();
                        ServiceManager.GetController().ActiveView.EnableScroll();

                        // reset scroll positions immediately
                        ((Panel)((Panel)ServiceManager.GetController().ActiveView).Parent).AutoScrollPosition = new Point(Math.Abs(Xx), Math.Abs(Xy));
                        // Passing IntPtr.Zero to LockWindowUpdate releases the lock. It runs after
                        // the scroll position is restored, so the first repaint already shows the
                        // final position.
                        User32.LockWindowUpdate(IntPtr.Zero);

                        // This must be done after resetting scroll position because it uses scroll pos
                        ((GraphicsView)(ServiceManager.GetController().ActiveView)).UpdateWatermarkFormLocation();

                        // update zoom menu
                        UpdateZoomMenu();

                        // if scroll position has changed in right to left layout
                        // for big documents when zoom/options are changed.
                        if (Locale.IsRightToLeft)
                        {
                            // NeedToPreScrollPosition is set only for right-to-left layouts and
                            // only on the page-change path with a fixed zoom.
                            ServiceManager.GetController().ActiveView.NeedToPreScrollPosition = true;
                        }

                    }

                }
                // update document status
                if (ServiceManager.GetController().GetDocument().FileSaved)
                {
                    // FileSaved is cleared and OnFileModified is raised only on the change from
                    // saved to unsaved. Listeners are therefore told once per series of edits
                    // after a save, not on every command.
                    ServiceManager.GetController().GetDocument().FileSaved = false;
                    // notify listeners

                    if (OnFileModified != null)
                    {
                        OnFileModified(this, EventArgs.Empty);
                    }
                }
                //check source file is available
                CheckVideoMenu(ServiceManager.GetController().ActiveView.GetSelection());
            }
        }

        /// <summary>
        /// Suspends updates of locatl view layout
        /// </summary>
        public void SuspendViewsLayout()
        {
        }
        /// <summary>        
        /// Resumes updates of local view layout
        /// </summary>
        public void ResumeViewsLayout()
        {
        }

        /// <summary>
        /// Update zoomvalue
        /// </summary>
        /// <param name="newZoom">New zoom value </param>
        private void updateZoomValue(int newZoom)
        {
            // Sends the new value to each registered zoom menu listener in list order. It does not
            // touch DSModeZoomHash or the active view.
            foreach (IMenuListener listener in m_ZoomMenuListener)
            {
                listener.ZoomChanged(newZoom);
            }
        }

        /// <summary>
        /// Zoom change event handler
        /// </summary>
        public void ZoomChanged(int newZoom)
        {
            // UpdateViewFocusOnActiveViewChange stays false for the whole method, because the
            // single-page branch switches the active view twice. The finally block sets it back to
            // true even if a listener throws.
            try
            {
                ServiceManager.GetController().UpdateViewFocusOnActiveViewChange = false;

                // In dual mode only the active view's entry in DSModeZoomHash is added or
                // overwritten, so each page keeps its own zoom.
                if(isDualMode == true)
                {
                    if(DSModeZoomHash.ContainsKey(ServiceManager.GetController().ActiveView))
                    {
                        DSModeZoomHash[ServiceManager.GetController().ActiveView] = newZoom;
                    }
                    else
                    {
                        DSModeZoomHash.Add(ServiceManager.GetController().ActiveView,newZoom);
                    }
                }
                else
                {
                    if(DSModeZoomHash.ContainsKey(ServiceManager.GetController().ActiveView))
                    {
                        // In single-page mode the zoom is written for the active view, the view is
                        // switched, the same zoom is written for the new active view, and the view
                        // is switched again. Both entries end up equal, for example 150 for left
                        // and right.
                        DSModeZoomHash[ServiceManager.GetController().ActiveView] = newZoom;
                        ChangeActiveView();

                        // Set zoom of other view as well in single mode.
                        DSModeZoomHash[ServiceManager.GetController().ActiveView] = newZoom;
                        ChangeActiveView();
                    }
                    else
                    {
                        // This branch runs when the starting view has no entry yet. It adds
                        // that entry with Add and sets the other view's through the indexer.
                        DSModeZoomHash.Add(ServiceManager.GetController().ActiveView,newZoom);
                        ChangeActiveView();

                        // Set zoom of other view as well in single mode.
                        DSModeZoomHash[ServiceManager.GetController().ActiveView] = newZoom;
                        ChangeActiveView();
                    }
                }

                // Listeners are told only after the hash holds the new value.
                foreach (IMenuListener listener in m_ZoomMenuListener)
                {
                    listener.ZoomChanged(newZoom);
                }
            }
            finally
            {
                ServiceManager.GetController().UpdateViewFocusOnActiveViewChange = true;
            }
        }

        /// <summary>
        /// Zoom valu change after form resize
        /// </summary>
        private void setZoomAfterResize()
        {
            // RecalculateZoom fits the zoom to the view's current size. The scroll-changed flag it
            // returns is not used here.
            bool pscrollchanged = false;

            // recalculate zoom (ensure that zoom fits view)
            ServiceManager.GetController().ActiveView.RecalculateZoom(out pscrollchanged);

            // does user want to capture the entire page and use this scale
            if (ServiceManager.GetController().ActiveView.IsEntirePage())
            {
                // set zoom
                ServiceManager.GetController().FireZoomChanged(Int32.MinValue);
            }
            else if (ServiceManager.GetController().ActiveView.IsFitWidth())
            {
                // set max zoom
                ServiceManager.GetController().FireZoomChanged(int.MaxValue);
            }
            else
            {
                // For a fixed zoom, the view's Zoom factor is sent as a whole percentage truncated
                // by the int cast, so 1.257 becomes 125. Entire-page and fit-width modes send
                // Int32.MinValue and int.MaxValue instead of a percentage.
                ServiceManager.GetController().FireZoomChanged((int)(ServiceManager.GetController().ActiveView.Zoom * 100));
            }
        }

        /// <summary>
        /// Main control resize event handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        protected void MainControl_Resize(object sender, EventArgs e)
        {
            // A resize is handled in one of three ways. While the full-screen command is
            // executing, the full-screen layout is applied again with its current state. In
            // two-page mode with a controller present, zoom is recalculated once after each of two
            // active-view switches. In every other case, only the active view is recalculated.
            IGuiCommandManager manager = GetGuiManager();
            // if in fullscreen mode
            if (((GuiCommands.FullScreenGuiCommand)manager.GetCommand(GuiCommandType.FullScreen)).IsExecuting)
            {
                //re-set some values because of layout.
                MakeFullScreen(GuiCommands.FullScreenGuiCommand.IsfullScreen);
            }
            else if (manager.IsCommandChecked(GuiCommandType.DualPageMode) && ServiceManager.GetController() != null)
            {
                // 1st time
                try
                {
                    // The two ChangeActiveView calls run with this flag off. The finally block
                    // turns it back on even if a recalculation throws.
                    ServiceManager.GetController().UpdateViewFocusOnActiveViewChange = false;

                    ChangeActiveView();
                    setZoomAfterResize();

                    // 2nd time
                    ChangeActiveView();
                    // The second pass recalculates zoom for the view that became active after the
                    // second switch.
                    setZoomAfterResize();
                }
                finally
                {
                    ServiceManager.GetController().UpdateViewFocusOnActiveViewChange = true;
                }
            }
            else
            {
                // In single-page mode only the currently active view gets its zoom recalculated.
                setZoomAfterResize();
            }
        }

        /// <summary>
        /// Splitter middle size change event handler - size of the view control has been changed
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        private void splitterMiddle_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the splitter centred in dual mode. This happens only when the container has
            // width, Panel2 is visible, and half the width is above Panel1MinSize and below the
            // width minus Panel2MinSize.
            Size parent = splitContainer.Size;
            if (parent.Width > 0 && splitContainer.Panel2.Visible)
            {
                Size parent1 = splitContainer.Size;
                if ((parent1.Width / 2) > splitContainer.Panel1MinSize)
                {
                    Size parent2 = splitContainer.Size;
                    if ((parent2.Width / 2) < (splitContainer.Width - splitContainer.Panel2MinSize) && isDualMode == true)
                    {
                        // For an odd width, the splitter is 1 pixel wide at width / 2: a width of
                        // 801 gives a distance of 400 and two 400-pixel panels. For an even width,
                        // the splitter is 2 pixels wide and moved one pixel left: a width of 800
                        // gives a distance of 399 and leaves 399 pixels on each side.
                        splitContainer.SplitterDistance = (splitContainer.Size.Width / 2);
                        if (splitContainer.Width % 2 > 0)
                        {
                            splitContainer.SplitterWidth = 1;
                        }
                        else
                        {
                            splitContainer.SplitterWidth = 2;
                            splitContainer.SplitterDistance = splitContainer.SplitterDistance - 1;
                        }
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Invoked from IGUICommands

        public void ZoomOptionsChanged()
        {
            // A change in zoom options is passed straight to the controller, which updates the
            // zoom menu.
            ServiceManager.GetController().UpdateZoomMenu();
        }

        #endregion
        #endregion
        #endregion
        #region IeBookListener members

        #region IModelChangeListener Members

        /// <summary>
        /// Modle change event handler
        /// </summary>
        /// <param name="selection">Change selection</param>
        public void ModelChanged(Selection selection)
        {
            // Selection changes refresh all controls in every mode. As in the command-based
            // ModelChanged overload, the video menu check runs only outside full screen.
            UpdateAllControls(selection);

            if (!(GuiCommands.FullScreenGuiCommand.IsfullScreen))
            {
                CheckVideoMenu(selection);
            }
        }
        #endregion
        #endregion
    }
}
