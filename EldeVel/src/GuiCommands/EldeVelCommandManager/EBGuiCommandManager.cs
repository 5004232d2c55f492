/*
 * Keeps one process-wide command manager that builds the application's GUI command set on top of
 * GuiCommandManager and tracks which zoom command is checked. RegisterAll(controller, form,
 * fullScreenForm) stores the two forms first and then runs the override. The override lets
 * base.RegisterAll run, then registers the file, edit, navigation, view, format, tool, help and
 * media commands. It also attaches icons to some of them and gathers the zoom and drawing tools
 * into one RadioCommandParent. The zoom methods map a numeric zoom or a CommandNames value onto
 * the checked state of a fixed list of zoom commands through CheckCommand, isCommandChecked and
 * GetCommand, so they depend on those commands having been registered first.
 */
namespace EldeVel.GuiCommands.EldeVelCommandManager
{
    using System;
    using CommonGuiCommands.GuiCommandManager;
    using EldeVel.GuiCommands;
    using EldeVel.GuiCommands.DualSinglePageModesCommands;
    using EldeVel.GuiCommands.ExportCommands;
    using EldeVel.GuiCommands.FileOperationsCommands;
    using EldeVel.GuiCommands.FormatCommands;
    using EldeVel.GuiCommands.MediaCommands;
    using EldeVel.GuiCommands.NavigatorCommands;
    using EldeVel.GuiCommands.PageOperationsCommads;
    using EldeVel.GuiCommands.ToolBarsCommands;
    using EldeVel.GuiCommands.ZoomCommands;
    using EldeVel.Model.Interface;
    using EldeVel.Properties;
    using CommonGuiCommands.@base;

    /// <summary>
    /// Gui command manager of EldeVel that adds EldeVel specific commands.
    /// </summary>
    internal class EBGuiCommandManager : GuiCommandManager
    {
        /// <summary>
        /// Main form of the application
        /// </summary>
        private MainForm mainForm;

        /// <summary>
        /// Full screen form of EldeVel
        /// </summary>
        private FullScreenForm fsForm;

        #region constructor

        /// <summary>
        /// Initializes a new instance of the EBGuiCommandManager class.
        /// </summary>
        private EBGuiCommandManager()
        {
        }       

        #endregion

        #region properties

        /// <summary>
        /// Single shared instance, created on the first read of Instance and reused afterwards; the
        /// private constructor means no other instance can be made outside this class.
        /// </summary>
        private static EBGuiCommandManager m_Manager;
        public static EBGuiCommandManager Instance
        {
            get
            {
                // The null check makes construction happen once, so every later read returns the
                // same object and sees the forms stored by RegisterAll.
                if (m_Manager == null)
                {
                    m_Manager = new EBGuiCommandManager();
                }
                
                return m_Manager;
            }
        }

        #endregion

        #region public methods
        /// <summary>
        /// This method internally calls the base method
        /// and in addition, sets the main form and full screen form.
        /// You must call this method instead of the method RegisterAll(IController pController)
        /// </summary>
        /// <param name="presenter">EldeVel presenter to which commands belong.</param>
        /// <param name="form">EldeVel main form.</param>
        /// <param name="fullScreenForm">Full Screen Form.</param>
        public void RegisterAll(IController presenter, MainForm form, FullScreenForm fullScreenForm)
        {
            // Both forms must be stored before the override runs, because it passes this.mainForm
            // and this.fsForm into many command constructors; if the override is called alone
            // first, these fields still hold their default null and the commands are built with
            // null forms.
            this.mainForm = form;
            this.fsForm = fullScreenForm;
            // Virtual dispatch reaches the override below, since this class overrides
            // RegisterAll(IController).
            RegisterAll(presenter);
        }

