/*
 * Keeps a registry of GUI commands keyed by CommandNames and lets callers look them up and change
 * their state by name. RegisterAll creates the built-in tool, pen, undo/redo, eraser, selection
 * and print commands, and gives the controller to those that act on the drawing. It then attaches
 * icons to most of them. Register ignores a name that is already present, so the first command
 * registered under a name is the one kept. A subclass can therefore override RegisterAll and
 * register its own versions before calling the base. The by-name helpers do nothing, or return
 * null or false, for names never registered.
 */
using System.Collections.Generic;
using CommonGuiCommands.@base;
using CommonGuiCommands.commands;
using CommonGuiCommands.commands.RunToolsCommands;
using CommonGuiCommands.Properties;
using EldeVel.Model.Interface;
using CommonGuiCommands.commands.SelectPensCommands;
using CommonGuiCommands.commands.UndoRedoCommands;
namespace CommonGuiCommands.GuiCommandManager
{
    /// <summary>
    /// Abstract, but it declares no abstract members; concrete managers derive from it and can
    /// reach the protected dictionary.
    /// </summary>
    public abstract class GuiCommandManager
    {
        /// <summary>
        /// Each GetCommand(...).InitIcons call below must come after the Register call for the same
        /// name, because GetCommand returns null for a name that is not registered. DocCamera,
        /// FilePrint and the three toggle commands get no icons here.
        /// </summary>
        public virtual void RegisterAll(IController pController)
        {
            Register(new CaptureScreenToolGuiCommand());
            Register(new MagnifierToolGuiCommand());
            Register(new ScreenShadeToolGuiCommand());
            Register(new ScreenKeyboardGuiCommand());
            Register(new SpotlightToolGuiCommand());
            Register(new DocCameraToolGuiCommand());
            Register(new ToggleScreenKeyboardGuiCommand());
            Register(new ToggleDrawingToolDisplayGuiCommand());
            Register(new ToggleEldeVelDisplayGuiCommand());
            // From here on each command receives the controller; the tool and toggle commands
            // above are built without it.
            Register(new PrintGuiCommand(pController));
            Register(new PenBlackGuiCommand(pController));
            Register(new PenBlueGuiCommand(pController));
            Register(new PenRedGuiCommand(pController));
            Register(new PenGreenGuiCommand(pController));
            Register(new UndoGuiCommand(pController));
            Register(new RedoGuiCommand(pController));
            Register(new EraserGuiCommand(pController));
            // Icon order is small, small grey, big, big grey. Here the grey slots reuse the normal
            // images, while screen keyboard, undo and redo supply distinct grey icons and capture
            // screen supplies a distinct small grey only.
            GetCommand(CommandNames.Eraser).InitIcons(
                Resources.eraser_sm,
                Resources.eraser_sm,
                Resources.eraser_big,
                Resources.eraser_big);
            Register(new SelectionGuiCommand(pController));
            GetCommand(CommandNames.Selection).InitIcons(
                Resources.arrow_sm,
                Resources.arrow_sm,
                Resources.selection_big,
                Resources.selection_big);
            GetCommand(CommandNames.PenBlue).InitIcons(
                Resources.penblue_sm,
                Resources.penblue_sm,
                Resources.penblue_big,
                Resources.penblue_big);
            GetCommand(CommandNames.PenRed).InitIcons(
                Resources.penred_sm,
                Resources.penred_sm,
                Resources.penred_big,
                Resources.penred_big);
            GetCommand(CommandNames.PenBlack).InitIcons(
                Resources.penbl_sm,
                Resources.penbl_sm,
                Resources.penbl_big,
                Resources.penbl_big);
            GetCommand(CommandNames.CaptureScreen).InitIcons(
                Resources.capture_sm,
                Resources.Capture_smGR,
                Resources.capturescreen_big,
                Resources.capturescreen_big);
            GetCommand(CommandNames.MagnifierTool).InitIcons(
                Resources.magnifier_sm,
                Resources.magnifier_sm,
                Resources.magnigier_big,
                Resources.magnigier_big);
            GetCommand(CommandNames.ScreenShadeTool).InitIcons(
                Resources.shade_sm,
                Resources.shade_sm,
                Resources.shade_big,
                Resources.shade_big);
            GetCommand(CommandNames.SpotLightTool).InitIcons(
                Resources.spotlight_sm,
                Resources.spotlight_sm,
                Resources.spotlight_big,
                Resources.spotlight_big);
            GetCommand(CommandNames.ScreenKeyboard).InitIcons(
                Resources.keyb_sm,
                Resources.keyb_sm_gr,
                Resources.keyb_big,
                Resources.keyb_big_gr);
            GetCommand(CommandNames.Undo).InitIcons(
                Resources.undo_sm,
                Resources._024_smGR,
                Resources.undo_big,
                Resources._025_bigGR);
            GetCommand(CommandNames.Redo).InitIcons(
                Resources.redo_sm,
                Resources._026_smGR,
                Resources.redo_big,
                Resources._027_bigGR);
            GetCommand(CommandNames.PenGreen).InitIcons(
                Resources.pengreen_sm,
                Resources.pengreen_sm,
                Resources.pengreen_big,
                Resources.pengreen_big);
        }

