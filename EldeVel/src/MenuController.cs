/*
 * Keeps one shared set of WinForms context menus for the zoom presets, the toolbars and each
 * drawing tool, and rebuilds their items from the mouse person's GUI commands and tool profiles.
 * DrawAllMenus fills the three text menus first, then builds every tool menu with a single
 * GDIEngine2 that it disposes at the end. Each tool menu gets one item per variant image, in the
 * profile's order, usually followed by a separator and a customize item. The item at the tool
 * command's SelectedIndex is then checked. ZoomChanged, on the IMenuListener side, keeps the
 * checked zoom preset in step with the current zoom.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using EldeVel.Localization;
using EldeVel.Utility;
using EldeVel.Model.Interface;
using EldeVel.GuiCommands;
using EldeVel.Graphics;
using EldeVel.Model.Profiler;
using EldeVel.Model;
using EldeVel.Model.SingletonRepository;
using EldeVel.Controller.CommonGuiCommands.commands.CommonCommands;
using EldeVel.Controller.CommonGuiCommands.Base;

namespace EldeVel
{
    /// <summary>
    /// Reached only through GetInstance, since the constructor is private. The menu objects live as
    /// long as the instance, and only their items are ever replaced.
    /// </summary>
    public sealed class MenuController : IDisposable, IMenuListener
    {
        private IController m_Presenter;
        private readonly ContextMenu m_LineMenu;
        private readonly ContextMenu m_BlackPenMenu;
        private readonly ContextMenu m_BluePenMenu;
        private readonly ContextMenu m_RedPenMenu;
        private readonly ContextMenu m_GreenPenMenu;
        private readonly ContextMenu m_FancyPenMenu;
        private readonly ContextMenu m_HighlighterMenu;
        private readonly ContextMenu m_TextMenu;
        private readonly ContextMenu m_EraserMenu;
        private readonly ContextMenu m_ShapeMenu;
        private readonly ContextMenu m_ZoomMenu;
        private readonly ContextMenu m_FullscreenToolbarsMenu;
        private readonly ContextMenu m_ToolbarsMenu;



        /// <summary>
        /// The single instance, created on the first GetInstance call and never reset by this
        /// class.
        /// </summary>
        static MenuController controller;
        public IController MenuControllerPresenter
        {
            get
            {
                return m_Presenter;
            }
            set
            {
                m_Presenter = value;
            }
        }

        #region Constructor

        /// <summary>
        /// Creates the thirteen menus empty. They hold no items until DrawAllMenus or the matching
        /// public Draw method runs.
        /// </summary>
        private MenuController()
        {
            // Instantiate Context menus

            m_LineMenu = new ContextMenu();
            m_BlackPenMenu = new ContextMenu();
            m_BluePenMenu = new ContextMenu();
            m_RedPenMenu = new ContextMenu();
            m_GreenPenMenu = new ContextMenu();
            m_FancyPenMenu = new ContextMenu();
            m_HighlighterMenu = new ContextMenu();
            m_TextMenu = new ContextMenu();
            m_ShapeMenu = new ContextMenu();
            m_EraserMenu = new ContextMenu();
            m_ZoomMenu = new ContextMenu();
            m_FullscreenToolbarsMenu = new ContextMenu();
            m_ToolbarsMenu = new ContextMenu();

        }

        /// <summary>
        /// Creates the instance lazily on the first call. Later calls return the same object, so
        /// every caller shares the same menus.
        /// </summary>
        public static MenuController GetInstance()
        {
            if (controller == null)
            {
                controller = new MenuController();
            }
            return controller;
        }


        /// <summary>
        /// Each step clears its own menu first, so calling this again replaces items instead of
        /// adding duplicates. The engine is used only by the profiles' InitToolVariantImages calls
        /// and is disposed after all ten tool menus are built.
        /// </summary>
        public void DrawAllMenus()
        {
            GDIEngine2 engine = new GDIEngine2();

            this.InitZoomMenu();
            this.InitToolbarsMenu();
            this.InitFullscreenToolbarsMenu();


            this.DrawLineMenu(engine);
            this.DrawBlackPenMenu(engine);
            this.DrawBluePenMenu(engine);
            this.DrawRedPenMenu(engine);
            this.DrawGreenPenMenu(engine);
            this.DrawFancyPenMenu(engine);
            this.DrawHighlighterMenu(engine);
            this.DrawTextMenu(engine);
            this.DrawShapeMenu(engine);
            this.DrawEraserMenu(engine);
            engine.Dispose();
        }

        /// <summary>
        /// Looked up again on every call through ServiceManager, so the menus bind to the commands
        /// of whichever person is the mouse person when they are built.
        /// </summary>
        private IGuiCommandManager GetGuiManager()
        {
            IGuiCommandManager guiManager = ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
            return guiManager;
        }

        /// <summary>
        /// Items 0 to 8 are the percentage presets and the two page fits, item 9 is a separator,
        /// and items 10 and 11 are the page display modes. The second number is 0 for the first
        /// block and 1 for the second.
        /// </summary>
        private void InitZoomMenu()
        {
            IGuiCommandManager guiManager = this.GetGuiManager();
            this.m_ZoomMenu.MenuItems.Clear();
            // Both branches build the same nine items. They differ only in that right-to-left
            // locales pass the percent labels through RTLUtility.StringFormatLRO, so a preset
            // added to one list must also be added to the other.
            if (Locale.IsRightToLeft)
            {
                this.m_ZoomMenu.MenuItems.AddRange(new IconMenuItem[]{
				new IconMenuItem(RTLUtility.StringFormatLRO(Locale.Percent300),0,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom300)),
				new IconMenuItem(RTLUtility.StringFormatLRO(Locale.Percent200),1,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom200)),
				new IconMenuItem(RTLUtility.StringFormatLRO(Locale.Percent150),2,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom150)),
				new IconMenuItem(RTLUtility.StringFormatLRO(Locale.Percent125),3,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom125)),
				new IconMenuItem(RTLUtility.StringFormatLRO(Locale.Percent100),4,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom100)),
				new IconMenuItem(RTLUtility.StringFormatLRO(Locale.Percent75),5,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom75)),
				new IconMenuItem(RTLUtility.StringFormatLRO(Locale.Percent50),6,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom50)),
				new IconMenuItem(Locale.EntirePage,7,0,true, false, true,guiManager.GetCommand(GuiCommandType.FitToPage)),
				new IconMenuItem(Locale.PageWidth,8,0,true, true, true,guiManager.GetCommand(GuiCommandType.FitToWidth))});
            }
            else
            {
                this.m_ZoomMenu.MenuItems.AddRange(new IconMenuItem[]{
				new IconMenuItem(Locale.Percent300,0,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom300)),
				new IconMenuItem(Locale.Percent200,1,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom200)),
				new IconMenuItem(Locale.Percent150,2,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom150)),
				new IconMenuItem(Locale.Percent125,3,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom125)),
				new IconMenuItem(Locale.Percent100,4,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom100)),
				new IconMenuItem(Locale.Percent75,5,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom75)),
				new IconMenuItem(Locale.Percent50,6,0,true, false, true,guiManager.GetCommand(GuiCommandType.Zoom50)),
				new IconMenuItem(Locale.EntirePage,7,0,true, false, true,guiManager.GetCommand(GuiCommandType.FitToPage)),
				new IconMenuItem(Locale.PageWidth,8,0,true, true, true,guiManager.GetCommand(GuiCommandType.FitToWidth))});
            }
            // The separator takes index 9, which keeps the numbering continuous between the two
            // blocks.
            this.m_ZoomMenu.MenuItems.Add(MainFormMenu.CreateMenuSeparator(9));
            this.m_ZoomMenu.MenuItems.AddRange(new IconMenuItem[]{
			new IconMenuItem(Locale.SinglePageDisplay,10,1,true, true, true,guiManager.GetCommand(GuiCommandType.SingleNormalizePageMode)),
			new IconMenuItem(Locale.DualPageDisplay,11,1,true, false, true,guiManager.GetCommand(GuiCommandType.DualPageMode))});
        }

        /// <summary>
        /// Lists three toolbars, each label stripped by RemoveAccelerationKeys, with -1 as the
        /// second number for every item. The view entry is bound to ViewToolBarjButton.
        /// </summary>
        private void InitFullscreenToolbarsMenu()
        {
            IGuiCommandManager guiManager = this.GetGuiManager();
            this.m_FullscreenToolbarsMenu.MenuItems.Clear();
            this.m_FullscreenToolbarsMenu.MenuItems.AddRange(new IconMenuItem[]{
			new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.FileEditToolbar),0,-1,true, false, true,guiManager.GetCommand(GuiCommandType.FileEditToolBar)),
			new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.ToolToolbar),1,-1,true, false, true,guiManager.GetCommand(GuiCommandType.ToolToolBar)),
			new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.ViewToolbar),2,-1,true, false, true,guiManager.GetCommand(GuiCommandType.ViewToolBarjButton))});
        }

        /// <summary>
        /// Uses an IconMenuItem overload without the second number, and is the only text menu here
        /// passed to RTLUtility.SetRightToLeft.
        /// </summary>
        private void InitToolbarsMenu()
        {
            IGuiCommandManager guiManager = this.GetGuiManager();
            this.m_ToolbarsMenu.MenuItems.Clear();
            this.m_ToolbarsMenu.MenuItems.AddRange(new IconMenuItem[]{
			new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.FileEditToolbar),0,false,true,true,guiManager.GetCommand(GuiCommandType.FileEditToolBar)),
			new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.PageToolbar),1,false,true,true,guiManager.GetCommand(GuiCommandType.PageToolbar)),
			new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.ToolToolbar),2,false,true,true,guiManager.GetCommand(GuiCommandType.ToolToolBar)),
			new IconMenuItem(Locale.RemoveAccelerationKeys(Locale.ZoomToolbar),3,false,true,true,guiManager.GetCommand(GuiCommandType.ZoomToolBar))});
            RTLUtility.SetRightToLeft(this.m_ToolbarsMenu);
        }







        #region IMenuListener Members

        /// <summary>The program shows no status bar: the pointer's position is shown nowhere.</summary>
        public void UpdateStatusBarPanel(int x, int y)
        {
        }

        /// <summary>
        /// Marks the zoom preset that matches the new zoom, none when none does; int.MaxValue
        /// stands for page width and int.MinValue for the entire page. A preset checked at its own
        /// zoom does not zoom again.
        /// </summary>
        public void ZoomChanged(int newZoom)
        {
            // int.MaxValue and int.MinValue are resolved first, and the next condition skips
            // TryParse for them, so FitToWidth or FitToPage is kept. For example, int.MinValue
            // yields FitToPage, and the loop checks only that command.
            GuiCommandType preset = newZoom == int.MaxValue ? GuiCommandType.FitToWidth : GuiCommandType.FitToPage;
            // Any other zoom is looked up by name: 150 builds "Zoom150" and parses to
            // GuiCommandType.Zoom150. A zoom with no matching ZoomN member fails the parse, and
            // TryParse then leaves the enum's default value in preset. None is therefore assigned
            // explicitly instead of relying on that default.
            if (newZoom != int.MaxValue && newZoom != int.MinValue && !Enum.TryParse("Zoom" + newZoom, out preset))
                preset = GuiCommandType.None;
            // The presets form one radio group, the one Zoom100 belongs to.
            foreach (AbstractGuiRadioCommand command in ((AbstractGuiRadioCommand)this.GetGuiManager().GetCommand(GuiCommandType.Zoom100)).GroupParent.CommandList)
                command.Checked = command.Type == preset;
        }

        #endregion

        /// <summary>
        /// The menu fields are readonly, so a caller may keep a returned menu. Later rebuilds
        /// change its items in place.
        /// </summary>
        public ContextMenu FullscreenToolbarsMenu
        {
            get
            {
                return this.m_FullscreenToolbarsMenu;
            }
        }

        public ContextMenu ZoomMenu
        {
            get
            {
                return this.m_ZoomMenu;
            }
        }

        public ContextMenu LineMenu
        {
            get
            {
                return this.m_LineMenu;
            }
        }

        public ContextMenu BlackPenMenu
        {
            get
            {
                return this.m_BlackPenMenu;
            }
        }

        public ContextMenu BluePenMenu
        {
            get
            {
                return this.m_BluePenMenu;
            }
        }

        public ContextMenu RedPenMenu
        {
            get
            {
                return this.m_RedPenMenu;
            }
        }

        public ContextMenu GreenPenMenu
        {
            get
            {
                return this.m_GreenPenMenu;
            }
        }

        public ContextMenu FancyPenMenu
        {
            get
            {
                return this.m_FancyPenMenu;
            }
        }

        public ContextMenu HighlighterMenu
        {
            get
            {
                return this.m_HighlighterMenu;
            }
        }

        public ContextMenu TextMenu
        {
            get
            {
                return this.m_TextMenu;
            }
        }

        public ContextMenu EraserMenu
        {
            get
            {
                return this.m_EraserMenu;
            }
        }

        public ContextMenu ShapeMenu
        {
            get
            {
                return this.m_ShapeMenu;
            }
        }
        public ContextMenu ToolbarsMenu
        {
            get
            {
                return this.m_ToolbarsMenu;
            }
        }

        #endregion

        #region Initialisation
        /// <summary>
        /// First asks the line profile to render its variant images with the given engine. It then
        /// adds one ToolMenuItem per image, each bound to the Line command, so item i always stands
        /// for variant i.
        /// </summary>
        public void DrawLineMenu(IEngine engine)
        {
            m_LineMenu.MenuItems.Clear();
            IGuiCommandManager guiManager = this.GetGuiManager();
            LineProfile lineProfile = ServiceManager.GetPersonManager().GetMousePerson().Profile.LineProfile;
            LineGuiCommand lineCommand = (LineGuiCommand)guiManager.GetCommand(GuiCommandType.Line);


            lineProfile.InitToolVariantImages(engine);
            List<Bitmap> lineToolVariantImages = lineProfile.ToolVariantImages;

            int lineToolImagesCount = lineToolVariantImages.Count;
            for (int i = 0; i < lineToolImagesCount; i++)
            {
                ToolMenuItem menu = new ToolMenuItem(lineCommand);
                menu.Image = lineToolVariantImages[i];
                RTLUtility.SetRightToLeft(menu.Image);
                m_LineMenu.MenuItems.Add(menu);

                // In right-to-left locales, the menu that contains the item is reached through its
                // Parent and switched to RightToLeft.Yes. Parent is set only once the item has
                // been added above, so these two steps can't swap. This runs on every iteration.
                if (Locale.IsRightToLeft)
                {
                    ContextMenu contextMenu = menu.Parent.GetContextMenu();
                    if (contextMenu != null)
                        contextMenu.RightToLeft = RightToLeft.Yes;
                }
            }

            // The separator and customize item go after all variants, so variant indexes start at
            // 0. The check below therefore needs SelectedIndex to be smaller than the image count,
            // because index Count is the separator.
            this.m_LineMenu.MenuItems.Add(new MenuItem("-"));

            this.m_LineMenu.MenuItems.Add(new IconMenuItem(guiManager.GetCommand(GuiCommandType.LineCustomize)));

            //set the selected index of m_LineMenuItem checked
            this.m_LineMenu.MenuItems[lineCommand.SelectedIndex].Checked = true;
        }

        /// <summary>
        /// Shared builder for the five pen menus. It renders the profile's variant images, adds one
        /// ToolMenuItem per image bound to the pGuiCommandType command, then checks the item at
        /// that command's SelectedIndex. The command must be an AbstractGuiMultivariantToolCommand,
        /// or the cast throws.
        /// </summary>
        public void DrawPenMenu(IEngine engine, ContextMenu cmenu, GuiCommandType pGuiCommandType, GuiCommandType pGuiCommandCustomizeType, AbstractProfiler profile)
        {
            cmenu.MenuItems.Clear();
            IGuiCommandManager guiManager = this.GetGuiManager();

            AbstractGuiMultivariantToolCommand command = (AbstractGuiMultivariantToolCommand)guiManager.GetCommand(pGuiCommandType);

            profile.InitToolVariantImages(engine);
            List<Bitmap> penToolVariantImages = profile.ToolVariantImages;

            int lineToolImagesCount = penToolVariantImages.Count;
            for (int i = 0; i < lineToolImagesCount; i++)
            {
                ToolMenuItem menu = new ToolMenuItem(command);
                menu.Image = penToolVariantImages[i];
                RTLUtility.SetRightToLeft(menu.Image);
                cmenu.MenuItems.Add(menu);
            }

            IGuiCommand customizeCommand = guiManager.GetCommand(pGuiCommandCustomizeType);
            // When GetCommand returns null for the customize type, both the separator and the
            // customize item are left out, and the menu holds only the variants.
            if (customizeCommand != null)
            {
                cmenu.MenuItems.Add(new MenuItem("-"));
                cmenu.MenuItems.Add(new IconMenuItem(customizeCommand));
            }

            // Variants fill indexes 0 to Count-1, so SelectedIndex must fall in that range. For
            // example, with four variants and a customize item, index 4 would check the separator,
            // and index 6 is past the end and throws.
            cmenu.MenuItems[command.SelectedIndex].Checked = true;
        }

        public void DrawBlackPenMenu(IEngine engine)
        {
            DrawPenMenu(engine, m_BlackPenMenu,
                             GuiCommandType.TYPE_PEN_BLACK,
                             GuiCommandType.TYPE_PEN_BLACK_CUSTOMIZE,
                             ServiceManager.GetPersonManager().GetMousePerson().Profile.BlackPenProfile);
        }

        public void DrawBluePenMenu(IEngine engine)
        {
            DrawPenMenu(engine, m_BluePenMenu,
                             GuiCommandType.TYPE_PEN_BLUE,
                             GuiCommandType.TYPE_PEN_BLUE_CUSTOMIZE,
                             ServiceManager.GetPersonManager().GetMousePerson().Profile.BluePenProfile);
        }

        public void DrawRedPenMenu(IEngine engine)
        {
            DrawPenMenu(engine, m_RedPenMenu,
                             GuiCommandType.TYPE_PEN_RED,
                             GuiCommandType.TYPE_PEN_RED_CUSTOMIZE,
                             ServiceManager.GetPersonManager().GetMousePerson().Profile.RedPenProfile);
        }

        public void DrawGreenPenMenu(IEngine engine)
        {
            DrawPenMenu(engine, m_GreenPenMenu,
                             GuiCommandType.TYPE_PEN_GREEN,
                             GuiCommandType.TYPE_PEN_GREEN_CUSTOMIZE,
                             ServiceManager.GetPersonManager().GetMousePerson().Profile.GreenPenProfile);
        }

        /// <summary>
        /// The fancy pen binds to the generic TYPE_PEN command and to TYPE_PEN_SELECTED_CUSTOMIZE,
        /// not to colour-specific commands.
        /// </summary>
        public void DrawFancyPenMenu(IEngine engine)
        {
            DrawPenMenu(engine, m_FancyPenMenu,
                             GuiCommandType.TYPE_PEN,
                             GuiCommandType.TYPE_PEN_SELECTED_CUSTOMIZE,
                             ServiceManager.GetPersonManager().GetMousePerson().Profile.FancyPenProfile);
        }

        /// <summary>
        /// Follows the pen layout, using the Highlighter command. The separator and
        /// CustomizeHighlighterButton item are always added, so SelectedIndex must stay below the
        /// variant count.
        /// </summary>
        public void DrawHighlighterMenu(IEngine engine)
        {
            m_HighlighterMenu.MenuItems.Clear();
            IGuiCommandManager guiManager = this.GetGuiManager();
            HighlighterGuiCommand highliterCommand = (HighlighterGuiCommand)guiManager.GetCommand(GuiCommandType.Highlighter);

            AbstractProfiler profile = ServiceManager.GetPersonManager().GetMousePerson().Profile.HighlighterProfile;
            profile.InitToolVariantImages(engine);
            List<Bitmap> highlightToolVariantImages = profile.ToolVariantImages;

            int highlightToolImagesCount = highlightToolVariantImages.Count;
            for (int i = 0; i < highlightToolImagesCount; i++)
            {
                ToolMenuItem menu = new ToolMenuItem(highliterCommand);
                menu.Image = highlightToolVariantImages[i];
                RTLUtility.SetRightToLeft(menu.Image);
                m_HighlighterMenu.MenuItems.Add(menu);
            }

            this.m_HighlighterMenu.MenuItems.Add(new MenuItem("-"));

            this.m_HighlighterMenu.MenuItems.Add(new IconMenuItem(guiManager.GetCommand(GuiCommandType.CustomizeHighlighterButton)));

            this.m_HighlighterMenu.MenuItems[highliterCommand.SelectedIndex].Checked = true;
        }

        /// <summary>
        /// Same pattern for the Text command and text profile, with the TextCustomizing item after
        /// the separator.
        /// </summary>
        public void DrawTextMenu(IEngine engine)
        {
            m_TextMenu.MenuItems.Clear();
            IGuiCommandManager guiManager = this.GetGuiManager();
            TextGuiCommand textCommand = (TextGuiCommand)guiManager.GetCommand(GuiCommandType.Text);

            TextProfile profile = ServiceManager.GetPersonManager().GetMousePerson().Profile.TextProfile;
            profile.InitToolVariantImages(engine);
            List<Bitmap> textToolVariantImages = profile.ToolVariantImages;

            int textToolImagesCount = textToolVariantImages.Count;
            for (int i = 0; i < textToolImagesCount; i++)
            {
                ToolMenuItem menu = new ToolMenuItem(textCommand);
                menu.Image = textToolVariantImages[i];
                RTLUtility.SetRightToLeft(menu.Image);
                m_TextMenu.MenuItems.Add(menu);
                
            }

            this.m_TextMenu.MenuItems.Add(new MenuItem("-"));

            this.m_TextMenu.MenuItems.Add(new IconMenuItem(guiManager.GetCommand(GuiCommandType.TextCustomizing)));

            this.m_TextMenu.MenuItems[textCommand.SelectedIndex].Checked = true;
        }

        /// <summary>
        /// The eraser menu holds only its variants, with no separator or customize item, so
        /// SelectedIndex may address any item in it.
        /// </summary>
        public void DrawEraserMenu(IEngine engine)
        {
            m_EraserMenu.MenuItems.Clear();
            IGuiCommandManager guiManager = this.GetGuiManager();
            EraserGuiCommand eraserCommand = (EraserGuiCommand)guiManager.GetCommand(GuiCommandType.Eraser);

            AbstractProfiler profile = ServiceManager.GetPersonManager().GetMousePerson().Profile.EraserProfile;
            profile.InitToolVariantImages(engine);
            List<Bitmap> eraserToolVariantImages = profile.ToolVariantImages;


            int eraserToolVariantImagesCount = eraserToolVariantImages.Count;
            for (int i = 0; i < eraserToolVariantImagesCount; i++)
            {
                ToolMenuItem menu = new ToolMenuItem(eraserCommand);
                menu.Image = eraserToolVariantImages[i];
                menu.ImageGrey = null;
                menu.Index = i;
                menu.MenuStyle = EldeVel.Utility.MenuStyle.Normal;
                RTLUtility.SetRightToLeft(menu.Image);
                m_EraserMenu.MenuItems.Add(menu);
            }

            this.m_EraserMenu.MenuItems[eraserCommand.SelectedIndex].Checked = true;
        }

        /// <summary>
        /// Same pattern for the DrawVariantShape command, which the cast requires to be a
        /// ShapeGuiCommand, with a CustomizeShape item after the separator.
        /// </summary>
        public void DrawShapeMenu(IEngine engine)
        {
            m_ShapeMenu.MenuItems.Clear();
            IGuiCommandManager guiManager = this.GetGuiManager();

            ShapeGuiCommand shapeCommand = (ShapeGuiCommand)guiManager.GetCommand(GuiCommandType.DrawVariantShape);

            ShapeProfile profile = ServiceManager.GetPersonManager().GetMousePerson().Profile.ShapeProfile;
            profile.InitToolVariantImages(engine);
            List<Bitmap> shapeToolVariantImages = profile.ToolVariantImages;


            int shapeToolImagesCount = shapeToolVariantImages.Count;
            for (int i = 0; i < shapeToolImagesCount; i++)
            {
                ToolMenuItem menu = new ToolMenuItem(shapeCommand);
                menu.Image = shapeToolVariantImages[i];
                RTLUtility.SetRightToLeft(menu.Image);
                m_ShapeMenu.MenuItems.Add(menu);
            }

            this.m_ShapeMenu.MenuItems.Add(new MenuItem("-"));

            this.m_ShapeMenu.MenuItems.Add(new IconMenuItem(guiManager.GetCommand(GuiCommandType.CustomizeShape)));

            this.m_ShapeMenu.MenuItems[shapeCommand.SelectedIndex].Checked = true;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Walks the line menu and disposes the image of each item that is an IconMenuItem and has
        /// one.
        /// </summary>
        public void Dispose()
        {
            //Dispose the line menu item images
            foreach (MenuItem mItem in m_LineMenu.MenuItems)
            {
                // The type test keeps plain MenuItems, such as the "-" separator, out of the cast.
                if (mItem is IconMenuItem && ((IconMenuItem)mItem).Image != null)
                {
                    ((IconMenuItem)mItem).Image.Dispose();
                }
            }
        }

        #endregion

    }
}