        /// <summary>
        /// Reference to EldeVel commands in one place. Used by menu, toolbars
        /// and button builders.
        /// </summary>
        /// <param name="pController">EldeVel controller to which commands belong.</param>
        public override void RegisterAll(IController pController)
        {
            // The base registrations run first. ZoomTool, the PenTool commands and EBPieceStand
            // are looked up further down but never registered in this method, so those lookups
            // rely on registrations made before this point.
            base.RegisterAll(pController);

            #region file commands
            // main commands
            Register(new FileOpenGuiCommand(pController, this.mainForm, this.fsForm));
            // FileOpen is registered just above, so its icon lookup below already finds it; each
            // GetCommand(...).InitIcons call has to come after the Register of that command.
            Register(new FileNewGuiCommand());
            // The four images follow the resource naming order: small, small GR, big, big GR.
            GetCommand(CommandNames.FileNew).InitIcons(Resources.newDoc_sm,
                                      Resources.new_smGR,
                                      Resources.new_big,
                                      Resources.new_bigGR);
            GetCommand(CommandNames.FileOpen).InitIcons(Resources.openFile_sm,
                                      Resources.open_smGR,
                                      Resources.open_big,
                                      Resources.open_bigGR);
            // Save and Save As are given the controller and both forms, like Open.
            Register(new FileSaveGuiCommand(pController, this.mainForm, this.fsForm));
            GetCommand(CommandNames.FileSave).InitIcons(Resources.save_sm,
                                      Resources.save_smGR,
                                      Resources.save_big,
                                      Resources.save_bigGR);
            Register(new FileSaveAsGuiCommand(pController, this.mainForm, this.fsForm));
            // Save As reuses the Save images, so both commands show the same icons.
            GetCommand(CommandNames.FileSaveAs).InitIcons(Resources.save_sm,
                                      Resources.save_smGR,
                                      Resources.save_big,
                                      Resources.save_bigGR);
            // The export commands get the main form but not the full-screen form; print preview
            // gets only the controller.
            Register(new ExportToPictureGuiCommand(pController, this.mainForm));
            Register(new ExportToHTMLGuiCommand(pController, this.mainForm));
            Register(new ExportToPDFGuiCommand(pController, this.mainForm));
            Register(new PrintPreviewGuiCommand(pController));

            Register(new FileInformationGuiCommand(pController));
            Register(new ExportImageSettingsGuiCommand(pController));
            Register(new RecoverySettingsGuiCommand(pController, this.mainForm));

            Register(new FileExitGuiCommand(this.mainForm, pController));
            #endregion

            #region edit commands

            // Paste also gets the full-screen form, while Cut, Copy and Delete get only the main
            // form.
            Register(new PasteGuiCommand(pController, this.mainForm, this.fsForm));
            GetCommand(CommandNames.EditPaste).InitIcons(Resources.paste_sm,
                                      Resources._153_smGR,
                                      Resources.paste_big,
                                      Resources._154_bigGR);
            Register(new CutGuiCommand(pController, this.mainForm));
            GetCommand(CommandNames.EditCut).InitIcons(
                                      Resources.cut_sm,
                                      Resources._151_smGR,
                                      Resources.cut_big,
                                      Resources._152_bigGR);
            Register(new CopyGuiCommand(pController, this.mainForm));
            GetCommand(CommandNames.EditCopy).InitIcons(Resources.copy_sm,
                                      Resources._028_smGR,
                                      Resources.copy,
                                      Resources._029_bigGR);
            Register(new DeleteGuiCommand(pController, this.mainForm));
            GetCommand(CommandNames.EditDelete).InitIcons(Resources.delete_sm,
                                      Resources._155_smGR,
                                      Resources.delete_big,
                                      Resources._156_bigGR);
            // These edit commands take only the controller, except the two insert commands, which
            // also get the main form.
            Register(new SelectAllGuiCommand(pController));
            Register(new EditTextGuiCommand(pController));
            Register(new DisplayAllShadeGuiCommand(pController));
            Register(new InsertPictureFileGuiCommand(pController, this.mainForm));
            Register(new InsertMediaFileGuiCommand(pController, this.mainForm));
            #endregion

            #region nav commands
            // Next page, previous page and Clear Current Page get both forms. Commands built with
            // only the main form hold no reference to the full-screen form.
            Register(new GoToNextPageGuiCommand(pController, this.mainForm, this.fsForm));
            GetCommand(CommandNames.NavNextPage).InitIcons(Resources.nextpage_sm,
                                      Resources._030_smGR,
                                      Resources.nextpage_big, 
                                      Resources._031_bigGR);
            Register(new GoToPreviousPageGuiCommand(pController, this.mainForm, this.fsForm));
            GetCommand(CommandNames.NavPreviousPage).InitIcons(Resources.prevpage_sm, 
                                      Resources._032_smGR, 
                                      Resources.prevpage_big,
                                      Resources._033_bigGR);
            // Adding a page or a page copy is given only the main form, not the controller.
            Register(new AddNewPageGuiCommand(this.mainForm));
            GetCommand(CommandNames.NavAddPage).InitIcons(Resources.addpage_sm,
                                      Resources.addpage_smGR, Resources.addpage_big,
                                      Resources.addpage_bigGR);
            Register(new AddPageCopyGuiCommand(this.mainForm));
            Register(new ClearCurrentPageGuiCommand(pController, this.mainForm, this.fsForm));
            Register(new DeleteCurrentPageGuiCommand(pController, this.mainForm));
            #endregion

            #region page commands
            Register(new DeletePageBackGroundGuiCommand(pController));
            #endregion

            #region view commands

            // The page sorter, gallery and attachments view commands and the four toolbar commands
            // take only the main form; the toolbar ones also get true as a second argument.
            Register(new PageSorterActivatedGuiCommand(this.mainForm));
            Register(new GalleryActivatedGuiCommand(this.mainForm));
            Register(new AttachmentsActivatedGuiCommand(this.mainForm));
            Register(new FileEditToolBarGuiCommand(this.mainForm, true));
            Register(new PageToolbarGuiCommand(this.mainForm, true));
            Register(new ToolToolBarGuiCommand(this.mainForm, true));
            Register(new ZoomToolBarGuiCommand(this.mainForm, true));

            // ZoomToolStripMenuItem
            Register(new Zoom300GuiCommand(pController));
            // The fixed zoom levels registered here are 300, 200, 150, 125, 100, 75 and 50,
            // followed by Entire Page and Fit Width.
            Register(new Zoom200GuiCommand(pController));
            Register(new Zoom150GuiCommand(pController));
            Register(new Zoom125GuiCoomand(pController));
            Register(new Zoom100GuiCommand(pController));
            Register(new Zoom75GuiCommand(pController));
            Register(new Zoom50GuiCommand(pController));
            Register(new EntirePageGuiCommand(pController));
            Register(new FitWidthGuiCommand(pController));

            // single and dual page view mode command
            Register(new SinglePageModeGuiCommand(this.mainForm));
            Register(new DualPageModeGuiCommand(this.mainForm));
            
            // full screen mode
            Register(new FullScreenGuiCommand(this.mainForm, this.fsForm, pController));
            // Full screen passes the same image for the plain and GR slots, so it has no separate
            // second image; the zoom in, zoom out and tool commands below do the same.
            GetCommand(CommandNames.FullScreen).InitIcons(Resources.fullscr_sm,
                                      Resources.fullscr_sm,
                                      Resources.fullscreen_big, 
                                      Resources.fullscreen_big);
            #endregion

            // options commands
            Register(new PinPageGuiCommand(this.mainForm));
            Register(new IconsSettingsGuiCommand(pController, this.mainForm));

            #region format commands
            // Format commands take only the controller, except Link, which also gets the main
            // form.
            Register(new FormatPropertiesGuiCommand(pController));
            Register(new FormatGroupGuiCommand(pController));
            Register(new FormatUngroupGuiCommand(pController));
            Register(new FormatFlipHorizontalGuiCommand(pController));
            Register(new FormatFlipVerticalGuiCommand(pController));
            Register(new FormatOrderToFrontGuiCommand(pController));
            Register(new FormatOrderToBackGuiCommand(pController));
            Register(new FormatOrderStepToFrontGuiCommand(pController));
            Register(new FormatOrderStepToBackGuiCommand(pController));
            Register(new FormatFixUnlockGuiCommand(pController));
            Register(new FormatFixLockInPlaceGuiCommand(pController));
            Register(new FormatFixAllowMoveGuiCommand(pController));
            Register(new FormatFixAllowMoveAndRotateGuiCommand(pController));
            Register(new FormatShadeOffGuiCommand(pController));
            Register(new FormatShadeOnShadedGuiCommand(pController));
            Register(new FormatShadeOnUnshadedGuiCommand(pController));
            Register(new FormatLinkGuiCommand(pController, this.mainForm));
            #endregion format commands

            #region zoom commands

            // Zoom in and zoom out must be registered before the radio group below looks them up.
            Register(new ZoomInGuiCommand(pController));
            GetCommand(CommandNames.ZoomIn).InitIcons(Resources.zoomIn_sm,
                                       Resources.zoomIn_sm,
                                       Resources.zoomIn_big,
                                       Resources.zoomIn_big);
            Register(new ZoomOutGuiCommand(pController));
            GetCommand(CommandNames.ZoomOut).InitIcons(Resources.zoomOut_sm,
                                       Resources.zoomOut_sm,
                                       Resources.zoomOut_big,
                                       Resources.zoomOut_big);
            #endregion

            #region EldeVel specific commands

            // Clone, highlighter, line, text and shape are registered here ahead of the radio
            // group; moving the group above these lines would run its lookups before these
            // registrations.
            Register(new ClonerGuiCommand(pController));
            GetCommand(CommandNames.EBTextClone).InitIcons(Resources.clone_sm,
                                      Resources.clone_sm,
                                      Resources.clone_big,
                                      Resources.clone_big);
            Register(new HighlighterGuiCommand(pController));
            GetCommand(CommandNames.EBHighlighter).InitIcons(Resources.highlighter_sm,
                                      Resources.highlighter_sm,
                                      Resources.highliter_big,
                                      Resources.highliter_big);
            Register(new LineGuiCommand(pController));
            GetCommand(CommandNames.EBLine).InitIcons(Resources.line_sm,
                                      Resources.line_sm,
                                      Resources.line_big,
                                      Resources.line_big);
            Register(new TextGuiCommand(pController));
            GetCommand(CommandNames.EBText).InitIcons(Resources.text_sm,
                                      Resources.text_sm,
                                      Resources.text_big,
                                      Resources.text_big);
            Register(new ShapeGuiCommand(pController));
            GetCommand(CommandNames.EBShape).InitIcons(Resources.shapes_sm,
                                      Resources.shapes_sm,
                                      Resources.shapes_big,
                                      Resources.shapes_big);
            // customize tool commands
            Register(new PenBlackCustomizeGuiCommand(this.mainForm, this.fsForm, pController));
            // Each customize command takes the main form, the full-screen form and the controller,
            // in that order.
            Register(new PenBlueCustomizeGuiCommand(this.mainForm, this.fsForm, pController));
            Register(new PenGreenCustomizeGuiCommand(this.mainForm, this.fsForm, pController));
            Register(new PenRedCustomizeGuiCommand(this.mainForm, this.fsForm, pController));
            Register(new HighlighterCustomizeGuiCommand(this.mainForm, this.fsForm, pController));
            Register(new LineCustomizeGuiCommand(this.mainForm, this.fsForm, pController));
            Register(new ShapeCustomizeGuiCommand(this.mainForm, this.fsForm, pController));
            Register(new TextCustomizeGuiCommand(this.mainForm, this.fsForm, pController));

            // One RadioCommandParent collects the zoom and drawing tools. Each lookup is cast
            // explicitly, so a command that is not an AbstractGuiRadioCommand throws
            // InvalidCastException here and stops the rest of registration, including the help,
            // media and toolbar commands below.
            RadioCommandParent cop = new RadioCommandParent();
            // ZoomTool and the PenTool entries come from the earlier registrations; the other
            // members were registered in this method.
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.ZoomTool));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.ZoomIn));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.ZoomOut));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.EBTextClone));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.PenTool1));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.PenTool2));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.PenTool3));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.PenTool4));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.EBHighlighter));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.EBLine));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.PenTool));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.EBText));
            cop.AddCommand((AbstractGuiRadioCommand)this.GetCommand(CommandNames.EBShape));
            #endregion

            #region help commands
            // Help commands take no forms; only About takes the controller.
            Register(new ShowHelptopicsGuiCommand());
            Register(new DownloadLatestVersionGuiCommand());
            Register(new AboutBookGuiCommand(pController));
            #endregion
            
            #region media commands

            // Media commands take only the controller.
            Register(new MediaPlayGuiCommand(pController));
            Register(new MediaPauseGuiCommand(pController));
            Register(new MediaStopGuiCommand(pController));
            Register(new MediaBWGuiCommand(pController));
            Register(new MediaFWDGuiCommand(pController));
            Register(new MediaLoopGuiCommand(pController));

            #endregion media commands

            #region more page commands

            // page commands
            Register(new PagePropertiesGuiCommand(pController, this.mainForm));
            Register(new FormatOrderToBackGuiCommand(pController));
            Register(new FormatOrderToFrontGuiCommand(pController));
            Register(new FormatOrderStepToBackGuiCommand(pController));
            Register(new FormatOrderStepToFrontGuiCommand(pController));

            #endregion more page commands

            #region additional toolbars

            // These toolbar commands get only the full-screen form, so they are built with
            // whatever fsForm holds at this point.
            Register(new FullscreenFileToolbarGuiCommand(this.fsForm));
            Register(new FullscreenToolsToolbarGuiCommand(this.fsForm));
            Register(new FullscreenViewToolbarGuiCommand(this.fsForm));

            // EBPieceStand is not registered in this method; its icons are set last, after every
            // registration above.
            GetCommand(CommandNames.EBPieceStand).InitIcons(Resources.DocCamera_sm,
                                      Resources.DocCamera_sm_gr,
                                      Resources.DocCamera_big,
                                      Resources.DocCamera_big_gr);

            #endregion additional toolbars

        }

        #endregion

        #region zoom methods
        /// <summary>
        /// Select one of the radio zoom items. If the input zoom is one of the standard
        /// predefined zoom commands, then that is selected. If not, the zoom command is
        /// set to 'None'.
        /// </summary>
        /// <param name="zoom">Required zoom</param>
        public void SelectZoomCommand(uint zoom)
        {
            // Passes true, so a zoom with no matching command leaves the listed zoom commands
            // unchecked.
            SelectZoomCommand(zoom, true);
        }

        /// <summary>
        /// Select one of the radio zoom items. If the input zoom is one of the standard
        /// predefined zoom commands, then that is selected. If not, the zoom command is
        /// set to 'None'.
        /// </summary>
        /// <param name="zoom">Required zoom</param>
        public void SelectZoomCommand(uint zoom, bool isCheckNoneIfNoMatch)
        {
            // 0 and UInt32.MaxValue are handled before the name lookup: 0 checks ZoomNone,
            // MaxValue checks ZoomEntirePage. Both use the one-argument CommandNames overload, so
            // isCheckNoneIfNoMatch plays no part for them.
            if (zoom == 0)
            {
                this.SelectZoomCommand(CommandNames.ZoomNone);
                return;
            }
            if (zoom == UInt32.MaxValue)
            {
                this.SelectZoomCommand(CommandNames.ZoomEntirePage);
                return;
            }

            // The enum member name is built from the number. For example, 150 gives Zoom150, which
            // matches CommandNames.Zoom150 and is checked, while 110 gives Zoom110, which is not a
            // member and goes to the else branch. Only numbers with a member named Zoom plus the
            // number are found.
            string commandText = String.Format("Zoom{0}", zoom);
            try
            {
                // IsDefined is tried first so that an unknown name takes the else branch instead
                // of making Enum.Parse throw ArgumentException.
                if (Enum.IsDefined(typeof(CommandNames), commandText))
                {
                    object zoomCommand = Enum.Parse(typeof(CommandNames), commandText);
                    if (zoomCommand != null)
                    {
                        // The one-argument overload checks this command without unchecking any
                        // others.
                        this.SelectZoomCommand((CommandNames)zoomCommand);
                    }
                }
                else
                {
                    // When the caller asked for it, needToCheck false unchecks every listed zoom
                    // command except EBNoZoom, and nothing is checked. So a zoom that has no
                    // matching command leaves the list with no selection.
                    if (isCheckNoneIfNoMatch)
                        SelectZoomCommand(CommandNames.EBNoZoom, false);
                }
            }
            catch (ArgumentException)
            {
                // The one-argument overload passes true.
                if (isCheckNoneIfNoMatch)
                {
                    // Unchecks every listed zoom command except ZoomEntirePage and checks nothing,
                    // so ZoomEntirePage keeps whatever state it had.
                    this.SelectZoomCommand(CommandNames.ZoomEntirePage, false);
                }
            }
        }

        /// <summary>
        /// Selects one of the radio zoom commands.
        /// </summary>
        /// <param name="zoomCommand">Zoom command to be selected</param>
        public void SelectZoomCommand(CommandNames zoomCommand)
        {
            SelectZoomCommand(zoomCommand, true);
        }

        /// <summary>
        /// Selects one of the radio zoom commands. If needToCheck is false, then all zoom
        /// radio commands are unchecked except zoomCommand.
        /// </summary>
        /// <param name="zoomCommand">Zoom command to be selected</param>
        /// <param name="needToCheck">Zoom command to be unchecked or checked.</param>
        public void SelectZoomCommand(CommandNames zoomCommand, bool needToCheck)
        {
            // Fixed set of zoom commands this method touches; commands outside it, such as
            // FitWidth or EBNoZoom, are never unchecked here.
            CommandNames[] zoomCommands = new CommandNames[]
                {
                    CommandNames.Zoom300, CommandNames.Zoom200, CommandNames.Zoom150, CommandNames.Zoom125, CommandNames.Zoom100,
                    CommandNames.Zoom75, CommandNames.Zoom50, CommandNames.Zoom25, CommandNames.ZoomEntirePage,
                    CommandNames.ZoomNone
                };

            foreach (CommandNames z in zoomCommands)
            {
                // With needToCheck false, every listed command other than zoomCommand is unchecked
                // and zoomCommand keeps its state; with needToCheck true, the loop changes
                // nothing.
                if (!needToCheck && z != zoomCommand)
                {
                    this.CheckCommand(z, false);
                }
            }

            if (needToCheck)
            {
                // Only the target is checked here. Whether the others are cleared at the same time
                // is left to CheckCommand, since the loop above did not touch them.
                this.CheckCommand(zoomCommand, true);
            }
        }


        /// <summary>
        /// Find the currently selected zoom command. If there is no selection, this function returns EBNoZoom.
        /// </summary>
        public CommandNames GetSelectedZoomCommand()
        {
            // Same list and order as in SelectZoomCommand.
            CommandNames[] zoomCommands = new CommandNames[]
                {
                    CommandNames.Zoom300, CommandNames.Zoom200, CommandNames.Zoom150, CommandNames.Zoom125, CommandNames.Zoom100,
                    CommandNames.Zoom75, CommandNames.Zoom50, CommandNames.Zoom25, CommandNames.ZoomEntirePage,
                    CommandNames.ZoomNone
                };

            // Returns the first checked entry in list order, so if more than one is checked, the
            // earlier one wins; for example, Zoom300 is returned over Zoom100.
            foreach (CommandNames z in zoomCommands)
            {
                if (this.isCommandChecked(z))
                {
                    return z;
                }
            }
            // EBNoZoom is not in the list, so it only comes back as the marker for nothing
            // checked.
            return CommandNames.EBNoZoom;
        }

        /// <summary>
        /// Select first available zoom command starting at the input zoom command.
        /// </summary>
        /// <param name="zoomCommand"></param>
        public void SelectFirstAvailableZoomCommand(CommandNames zoomCommand)
        {
            // EBNoZoom skips the direct check and goes straight to the scan.
            if (zoomCommand != CommandNames.EBNoZoom)
            {
                // The requested command is checked directly only when it is enabled.
                if (GetCommand(zoomCommand).Enabled)
                {
                    CheckCommand(zoomCommand, true);
                    return;
                }
            }

            // The scan always starts at Zoom300 and moves down the list, regardless of the
            // requested command. For example, with Zoom100 requested but disabled and Zoom300
            // enabled, Zoom300 is checked.
            CommandNames[] zoomCommands = new CommandNames[]
                {
                    CommandNames.Zoom300, CommandNames.Zoom200, CommandNames.Zoom150, CommandNames.Zoom125, CommandNames.Zoom100,
                    CommandNames.Zoom75, CommandNames.Zoom50, CommandNames.Zoom25, CommandNames.ZoomEntirePage,
                    CommandNames.ZoomNone
                };

            foreach (CommandNames z in zoomCommands)
            {
                if (GetCommand(z).Enabled)
                {
                    // Checking stops at the first enabled entry; if none is enabled, the method
                    // returns without checking anything.
                    CheckCommand(z, true);
                    return;
                }
            }
        }
        #endregion

    }
}
