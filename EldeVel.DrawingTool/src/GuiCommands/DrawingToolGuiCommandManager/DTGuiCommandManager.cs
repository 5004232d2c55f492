/*
 * Sets up the drawing tool's toolbar commands on one shared manager instance. RegisterAll first
 * runs the base registration with the presenter, then registers the drawing-tool commands. It
 * attaches two small and two large icon images to each command, looked up by its CommandNames key.
 * It also groups six drawing commands under one radio parent and sets localized tooltips. Several
 * commands, such as Capture, Magnifier, Ellipse, Undo and Redo, are looked up without being
 * registered in this method, so they must already be present once the base registration has run.
 */
using CommonGuiCommands.GuiCommandManager;
using CommonGuiCommands.@base;
using CommonGuiCommands.commands.RunToolsCommands;
using EldeVel.Model.Interface;
using EldeVel.DrawingTool.Properties;
using EldeVel.DrawingTool.GuiCommands;
using EldeVel.Localization;

namespace EldeVel.DrawingTool.GuiCommands.DrawingToolGuiCommandManager
{
    /// <summary>
    /// Singleton manager for the drawing tool. The constructor is private, so Instance is the only
    /// way to obtain it, and every caller shares the one command registry it holds.
    /// </summary>
    class DTGuiCommandManager : GuiCommandManager
    {
        #region private attributes

        /// <summary> Singleton instance </summary>
        private static DTGuiCommandManager m_Manager = null;
         
        #endregion

        #region Private Constructor
        /// <summary>
        /// Tool Constructor
        /// </summary>
        private DTGuiCommandManager()
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// Get a unique DTGuiCommandManager object
        /// </summary>
        public static DTGuiCommandManager Instance
        {
            // Lazily creates the manager on first access and returns that same object afterwards.
            get
            {
                // Only the first call finds the field null. Each later call skips creation and
                // gets the same instance back.
                if (m_Manager == null)
                {
                    m_Manager = new DTGuiCommandManager();
                }
                return m_Manager;
            }
        }
        #endregion

        #region public methods

