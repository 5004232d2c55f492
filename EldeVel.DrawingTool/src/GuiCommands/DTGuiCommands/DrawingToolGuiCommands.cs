/*
 * Registers the drawing tool's GUI commands with the command manager passed to Initialize, then
 * looks each one up again by its GuiCommandType to attach icons. Almost every command is built
 * from the same person and controller, and the controller is fetched once from ServiceManager. The
 * capture and print commands take these two in reverse order, and the PowerPoint and page-step
 * commands take only the person. Icons are found by type, so each InitIcons call has to come after
 * the Register call that adds a command of that type. The manager is kept in a field so the
 * private GetCommand helper can reach it later.
 */
using EldeVel.Controller.CommonGuiCommands;
using EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands;
using EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.ObjectProperties;
using EldeVel.DrawingTool.GuiCommands.DTGuiCommands;
using EldeVel.DrawingTool.Properties;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.interfaces;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands.DTGuiCommands
{
    sealed class DrawingToolGuiCommands : IGuiCommandsInitializer
    {
        /// <summary>
        /// Set only by Initialize; until then GetCommand returns null instead of reaching the
        /// manager.
        /// </summary>
        private IGuiCommandManager m_manager;

        public void Initialize(IGuiCommandManager mng)
        {
            m_manager = mng;

            IPerson person = mng.Person;

            // The back and next images go through RTLUtility here, before they are handed to the
            // whiteboard's previous and next page commands further down, so those commands receive
            // the images as processed.
            RTLUtility.SetRightToLeft(Resources.back);
            RTLUtility.SetRightToLeft(Resources.next);

            // Fetched once, so every command constructed below shares this same controller.
            IController controller = ServiceManager.GetController();

            //Edit menu
            m_manager.Register(new WBSelectAllGuiCommand(person, controller));
            m_manager.Register(new WBDisplayAllShadeGuiCommand(person, controller));
            m_manager.Register(new FormatGroupGuiCommand(person, controller));
            m_manager.Register(new FormatUngroupGuiCommand(person, controller));


            // Edit toolbar
            m_manager.Register(new CopySelectionGuiCommand(person, controller));
            m_manager.Register(new CutSelectionGuiCommand(person, controller));
            m_manager.Register(new PasteSelectionGuiCommand(person, controller));
            m_manager.Register(new DeleteSelectionGuiCommand(person, controller));

            m_manager.Register(new FormatFlipHorizontalGuiCommand(person, controller));
            m_manager.Register(new FormatFlipVerticalGuiCommand(person, controller));

            m_manager.Register(new FormatOrderToFrontGuiCommand(person, controller));
            m_manager.Register(new FormatOrderToBackGuiCommand(person, controller));
            m_manager.Register(new FormatOrderStepToFrontGuiCommand(person, controller));
            m_manager.Register(new FormatOrderStepToBackGuiCommand(person, controller));

            m_manager.Register(new FormatFixUnlockGuiCommand(person, controller));
            m_manager.Register(new FormatFixLockInPlaceGuiCommand(person, controller));
            m_manager.Register(new FormatFixAllowMoveGuiCommand(person, controller));
            m_manager.Register(new FormatFixAllowMoveAndRotateGuiCommand(person, controller));

            //Shade menu
            m_manager.Register(new FormatShadeOffGuiCommand(person, controller));
            m_manager.Register(new FormatShadeOnShadedGuiCommand(person, controller));
            m_manager.Register(new FormatShadeOnUnshadedGuiCommand(person, controller));
            m_manager.Register(new FormatFixUnlockAllGuiCommand(person, controller));

            //Page menu
            m_manager.Register(new WBPageBgDelGuiCommand(person, controller));
            m_manager.Register(new WBPageSetGuiCommand(person, controller));

            //Objects menu
            m_manager.Register(new WBEditTextGuiCommand(person, controller));
            // WBEraseAllGuiCommand registers under GuiCommandType.New, so the New icon set further
            // down belongs to this erase-all command.
            m_manager.Register(new WBEraseAllGuiCommand(person, controller));
            m_manager.Register(new WBNavigationBackwardGuiCommand(person, controller));  // Previous Page
            m_manager.Register(new WBNavigationForwardGuiCommand(person, controller));  // Next Page
            m_manager.Register(new WBSaveFileGuiCommand(person, controller));
            m_manager.Register(new WhiteBoardGuiCommand(person, controller));
            m_manager.Register(new WBExitConfirmationDialogGuiCommand(person, controller));

            m_manager.Register(new SelectionPropertiesGuiCommand(person, controller));

            m_manager.Register(new WBOpenFileGuiCommand(person, controller)); // Open file

            // Each lookup below finds a command registered earlier by its type. The two-argument
            // InitIcons calls pass the small image first and the large one second, going by the
            // _sm and _big resource pairs.
            m_manager.GetCommand(GuiCommandType.COPY).InitIcons(Resources.copy_sm, Resources.copy);
            m_manager.GetCommand(GuiCommandType.EditCut)
                     .InitIcons(Resources.cut_sm,
                                Resources.cut_big);

            m_manager.GetCommand(GuiCommandType.Paste)
                     .InitIcons(Resources.paste_sm, // small icon for paste
                                Resources.paste_big); // large icon for paste

            m_manager.GetCommand(GuiCommandType.Delete)
                     .InitIcons(Resources.delete_sm, // small icon for delete
                                Resources.delete_big); // large icon for delete

            m_manager.GetCommand(GuiCommandType.New).
                InitIcons(Resources._new, Resources._new);
            
            m_manager.GetCommand(GuiCommandType.NextPageButton).
                InitIcons(Resources.next, Resources.next);

            m_manager.GetCommand(GuiCommandType.PreviousPageButton).
                InitIcons(Resources.back, Resources.back);
            
            // PageSet gets the save image; it is the command WBEraseAllGuiCommand runs when the
            // user chooses to save before erasing.
            m_manager.GetCommand(GuiCommandType.PageSet).
                InitIcons(Resources.save, Resources.save);

            m_manager.GetCommand(GuiCommandType.eDTOpenFile).
                InitIcons(Resources.open, Resources.open);

            // The four-argument form passes the regular small and large pair followed by the
            // matching pair from the _kid resources.
            m_manager.GetCommand(GuiCommandType.WhiteBackground).
                InitIcons(Resources.whiteboard_s, Resources.whiteboard, Resources.whiteboard_s_kid, Resources.whiteboard_kid);

            // From here on, each command is registered just before its icon call, which keeps the
            // register-then-look-up order.
            m_manager.Register(new CaptureScreenDTGuiCommand(controller, person));
            m_manager.GetCommand(GuiCommandType.CaptureScreenDT).
                InitIcons(Resources.capture_s, Resources.capture, Resources.capture_s_kid, Resources.capture_kid);


            m_manager.Register(new PowerPointGuiCommand(person));
            m_manager.GetCommand(GuiCommandType.PowerPoint).
                InitIcons(Resources.appli_ppt_s, Resources.appli_ppt, Resources.appli_ppt_s_kid, Resources.appli_ppt_kid);

            m_manager.Register(new GoToNextPageGuiCommand(person));
            m_manager.GetCommand(GuiCommandType.PageShowNext).
                InitIcons(Resources.nextPage_big, Resources.nextPage_big);

            m_manager.Register(new GoToPreviousPageGuiCommand(person));
            m_manager.GetCommand(GuiCommandType.PageShowPrevious).
                InitIcons(Resources.prevPage_big, Resources.prevPage_big);

            // Register print command
            m_manager.Register(new PrintGuiCommand(controller, person));
            // Goes through the null-checked helper rather than m_manager directly; the manager was
            // already set at the top of Initialize, so the lookup reaches it.
            GetCommand(GuiCommandType.Print).
                InitIcons(Resources.print_s, Resources.print, Resources.print_s_kid, Resources.print_kid);

            // Register media commands
            m_manager.Register(new MediaPlayGuiCommand(person,controller));
            m_manager.Register(new MediaPauseGuiCommand(person, controller));
            m_manager.Register(new MediaStopGuiCommand(person, controller));
            m_manager.Register(new MediaBWGuiCommand(person, controller));
            m_manager.Register(new MediaFWDGuiCommand(person, controller));
            m_manager.Register(new MediaLoopGuiCommand(person, controller));

        }

        /// <summary>
        /// Looks a command up by type through the stored manager and returns null if Initialize has
        /// not run yet.
        /// </summary>
        private IGuiCommand GetCommand(GuiCommandType commandtype)
        {
            return m_manager != null
                       ? m_manager.GetCommand(commandtype)
                       : null;
        }
    }
}