        /// <summary>
        /// Requires a DocCameraToolGuiCommand registered under CommandNames.DocCamera. A missing
        /// entry leaves cmd null before the call, and a command of another type under that name
        /// fails the cast.
        /// </summary>
        public void SetDocCameraExecutableFile(string exeFilePath)
        {
            var cmd = (DocCameraToolGuiCommand) GetCommand(CommandNames.DocCamera);
            cmd.SetExecutableFile(exeFilePath);
        }

        public void Register(AbstractGuiCommand command)
        {
            // A duplicate name is neither replaced nor rejected with an exception, so the earlier
            // instance and any icons already set on it stay in place.
            if (!_commands.ContainsKey(command.Name))
                _commands.Add(command.Name, command);
        }

        /// <summary>
        /// Returns null for a name that was never registered; callers that chain a member access
        /// must have registered it first.
        /// </summary>
        public AbstractGuiCommand GetCommand(CommandNames name)
        {
            AbstractGuiCommand v;
            return _commands.TryGetValue(name, out v) ? v : null;
        }

        /// <summary>
        /// Unknown names are ignored. A registered command that does not derive from
        /// AbstractGuiCheckableCommand makes the cast throw InvalidCastException.
        /// </summary>
        public void CheckCommand(CommandNames name, bool bChecked)
        {
            AbstractGuiCommand v;
            if (_commands.TryGetValue(name, out v))
                ((AbstractGuiCheckableCommand) v).Checked = bChecked;
        }

        public void EnableCommand(CommandNames name, bool bEnabled)
        {
            AbstractGuiCommand v;
            if (_commands.TryGetValue(name, out v))
                v.Enabled = bEnabled;
        }

        /// <summary>
        /// Enabled is assigned before Checked, so its Changed notification fires before the cast
        /// and the Checked assignment. The same checkable-type requirement as CheckCommand applies.
        /// </summary>
        public void EnableCommand(CommandNames name, bool bEnabled, bool bChecked)
        {
            AbstractGuiCommand v;
            if (_commands.TryGetValue(name, out v))
            {
                v.Enabled = bEnabled;
                ((AbstractGuiCheckableCommand) v).Checked = bChecked;
            }
        }

        /// <summary>
        /// &amp;&amp; short-circuits, so the cast only runs for a found command; an unregistered
        /// name returns false.
        /// </summary>
        public bool isCommandChecked(CommandNames name)
        {
            AbstractGuiCommand v;
            return _commands.TryGetValue(name, out v) && ((AbstractGuiCheckableCommand) v).Checked;
        }

        /// <summary>
        /// Keys stay unique because Register checks ContainsKey first. Calling Add directly on this
        /// dictionary with an existing name would throw instead.
        /// </summary>
        protected readonly Dictionary<CommandNames, AbstractGuiCommand> _commands =
            new Dictionary<CommandNames, AbstractGuiCommand>();
    }
}