        /// <summary> Register all the commands </summary>
        /// <param name="presenter">To bind the command with the model</param>
        /// <param name="toolbarForm"></param>
        public void RegisterAll(IController presenter, ToolbarForm toolbarForm)
        {
            // The base registration runs first with the presenter. Every later GetCommand for a
            // command not registered in this method relies on that registration having already
            // happened.
            base.RegisterAll(presenter);

            // Each Register is immediately followed by a GetCommand using a CommandNames key. The
            // key must match the name the command passes to its base constructor
            // (RedrawGuiCommand, for example, passes CommandNames.Redraw). Otherwise the lookup
            // will not find the command just added.
            base.Register(new EldeVelToolGuiCommand());
            base.GetCommand(CommandNames.Eldevel).InitIcons(
                Properties.Resources.eldevel_sm,
                Properties.Resources.eldevel_sm,
                Properties.Resources.eldevel_big,
                Properties.Resources.eldevel_big);

            base.Register(new RecorderToolGuiCommand());
            base.GetCommand(CommandNames.Recorder).InitIcons(
                Properties.Resources.recorder_sm,
                Properties.Resources.recorder_sm,
                Properties.Resources.recorder_big,
                Properties.Resources.recorder_big);

            // Commands receive what they need from the caller. Settings, Print,
            // ToggleDisplayToolbar and SetPrevDrawingTool get the toolbar form, WhiteBackground
            // and ClearAll get the presenter, and the capture command gets both.
            base.Register(new SettingsGuiCommand(toolbarForm));
            base.GetCommand(CommandNames.Configuration).InitIcons(
                Properties.Resources.setting_sm,
                Properties.Resources.setting_sm,
                Properties.Resources.setting_big,
                Properties.Resources.setting_big);

            base.Register(new WhiteBackgroundGuiCommand(presenter));
            base.GetCommand(CommandNames.WhiteBackground).InitIcons(
                Properties.Resources.whiteBackground_sm,
                Properties.Resources.whiteBackground_sm,
                Properties.Resources.whiteBackground_big,
                Properties.Resources.whiteBackground_big);

            base.Register(new ClearAllGuiCommand(presenter));
            base.GetCommand(CommandNames.ClearAll).InitIcons(
                Properties.Resources.clearAll_sm,
                Properties.Resources.clearAll_sm,
                Properties.Resources.clearAll_big,
                Properties.Resources.clearAll_big);

            base.Register(new RedrawGuiCommand());
            base.GetCommand(CommandNames.Redraw).InitIcons(
                Properties.Resources.redraw_sm,
                Properties.Resources.redraw_sm,
                Properties.Resources.redraw_big,
                Properties.Resources.redraw_big);

            base.Register(new PowerPointGuiCommand());
            base.GetCommand(CommandNames.PowerPoint).InitIcons(
                Properties.Resources.powerpoint_sm,
                Properties.Resources.powerpoint_sm,
                Properties.Resources.powerpoint_big,
                Properties.Resources.powerpoint_big);

            base.Register(new GoToNextPageGuiCommand());
            // The large next-page resources are spelled nextPage_big while the small ones are
            // nextpage_sm. The names must match the resource entries exactly as they stand.
            base.GetCommand(CommandNames.NextPage).InitIcons(
                Properties.Resources.nextpage_sm,
                Properties.Resources.nextpage_sm,
                Properties.Resources.nextPage_big,
                Properties.Resources.nextPage_big);

            base.Register(new GoToPreviousPageGuiCommand());
            base.GetCommand(CommandNames.PrevPage).InitIcons(
                Properties.Resources.prevPage_sm,
                Properties.Resources.prevPage_sm,
                Properties.Resources.prevPage_big,
                Properties.Resources.prevPage_big);

            base.Register(new IconSizeGuiCommand());
            base.GetCommand(CommandNames.ChangeIconSize).InitIcons(
                Properties.Resources.changeIcon_sm,
                Properties.Resources.changeIcon_sm,
                Properties.Resources.changeIcon_big,
                Properties.Resources.changeIcon_big);

            base.Register(new ShrinkGuiCommand());
            base.GetCommand(CommandNames.Shrink).InitIcons(
                Properties.Resources.shrink_sm,
                Properties.Resources.shrink_sm,
                Properties.Resources.shrink_big,
                Properties.Resources.shrink_big);

            base.Register(new ExpandGuiCommand());
            base.GetCommand(CommandNames.Expand).InitIcons(
                Properties.Resources.unshrink_sm,
                Properties.Resources.unshrink_sm,
                Properties.Resources.unshrink_big,
                Properties.Resources.unshrink_big);

            //Initialize the icons
            base.GetCommand(CommandNames.Capture).InitIcons(
                EldeVel.DrawingTool.Properties.Resources.capture_sm,
                EldeVel.DrawingTool.Properties.Resources.capture_sm,
                EldeVel.DrawingTool.Properties.Resources.capture_big,
                EldeVel.DrawingTool.Properties.Resources.capture_big);

            // From here through Laser, icons are attached only to commands looked up by name, not
            // registered here.
            base.GetCommand(CommandNames.Magnifier).InitIcons(
                EldeVel.DrawingTool.Properties.Resources.magnifier_sm,
                EldeVel.DrawingTool.Properties.Resources.magnifier_sm,
                EldeVel.DrawingTool.Properties.Resources.magnifier_big,
                EldeVel.DrawingTool.Properties.Resources.magnifier_big);

            base.GetCommand(CommandNames.ScreenShade).InitIcons(
                EldeVel.DrawingTool.Properties.Resources.screenShade_sm,
                EldeVel.DrawingTool.Properties.Resources.screenShade_sm,
                EldeVel.DrawingTool.Properties.Resources.screenShade_big,
                EldeVel.DrawingTool.Properties.Resources.screenShade_big);

            base.GetCommand(CommandNames.VirtualKeyboard).InitIcons(
                EldeVel.DrawingTool.Properties.Resources.keyboard_sm,
                EldeVel.DrawingTool.Properties.Resources.keyboard_sm,
                EldeVel.DrawingTool.Properties.Resources.keyboard_big,
                EldeVel.DrawingTool.Properties.Resources.keyboard_big);

            base.GetCommand(CommandNames.Spotlight).InitIcons(
                EldeVel.DrawingTool.Properties.Resources.spotlight_sm,
                EldeVel.DrawingTool.Properties.Resources.spotlight_sm,
                EldeVel.DrawingTool.Properties.Resources.spotlight_big,
                EldeVel.DrawingTool.Properties.Resources.spotlight_big);

            base.GetCommand(CommandNames.CameraCapture).InitIcons(
                EldeVel.DrawingTool.Properties.Resources.DocCamera_sm,
                EldeVel.DrawingTool.Properties.Resources.DocCamera_sm,
                EldeVel.DrawingTool.Properties.Resources.DocCamera_big,
                EldeVel.DrawingTool.Properties.Resources.DocCamera_big);

            // Laser uses the arrow images, which pairs with the DTArrow tooltip assigned to Laser
            // at the end of this method.
            base.GetCommand(CommandNames.Laser).InitIcons(
                EldeVel.DrawingTool.Properties.Resources.arrow_sm,
                EldeVel.DrawingTool.Properties.Resources.arrow_sm,
                EldeVel.DrawingTool.Properties.Resources.arrow_big,
                EldeVel.DrawingTool.Properties.Resources.arrow_big);

            /// create a new group of commands
            RadioCommandParent radioGroup = new RadioCommandParent();
            /// add the commands we need to group
            radioGroup.AddCommand((AbstractGuiRadioCommand)GetCommand(CommandNames.Laser));
            // The explicit casts require each of these commands to be an AbstractGuiRadioCommand.
            // A command of another type throws InvalidCastException here, and all six are joined
            // under the same RadioCommandParent.
            radioGroup.AddCommand((AbstractGuiRadioCommand)GetCommand(CommandNames.Ellipse));
            radioGroup.AddCommand((AbstractGuiRadioCommand)GetCommand(CommandNames.Line));
            radioGroup.AddCommand((AbstractGuiRadioCommand)GetCommand(CommandNames.Rectangle));
            radioGroup.AddCommand((AbstractGuiRadioCommand)GetCommand(CommandNames.Text));
            radioGroup.AddCommand((AbstractGuiRadioCommand)GetCommand(CommandNames.Eraser));

            // Undo and Redo are also not registered in this method; only their icons are set here.
            base.GetCommand(CommandNames.Undo).InitIcons(
                Properties.Resources.undo_sm,
                Properties.Resources.undo_sm,
                Properties.Resources.undo_big,
                Properties.Resources.undo_big);

            base.GetCommand(CommandNames.Redo).InitIcons(
                Properties.Resources.redo_sm,
                Properties.Resources.redo_sm,
                Properties.Resources.redo_big,
                Properties.Resources.redo_big);

            base.Register(new PrintGuiCommand(toolbarForm));
            base.GetCommand(CommandNames.Print).InitIcons(
                Properties.Resources.Print_sm,
                Properties.Resources.Print_sm,
                Properties.Resources.Print_big,
                Properties.Resources.Print_big);

            // These two toolbar-form commands are registered without any icons being attached in
            // this method.
            base.Register(new ToggleDisplayToolbarGuiCommand(toolbarForm));
            base.Register(new SetPrevDrawingToolGuiCommand(toolbarForm));
            base.Register(new CaptureScreenDTGuiCommand(presenter, toolbarForm));
             // The CaptureAllScreens lookup follows the registration of CaptureScreenDTGuiCommand
             // and reuses the same capture images that the Capture command received earlier.
             base.GetCommand(CommandNames.CaptureAllScreens).InitIcons(
                  EldeVel.DrawingTool.Properties.Resources.capture_sm,
                  EldeVel.DrawingTool.Properties.Resources.capture_sm, 
                  EldeVel.DrawingTool.Properties.Resources.capture_big, 
                  EldeVel.DrawingTool.Properties.Resources.capture_big);

            //Localize the tooltip of the Commands
            base.GetCommand(CommandNames.Laser).ToolTipText = Locale.DTArrow;
            // Tooltips are assigned last, after every command has been registered and given icons.
            // This replaces whatever tooltip text Laser, NextPage and PrevPage carried until then.
            base.GetCommand(CommandNames.NextPage).ToolTipText = Locale.DTNextPage;
            base.GetCommand(CommandNames.PrevPage).ToolTipText = Locale.DTPrevPage;
        }
        #endregion
    }
}
