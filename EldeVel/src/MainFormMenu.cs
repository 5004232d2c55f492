/*
 * Builds the main window's menu bar. The constructor calls Initialize, which first has
 * MenuController prepare its menus and then creates eight top-level menus, File through Help,
 * whose items wrap commands from the mouse person's GUI command manager. It then adds the
 * recent-file entries and finally updates every top-level menu through
 * IconMenuItem.UpdateWithAllChildren. The Tool menu's pen, marker, eraser, line, shape and text
 * entries start with a placeholder child and refill themselves from MenuController each time they
 * pop up. GlobalSettings.LastFiles is the shared state behind the recent-file entries, which both
 * recent-file methods find by counting back from the File menu's end, so that menu's tail layout
 * must stay fixed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EldeVel;

using EldeVel.Model;
using EldeVel.Utility;
using EldeVel.Model.Interface;
using EldeVel.Localization;
using EldeVel.Configuration;
using EldeVel.Properties;
using SingletonRepository = EldeVel.Model.SingletonRepository;
using Resources = EldeVel.Properties.Resources;




namespace EldeVel
{
    /// <summary>
    /// Menu bar for MainForm; the fields keep the top-level items so that code running after
    /// construction, the recent-file methods on m_fileMenuItem above all, can still reach them.
    /// </summary>
    public class MainFormMenu : MainMenu
    {
        /// <summary>
        /// Form whose OnFilePress method receives clicks on the recent-file entries.
        /// </summary>
        readonly MainForm m_mainForm;
        /// <summary>
        /// File menu; its last two items are a separator and Exit, and the recent-file entries are
        /// inserted just above them.
        /// </summary>
        private MenuItem m_fileMenuItem;
        private MenuItem m_editMenuItem;
        private MenuItem m_insertMenuItem;
        private MenuItem m_pageMenuItem;
        private MenuItem m_viewMenuItem;
        private MenuItem m_formatMenuItem;
        private MenuItem m_toolMenuItem;
        private MenuItem m_helpMenuItem;

        /// <summary>
        /// Deferred lookup of a MenuController menu, so each Tool submenu reads the controller's
        /// menu when it pops up rather than when the menu bar is built.
        /// </summary>
        private delegate Menu GetToolMenuDelegate();

        public MainFormMenu(MainForm mainForm)
        {
            // Must be assigned before Initialize runs, because ShowLastOpenedFiles binds the
            // recent-file Click handlers to this form.
            m_mainForm = mainForm;
            Initialize();
        }
        // Keys that the Shortcut enumeration can't hold (Page Down, Page Up) stand in the items' CustomShortcut.
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only direct children of each top-level menu are checked, so a CustomShortcut on an
            // item inside a nested submenu is never matched here. The first match is clicked and
            // true is returned, which ends key handling; unmatched keys go on to the base MainMenu
            // handling of ordinary Shortcut values.
            foreach (MenuItem top in MenuItems)
                foreach (MenuItem item in top.MenuItems)
                    if (item is IconMenuItem && ((IconMenuItem)item).CustomShortcut == keyData)
                    {
                        item.PerformClick();
                        return true;
                    }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// A MenuItem whose Text is "-" is drawn by WinForms as a separator line; itemIndex is
        /// given to it as its Index.
        /// </summary>
        public static  MenuItem CreateMenuSeparator(int itemIndex)
		{
			MenuItem seperator = new MenuItem()
			{
				Text = "-",
				Index = itemIndex
			};
			
			return seperator;
		}
        /// <summary>
        /// Every Create method fetches the command manager afresh through this chain; the items
        /// wrap commands of the person the service manager returns as the mouse person.
        /// </summary>
        static IGuiCommandManager GetGuiManager()
        {
            return SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
        }
        MenuItem CreateFileMenu()
        {
            IGuiCommandManager guiManager = GetGuiManager();
            m_fileMenuItem = new MenuItem(Locale.File);
            m_fileMenuItem.Index = 0;
            m_fileMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(   Locale.New,          0, Shortcut.CtrlN, true, guiManager.GetCommand(GuiCommandType.FileNew     )),
						new IconMenuItem(   Locale.Open,         1, Shortcut.CtrlO, true, guiManager.GetCommand(GuiCommandType.FileOpen    )),
						new IconMenuItem(   Locale.Save,         2, Shortcut.CtrlS, true, guiManager.GetCommand(GuiCommandType.FileSave    )),
						new IconMenuItem(   Locale.SaveAs,       3, Shortcut.F12,   true, guiManager.GetCommand(GuiCommandType.FileSaveAs)),
						
						new IconMenuItem(	Locale.Export,       4, 
											new IconMenuItem[]{
												new IconMenuItem( Locale.Image,  0, true, guiManager.GetCommand(GuiCommandType.EXPORT_TO_PICTURE)),
												new IconMenuItem( Locale.HTML,   1, true, guiManager.GetCommand(GuiCommandType.ExportHTML )),
												new IconMenuItem( Locale.PDF,    2, true, guiManager.GetCommand(GuiCommandType.ExportToPDF  ))
						                    }, 
                                            true)
						});
			m_fileMenuItem.MenuItems.Add(CreateMenuSeparator(5));
			m_fileMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(  Locale.PrintPreview, 6, 	    true, guiManager.GetCommand(GuiCommandType.PrintPreview)),
						new IconMenuItem(  Locale.Print,        7, Shortcut.CtrlP, true, guiManager.GetCommand(GuiCommandType.Print))
					});
			m_fileMenuItem.MenuItems.Add(CreateMenuSeparator(8));
			m_fileMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.Setting, 9,
											new IconMenuItem[]{
												new IconMenuItem(Locale.Information,  0, true, guiManager.GetCommand(GuiCommandType.FileInformation    )),
												new IconMenuItem(Locale.ExportImage,  1, true, guiManager.GetCommand(GuiCommandType.ExportImageTool)),
												new IconMenuItem(Locale.SettingFile,  2, true, guiManager.GetCommand(GuiCommandType.FileSettingProp))
											}, true)
					});
			
			// Exit must stay the last item and this separator the second to last: the recent-file
			// code inserts at Count - 2 and locates its entries by counting back from there.
			m_fileMenuItem.MenuItems.Add(CreateMenuSeparator(10));
			m_fileMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(   Locale.Exit, 11, true, guiManager.GetCommand(GuiCommandType.FileExit))
					});

            // Mirror if needed
            SetMenuItemIconToMirror(m_fileMenuItem);

			return m_fileMenuItem;
        }
        MenuItem CreateEditMenu()
        {
            IGuiCommandManager guiManager = GetGuiManager();

		    // Paste is built on its own so that its Enabled state can be copied from the Paste
		    // command; the assignment happens once, while the menu is built.
		    IconMenuItem pasteMenu = new IconMenuItem( Locale.Paste,      5, Shortcut.CtrlV, false, guiManager.GetCommand(GuiCommandType.Paste));
		    pasteMenu.Enabled      = guiManager.GetCommand(GuiCommandType.Paste).Enabled;
			
			m_editMenuItem = new MenuItem(Locale.Edit);
            m_editMenuItem.Index = 1;
			m_editMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.Undo,  0, Shortcut.CtrlZ , false, guiManager.GetCommand(GuiCommandType.TP_Undo)),
						new IconMenuItem(Locale.Redo,  1, Shortcut.CtrlY , false, guiManager.GetCommand(GuiCommandType.TP_Redo)) 
					});
			m_editMenuItem.MenuItems.Add( CreateMenuSeparator(2) );
			m_editMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.Cut,       3, Shortcut.CtrlX, false, guiManager.GetCommand(GuiCommandType.Cut   )),
						new IconMenuItem(Locale.Copy,      4, Shortcut.CtrlC, false, guiManager.GetCommand(GuiCommandType.Copy  )),
						pasteMenu,
						new IconMenuItem(Locale.Delete,    6, Shortcut.Del,   false, guiManager.GetCommand(GuiCommandType.Delete)),
						new IconMenuItem(Locale.SelectAll, 7,                 false, guiManager.GetCommand(GuiCommandType.SelectAll))
					});
			m_editMenuItem.MenuItems.Add( CreateMenuSeparator(8) );
			m_editMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.TextEdit,  9,                 false, guiManager.GetCommand(GuiCommandType.EDIT_TEXT))
					});
			m_editMenuItem.MenuItems.Add( CreateMenuSeparator(10) );
			m_editMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.DisplayAllShade, 11, false, guiManager.GetCommand(GuiCommandType.DisplayAllShade))
					});
			// DisplayAllShade and UnlockAll form one group; the two AddRange calls put no
			// separator between them.
			m_editMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.UnlockAll,       12, false, guiManager.GetCommand(GuiCommandType.UnlockAll))
					});

            // Mirror if needed
            SetMenuItemIconToMirror(m_editMenuItem);

			return m_editMenuItem;
        }
        /// <summary>
        /// Two items only; unlike File, Edit, Page, View and Tool, this menu is not passed through
        /// SetMenuItemIconToMirror.
        /// </summary>
        MenuItem CreateInsertMenu()
        {
            IGuiCommandManager guiManager = GetGuiManager();

			m_insertMenuItem = new MenuItem(Locale.Insert);
            m_insertMenuItem.Index = 2;
			m_insertMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.PictureFile,         0, true, guiManager.GetCommand(GuiCommandType.OBJECT_INSERT_PICTURE)),
						new IconMenuItem(Locale.Tpfmedia,            1, true, guiManager.GetCommand(GuiCommandType.InsertMedia))
					});

			return m_insertMenuItem;
        }
        MenuItem CreatePageMenu()
        {
            IGuiCommandManager guiManager = GetGuiManager();

		    IconMenuItem nextPage    = new IconMenuItem( Locale.GoToNextPage,     5, true, guiManager.GetCommand(GuiCommandType.GoToNextPage    ));
			IconMenuItem previousPage= new IconMenuItem( Locale.GoToPreviousPage, 6, true, guiManager.GetCommand(GuiCommandType.GoToPreviousPage));
			// Keys.Next is Page Down and Keys.Prior is Page Up. ProcessCmdKey clicks these items
			// when those keys arrive, which works only while they remain direct children of the
			// Page menu.
			nextPage.CustomShortcut                 = Keys.Next;
			previousPage.CustomShortcut             = Keys.Prior;
			
			m_pageMenuItem = new MenuItem(Locale.Page);
            m_pageMenuItem.Index = 3;
			m_pageMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.AddNewPage,     0, true, guiManager.GetCommand(GuiCommandType.AddNewPage    )),
						new IconMenuItem(Locale.AddCopyPage,    1, true, guiManager.GetCommand(GuiCommandType.ViewPageAdd   )),
						new IconMenuItem(Locale.ClearPage,      2, true, guiManager.GetCommand(GuiCommandType.ClearPage     )),
						new IconMenuItem(Locale.DeleteCurrentPage, 3, true, guiManager.GetCommand(GuiCommandType.DeletePage))
					});
			m_pageMenuItem.MenuItems.Add( CreateMenuSeparator(4) );
			m_pageMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						nextPage,
						previousPage
					});

            // Mirror if needed
            SetMenuItemIconToMirror(m_pageMenuItem);

			return m_pageMenuItem;
        }
        MenuItem CreateViewMenu()
        {
            IGuiCommandManager guiManager = GetGuiManager();
            
			m_viewMenuItem = new MenuItem(Locale.View);
            m_viewMenuItem.Index = 4;
			m_viewMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.PageSorter,  0, 0, true, true, true, guiManager.GetCommand(GuiCommandType.PageSorterActivated)),
						new IconMenuItem(Locale.Gallery,     1, 0, true, false, true,guiManager.GetCommand(GuiCommandType.GlleryActivate)),
						new IconMenuItem(Locale.Attachments, 2, 0, true, false, true,guiManager.GetCommand(GuiCommandType.AttachmentsActivated))
					});						
			m_viewMenuItem.MenuItems.Add( CreateMenuSeparator(3) );
			m_viewMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.FileEditToolbar, 4, false, true, true, guiManager.GetCommand(GuiCommandType.FileEditToolBar)),
						new IconMenuItem(Locale.PageToolbar,     5, false, true, true, guiManager.GetCommand(GuiCommandType.PageToolbar)),
						new IconMenuItem(Locale.ToolToolbar,     6, false, true, true, guiManager.GetCommand(GuiCommandType.ToolToolBar)),
						new IconMenuItem(Locale.ZoomToolbar,     7, false, true, true, guiManager.GetCommand(GuiCommandType.ZoomToolBar))
					});
			m_viewMenuItem.MenuItems.Add( CreateMenuSeparator(8) );
			
			// The Zoom submenu is filled by merging MenuController's ZoomMenu; WinForms MergeMenu
			// adds copies, so the controller's own menu keeps its items. The item is placed after
			// FullScreen in the list below.
			IconMenuItem zoomMenuItem = new IconMenuItem(Locale.Zoom, 16, true, null);
			zoomMenuItem.MergeMenu(MenuController.GetInstance().ZoomMenu);
			
			m_viewMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.CaptureScreenToolbar, 9, true, guiManager.GetCommand(GuiCommandType.CaptureScreen)),
						new IconMenuItem(Locale.MagnifierTool,       10, true, guiManager.GetCommand(GuiCommandType.Magnifier)),
						new IconMenuItem(Locale.ScreenShadeTool,     11, true, guiManager.GetCommand(GuiCommandType.ScreenShade)),
						new IconMenuItem(Locale.SpotLightTool,       12, true, guiManager.GetCommand(GuiCommandType.Spotlight)),
						new IconMenuItem(Locale.ScreenKeyboard,      13, guiManager.GetCommand(GuiCommandType.ScreenKeyboard).Enabled, guiManager.GetCommand(GuiCommandType.ScreenKeyboard)),
						new IconMenuItem(Locale.DocCamera,           14, guiManager.GetCommand(GuiCommandType.DocCamera).Enabled, guiManager.GetCommand(GuiCommandType.DocCamera))
					});

			m_viewMenuItem.MenuItems.Add( CreateMenuSeparator(15) );
			m_viewMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.FullScreen,    16, true,  guiManager.GetCommand(GuiCommandType.FullScreen)),
						zoomMenuItem,
						new IconMenuItem(Locale.ClampPage,     17, false, guiManager.GetCommand(GuiCommandType.PinPage))
					});
			m_viewMenuItem.MenuItems.Add( CreateMenuSeparator(18) );
			m_viewMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.IconSetting,    19, true, guiManager.GetCommand(GuiCommandType.IconSettings))
					});

            // Mirror if needed
            SetMenuItemIconToMirror(m_viewMenuItem);

			return m_viewMenuItem;
        }
        MenuItem CreateFormatMenu()
        {
            IGuiCommandManager guiManager = GetGuiManager();

            m_formatMenuItem = new MenuItem(Locale.Format);
            m_formatMenuItem.Index = 5;
			m_formatMenuItem.MenuItems.AddRange(new IconMenuItem[]{
							new IconMenuItem(Locale.SetItemProperties,      0, false, guiManager.GetCommand(GuiCommandType.SetItemProperties))
						});
			m_formatMenuItem.MenuItems.Add( CreateMenuSeparator(1) );
			m_formatMenuItem.MenuItems.AddRange(new IconMenuItem[]{
                        new IconMenuItem(Locale.Group,       2, Shortcut.CtrlG, false, guiManager.GetCommand(GuiCommandType.Group)),
						new IconMenuItem(Locale.Ungroup,     3, Shortcut.CtrlU, false, guiManager.GetCommand(GuiCommandType.Ungroup))
					});
			m_formatMenuItem.MenuItems.Add( CreateMenuSeparator(4) );
			// Flip, Order, Lock and Shade hold submenus at positions 5 to 8. The Lock submenu at
			// position 7 is reached by index afterwards to set PaintDotInMenu on its four choices,
			// so adding or removing an item above it changes which submenu that index reaches.
			m_formatMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.Flip, 5,
									 new IconMenuItem[]{
									    new IconMenuItem(Locale.RightLeft, 0, true, guiManager.GetCommand(GuiCommandType.FormatFlipHorizontal)),
									    new IconMenuItem(Locale.UpDown,    1, true, guiManager.GetCommand(GuiCommandType.FlipVertical))
                                 }, true),
						new IconMenuItem(Locale.Order, 6,
									 new IconMenuItem[]{
										new IconMenuItem(Locale.BringToFront,    0, true, guiManager.GetCommand(GuiCommandType.FormatOrderToFront)),
										new IconMenuItem(Locale.SendToBack,      1, true, guiManager.GetCommand(GuiCommandType.FormatOrderToBack)),
										new IconMenuItem(Locale.BringToForward,  2, true, guiManager.GetCommand(GuiCommandType.OrderStepToFront)),
										new IconMenuItem(Locale.SendBackward,    3, true, guiManager.GetCommand(GuiCommandType.FormatOrderStepToBack))
									 }, true),
						new IconMenuItem(Locale.Lock, 7,
									 new IconMenuItem[]{
									    new IconMenuItem(Locale.Unlock,          0, 0, true, false, true, guiManager.GetCommand(GuiCommandType.LOCK)),
									    new IconMenuItem(Locale.LockInPlace,     1, 1, true, false, true, guiManager.GetCommand(GuiCommandType.FormatFixLockInPlace)),
									    new IconMenuItem(Locale.AllowMove,       2, 2, true, false, true, guiManager.GetCommand(GuiCommandType.FormatFixAllowMove)),
									    new IconMenuItem(Locale.AllowMoveAndRotate, 3, 3, true, false, true, guiManager.GetCommand(GuiCommandType.FormatFixAllowMoveAndRotate))
										}, true),
						new IconMenuItem(Locale.Shade, 8,
									 new MenuItem[]{
									    new IconMenuItem(Locale.Off,             0, 0, true, false, true, guiManager.GetCommand(GuiCommandType.FormatShadeOff)),
									    new IconMenuItem(Locale.OnS,             1, 0, true, false, true, guiManager.GetCommand(GuiCommandType.FormatShadeOnShaded)),
									    new IconMenuItem(Locale.OnU,             2, 0, true, false, true, guiManager.GetCommand(GuiCommandType.FormatShadeOnUnshaded)),
									    new MenuItem("-"),
									    new IconMenuItem(guiManager.GetCommand(GuiCommandType.ShadeColorGuiCommand)),
									    new IconMenuItem(guiManager.GetCommand(GuiCommandType.ShadeColorAsBackground))
										}, true),
						new IconMenuItem(Locale.Link, 9, false, guiManager.GetCommand(GuiCommandType.Link))
					});
            
            ((IconMenuItem)m_formatMenuItem.MenuItems[7].MenuItems[0]).PaintDotInMenu = true;
            ((IconMenuItem)m_formatMenuItem.MenuItems[7].MenuItems[1]).PaintDotInMenu = true;
            ((IconMenuItem)m_formatMenuItem.MenuItems[7].MenuItems[2]).PaintDotInMenu = true;
            ((IconMenuItem)m_formatMenuItem.MenuItems[7].MenuItems[3]).PaintDotInMenu = true;

			return m_formatMenuItem;
        }
        MenuItem CreateToolMenu()
		{
            IGuiCommandManager guiManager = GetGuiManager();

            
            m_toolMenuItem = new MenuItem(Locale.Tool);
            m_toolMenuItem.Index = 6;


			// Each tool entry starts with one placeholder child. WinForms raises Popup only for
			// items that have children, and the handlers below swap the placeholder for copies of
			// the matching MenuController menu.
			IconMenuItem blackMarkerMenu = new IconMenuItem( Locale.BlackMarker,   3, new IconMenuItem[]{ new IconMenuItem(0, true)},true);
			IconMenuItem redMarkerMenu =  new IconMenuItem( Locale.RedMarker,     4, new IconMenuItem[]{ new IconMenuItem(0, true)},true);
			IconMenuItem blueMarkerMenu = new IconMenuItem( Locale.BlueMarker,    5, new IconMenuItem[]{ new IconMenuItem(0, true)},true);
			IconMenuItem greenMarkerMenu =new IconMenuItem( Locale.GreenMarker,   6, new IconMenuItem[]{ new IconMenuItem(0, true)},true);
			IconMenuItem fancyPenMenu =    new IconMenuItem( Locale.FancyPen,     7, new IconMenuItem[]{ new IconMenuItem(0, true)},true);
			IconMenuItem markerMenu =      new IconMenuItem( Locale.Highlighter,  8, new IconMenuItem[]{ new IconMenuItem(0, true)},true);
			IconMenuItem eraserMenu =      new IconMenuItem( Locale.Eraser,      10, new IconMenuItem[]{ new IconMenuItem(0, true)},true);
			IconMenuItem lineMenu =        new IconMenuItem( Locale.Line,        11, new IconMenuItem[]{ new IconMenuItem(0, true)},true);
			IconMenuItem shapeMenu =       new IconMenuItem( Locale.Shapes,      12, new IconMenuItem[]{ new IconMenuItem(0, true)},true);
			// Shape recognition is a plain command item with no submenu, so it gets no Popup
			// handler.
			IconMenuItem ShapeRecognitionMenu = new IconMenuItem( Locale.ShapeRecognition,9, false, guiManager.GetCommand(GuiCommandType.ShapeRecognition));
			    ShapeRecognitionMenu.Image    = Resources.recog_shape_16.ToBitmap();
			    
			IconMenuItem textMenu =        new IconMenuItem( Locale.TextTool,    13, new IconMenuItem[]{ new IconMenuItem(0, true)},true);

			blackMarkerMenu.Image  = Resources.menuItemBlackMarker;
			redMarkerMenu.Image    = Resources.menuItemRedMarker;
			blueMarkerMenu.Image   = Resources.menuItemBlueMarker;
			greenMarkerMenu.Image  = Resources.menuItemGreenMarker;
			fancyPenMenu.Image     = Resources.pen_fancy_16;
			markerMenu.Image       = Resources.menuItemHighlighter;
			// Some images are icons turned into bitmaps with ToBitmap; the others above are bitmap
			// resources used as they are.
			eraserMenu.Image       = Resources.eraser_sm.ToBitmap();
			lineMenu.Image         = Resources.line_sm.ToBitmap();
			shapeMenu.Image        = Resources.shapes_sm.ToBitmap();
			textMenu.Image         = Resources.text_sm.ToBitmap();

			// The inner delegate defers reading BlackPenMenu until the submenu opens, so every
			// popup shows the controller's current items; each tool below repeats this pattern
			// with its own controller menu.
			blackMarkerMenu.Popup += new EventHandler(
			        delegate(object s, EventArgs e)
			        {
			            RefreshToolMenu((Menu)s, delegate(){ return MenuController.GetInstance().BlackPenMenu; });
			        });
			redMarkerMenu.Popup += new EventHandler(
			        delegate(object s, EventArgs e)
			        {
			            RefreshToolMenu((Menu)s, delegate(){ return MenuController.GetInstance().RedPenMenu; });
			        });
			blueMarkerMenu.Popup += new EventHandler(
			        delegate(object s, EventArgs e)
			        {
			            RefreshToolMenu((Menu)s, delegate(){ return MenuController.GetInstance().BluePenMenu; });
			        });
			greenMarkerMenu.Popup += new EventHandler(
			        delegate(object s, EventArgs e)
			        {
			            RefreshToolMenu((Menu)s, delegate(){ return MenuController.GetInstance().GreenPenMenu; });
			        });
			fancyPenMenu.Popup += new EventHandler(
			        delegate(object s, EventArgs e)
			        {
			            RefreshToolMenu((Menu)s, delegate(){ return MenuController.GetInstance().FancyPenMenu; });
			        });
			markerMenu.Popup += new EventHandler(
			        delegate(object s, EventArgs e)
			        {
			            RefreshToolMenu((Menu)s, delegate(){ return MenuController.GetInstance().HighlighterMenu; });
			        });
			eraserMenu.Popup += new EventHandler(
			        delegate(object s, EventArgs e)
			        {
			            RefreshToolMenu((Menu)s, delegate(){ return MenuController.GetInstance().EraserMenu; });
			        });
			lineMenu.Popup += new EventHandler(
			        delegate(object s, EventArgs e)
			        {
			            RefreshToolMenu((Menu)s, delegate(){ return MenuController.GetInstance().LineMenu; });
			        });
			shapeMenu.Popup += new EventHandler(
			        delegate(object s, EventArgs e)
			        {
			            RefreshToolMenu((Menu)s, delegate(){ return MenuController.GetInstance().ShapeMenu; });
			        });
			textMenu.Popup += new EventHandler(
			        delegate(object s, EventArgs e)
			        {
			            RefreshToolMenu((Menu)s, delegate(){ return MenuController.GetInstance().TextMenu; });
			        });
			
			// Select and Cloner sit at positions 0 and 1; the PaintDotInMenu assignments at the
			// end of this method reach them by those indexes.
			m_toolMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.Select,        0, true, guiManager.GetCommand(GuiCommandType.Selection )),
						new IconMenuItem(Locale.InfiniteClonerSelect, 1, true, guiManager.GetCommand(GuiCommandType.Cloner))
					});
			m_toolMenuItem.MenuItems.Add( CreateMenuSeparator(2) );
			m_toolMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						blackMarkerMenu,
						redMarkerMenu,
						blueMarkerMenu,
						greenMarkerMenu,
						fancyPenMenu,
						markerMenu
					});
			// Eraser, line, shapes, shape recognition and text continue the marker group with no
			// separator in between.
			m_toolMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						eraserMenu,
						lineMenu,
						shapeMenu,
						ShapeRecognitionMenu,
						textMenu
					});
			m_toolMenuItem.MenuItems.Add( CreateMenuSeparator(13) );

		    IconMenuItem zoomInMenu = new IconMenuItem(Locale.ZoomIn, 14, true, guiManager.GetCommand(GuiCommandType.ZoomIn ));
		    // Zoom in and zoom out switch PaintDotInMenu off, as Select and Cloner do at the end
		    // of this method.
		    zoomInMenu.PaintDotInMenu = false;
		    IconMenuItem zoomOutMenu = new IconMenuItem(Locale.ZoomOut, 15, true, guiManager.GetCommand(GuiCommandType.ZoomOut ));
		    zoomOutMenu.PaintDotInMenu = false;
			m_toolMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						zoomInMenu,
						zoomOutMenu
					});

            ((IconMenuItem)m_toolMenuItem.MenuItems[0]).PaintDotInMenu = false;
		    ((IconMenuItem)m_toolMenuItem.MenuItems[1]).PaintDotInMenu = false;

            // Mirror if needed
            SetMenuItemIconToMirror(m_toolMenuItem);
			
			return m_toolMenuItem;
		}
        MenuItem CreateHelpMenu()
        {
            IGuiCommandManager guiManager = GetGuiManager();
            
            m_helpMenuItem = new MenuItem(Locale.Help);
            // Eighth top-level menu; like Insert and Format, it is not passed through
            // SetMenuItemIconToMirror.
            m_helpMenuItem.Index = 7;
			m_helpMenuItem.MenuItems.AddRange(new IconMenuItem[]{
						new IconMenuItem(Locale.HelpTopics,    0, Shortcut.F1, true, guiManager.GetCommand(GuiCommandType.SHOW_HELPTOPICS)),
						new IconMenuItem(Locale.HelpDownload,  1, true, guiManager.GetCommand(GuiCommandType.HelpUpdateCheck)),
						new IconMenuItem(Locale.About,         2, true, guiManager.GetCommand(GuiCommandType.AboutBook))
					});
			
			return m_helpMenuItem;
        }
        void Initialize()
        {
			// Runs before any menu is built; the View menu merges the controller's ZoomMenu during
			// construction, so whatever this call sets up on the controller is in place by then.
			MenuController.GetInstance().DrawAllMenus();
			
            // The order here matches the Index values 0 to 7 set inside each Create method.
            MenuItems.AddRange(new MenuItem[]
                {
                    CreateFileMenu(),
                    CreateEditMenu(),
                    CreateInsertMenu(),
                    CreatePageMenu(),
                    CreateViewMenu(),
                    CreateFormatMenu(),
                    CreateToolMenu(),
                    CreateHelpMenu()
                });
                
            // Must come after the File menu exists, since entries are inserted relative to its
            // end. ShowLastOpenedFiles adds entries without removing any, and this first call
            // starts from a File menu that has none.
            ShowLastOpenedFiles();

            foreach(MenuItem mi in MenuItems)
            {
                // Comes last, so the update also reaches the recent-file items just added.
                IconMenuItem.UpdateWithAllChildren(mi);
            }
        }

		///<summary>
		/// Clear out destination menu and copy over the content of source menu. 
		///</summary>
		///<param name="sourceMenu">The items to copy from.</param>
		///<param name="destinationMenu">The menu to copy to.</param>
		static void CopyItemsFromMenu(Menu sourceMenu, Menu destinationMenu)
		{
			// Clearing first drops the placeholder or the items of the previous popup, so entries
			// never pile up over repeated openings.
			destinationMenu.MenuItems.Clear();
		
			for (int i = 0; i < sourceMenu.MenuItems.Count; i++)
			{
				// Items are copied, not moved: adding a source item to another collection would
				// take it out of the controller's menu, since a WinForms MenuItem has one parent.
				// The ToolMenuItem test comes first, so an item passing both tests is copied with
				// the ToolMenuItem constructor.
				if (sourceMenu.MenuItems[i] is ToolMenuItem)
				{
					ToolMenuItem mi = new ToolMenuItem(sourceMenu.MenuItems[i] as ToolMenuItem);
					destinationMenu.MenuItems.Add(mi);
				}
				else if (sourceMenu.MenuItems[i] is IconMenuItem)
				{
					IconMenuItem mi = new IconMenuItem(sourceMenu.MenuItems[i] as IconMenuItem);
					destinationMenu.MenuItems.Add(mi);
				}
				else
				{
					// Any other item, such as a "-" separator, is rebuilt from its Text alone; its
					// shortcut, handlers and children are not carried over.
					MenuItem mi = new MenuItem(sourceMenu.MenuItems[i].Text);
					destinationMenu.MenuItems.Add(mi);
				}
			}
		}

		/// <summary>
		/// Called from each tool item's Popup handler with the opening item as toolMenuItem; if
		/// either menu is null nothing changes, and the item keeps the children it already has.
		/// </summary>
		static void RefreshToolMenu(Menu toolMenuItem, GetToolMenuDelegate getToolMenuDelegate)
		{
		    // Santitary Checks
		    if (toolMenuItem == null)
		        return;

            Menu sourceMenu = getToolMenuDelegate();

            // Santitary Checks
            if (sourceMenu == null)
                return;

			CopyItemsFromMenu(sourceMenu, toolMenuItem);	
        }

        /// <summary>
        /// Only the direct children of menuItem are processed, so items in nested submenus such as
        /// Export, Setting or the tool submenus keep their images unchanged. Both the normal Image
        /// and the greyed ImageGrey are passed to RTLUtility.SetRightToLeft when present.
        /// </summary>
        void SetMenuItemIconToMirror(MenuItem menuItem)
        {
            foreach(MenuItem mi in menuItem.MenuItems)
            {
                if(mi is IconMenuItem)
                {
                    IconMenuItem imi = (IconMenuItem)mi;
                    if(imi.Image != null)
                        RTLUtility.SetRightToLeft(imi.Image);
                    if(imi.ImageGrey != null)
                        RTLUtility.SetRightToLeft(imi.ImageGrey);
                }
            }
        }

        public void AddFilenameToRecentFilesMenu(string fileName)
        {
            // fileName must be non-empty, because its last character is read. A name ending in '~'
            // returns at once, leaving both LastFiles and the menu unchanged.
            if (fileName[fileName.Length - 1] != '~') // Don't allow backup files to pop up.
            {
                // Removes the recent-file entries currently shown. With three entries the File
                // menu has 16 items: 0-9 fixed, 10 separator, 11-13 files, 14 separator, 15 Exit.
                // Each pass computes index 11 (16-2-3+0, 15-2-3+1, 14-2-3+2), because Count drops
                // by one as i rises by one, so the separator at 10 stays.
                for (int i = 0; i < GlobalSettings.LastFiles.Count; i++)
                    m_fileMenuItem.MenuItems.RemoveAt(m_fileMenuItem.MenuItems.Count - 2 - GlobalSettings.LastFiles.Count + i);

                if (GlobalSettings.LastFiles.Count == 0)
                {
                    // With no recent files yet, the item at Count - 2 is checked, and a separator
                    // is added above Exit only when that item is not already a "-".
                    if (m_fileMenuItem.MenuItems[m_fileMenuItem.MenuItems.Count - 2 - GlobalSettings.LastFiles.Count].Text != "-")
                    {
                        MenuItem lineMenuItem = new MenuItem("-");
                        m_fileMenuItem.MenuItems.Add(m_fileMenuItem.MenuItems.Count - 1, lineMenuItem);
                    }

                    GlobalSettings.LastFiles.Add(fileName);
                }
                else if (GlobalSettings.LastFiles.Count > 0 && !GlobalSettings.LastFiles.Contains(fileName))
                {
                    // Below five entries the name is appended. At five or more, the entries shift
                    // down one place, the first is dropped and the new name takes the last slot,
                    // so the count is unchanged: [A,B,C,D,E] plus F gives [B,C,D,E,F].
                    if (GlobalSettings.LastFiles.Count < 5)
                    {
                        GlobalSettings.LastFiles.Add(fileName);
                    }
                    else
                    {
                        for (int i = 0; i < GlobalSettings.LastFiles.Count - 1; i++)
                        {
                            GlobalSettings.LastFiles[i] = GlobalSettings.LastFiles[i + 1];
                        }
                        GlobalSettings.LastFiles[GlobalSettings.LastFiles.Count - 1] = fileName;
                    }
                }
                else if (GlobalSettings.LastFiles.Contains(fileName))
                {
                    // A name already listed moves to the end, the newest position, and the count
                    // stays the same.
                    int valueOfFileName = GlobalSettings.LastFiles.IndexOf(fileName);
                    GlobalSettings.LastFiles.RemoveAt(valueOfFileName);
                    GlobalSettings.LastFiles.Add(fileName);
                }

                // Rebuilds the menu entries from the updated list; the old ones were removed at
                // the top of this method.
                ShowLastOpenedFiles();
            }
        }

        /// <summary>
        /// Inserts one File-menu entry per LastFiles item above the last separator and Exit,
        /// without removing existing entries, so callers must first clear the old ones as
        /// AddFilenameToRecentFilesMenu does.
        /// </summary>
        public void ShowLastOpenedFiles()
        {
            // trims filenames if longer than maxFileNameLength
            int maxFileNameLength = 40;

            // Each insert goes to Count - 2, which moves one place down after every insert. With
            // [A,B,C] and a 12-item menu, C lands at 10, B at 11 and A at 12, so the last list
            // entry, the newest, ends up on top.
            for (int j = GlobalSettings.LastFiles.Count - 1; j >= 0; j--) // have to go in reverse order
            {
                string fileName;
                // Entries with a directory part show only the file name, shortened if needed;
                // entries without one show their text in full and are never shortened.
                if (System.IO.Path.GetDirectoryName(GlobalSettings.LastFiles[j].ToString()) != "")
                {
                    fileName = System.IO.Path.GetFileName(GlobalSettings.LastFiles[j].ToString());

                    if (fileName.Length > maxFileNameLength) 
                    {
                        int triple_dot_size = 3;
                        int dotIndex = fileName.LastIndexOf(".");
                        // The extension, dot included, is kept only when a dot exists and the
                        // extension is at most 37 characters long (40 minus the three dots);
                        // otherwise the cut runs to the end of the string.
                        int extensionLengthIncludingDot = (dotIndex < 0 || fileName.Length - dotIndex > maxFileNameLength - triple_dot_size) ? 0 : fileName.Length - dotIndex;
                        int triple_dot_start_offset = maxFileNameLength - triple_dot_size - extensionLengthIncludingDot;
                        // A 50-character name ending in ".docx" has its dot at 45, so it keeps 5
                        // extension characters. The cut starts at 40-3-5=32 and removes 50-32-5=13
                        // characters, then "..." goes in at 32, giving 32+3+5=40 characters. With
                        // no kept extension, 37 characters remain and "..." follows them.
                        fileName = fileName.Remove(triple_dot_start_offset, fileName.Length - triple_dot_start_offset - extensionLengthIncludingDot);
                        fileName = fileName.Insert(triple_dot_start_offset, "...");
                    }
                }
                else
                {
                    fileName = GlobalSettings.LastFiles[j].ToString();
                }
                
                IconMenuItem lastUsedFileMenuItem = new IconMenuItem(fileName);
                // Tag holds the untrimmed entry, since Text may have been shortened.
                lastUsedFileMenuItem.Tag = GlobalSettings.LastFiles[j].ToString();
        
                // Clicks on the entry are handled by MainForm.OnFilePress.
                lastUsedFileMenuItem.Click += new EventHandler(m_mainForm.OnFilePress);
            
                m_fileMenuItem.MenuItems.Add(m_fileMenuItem.MenuItems.Count - 2, lastUsedFileMenuItem);
            }

            // With n entries in place, Count - 3 - n is the item just above the first recent
            // entry. When it is not a separator, one is inserted at Count - 2 - n, directly above
            // that entry. On a 15-item menu with three entries, index 9 (Setting) is checked and
            // the separator goes in at 10.
            if (GlobalSettings.LastFiles.Count > 0 && m_fileMenuItem.MenuItems[m_fileMenuItem.MenuItems.Count - 3 - GlobalSettings.LastFiles.Count].Text != "-")
            {
                m_fileMenuItem.MenuItems.Add(m_fileMenuItem.MenuItems.Count - 2 - GlobalSettings.LastFiles.Count, new MenuItem("-"));
            }
        }
    }
}
