/*
 * Tray-specific command manager with one lazily created instance, built with a null person.
 * RegisterAll adds the tray's help, settings, about and tool commands, then attaches icons to six
 * of the tool commands by looking them up by command type.
 */
using EldeVel.Controller.CommonGuiCommands.GuiCommandManager;
using EldeVel.Controller.CommonGuiCommands.commands.CommonCommands;
using EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.RunToolsCommands;
using EldeVel.GuiCommands;
using EldeVel.Utility;
using TrayApplication.TrayAppGuiCommands;

namespace TrayApplication.TrayApplicationGuiCommandManager
{
    internal sealed class TrayAppGuiCommandManager : CommonGuiCommandManager
    {
        /// <summary>
        /// Created on first read of Instance and reused after that.
        /// </summary>
        private static TrayAppGuiCommandManager m_Manager;

        private TrayAppGuiCommandManager(EldeVel.Model.Interface.IPerson pPerson)
            : base(pPerson)
        {
        }

        public static TrayAppGuiCommandManager Instance
        {
            get
            {
                // The first read builds the manager with a null person, so the Person handed to
                // each command in RegisterAll comes from that base-class construction.
                if (m_Manager == null)
                {
                    m_Manager =
                        new TrayAppGuiCommandManager(null);
                }
                return m_Manager;
            }
        }

        /// <summary>
        /// The icon calls below look commands up by type, so they rely on the matching Register
        /// calls above having run first.
        /// </summary>
        public void RegisterAll()
        {
            Register(new ShowHelptopicsGuiCommand(Person));
            Register(new ShowPenMenuHelpTopicsGuiCommand(Person));
            Register(new ShowStylusMenuHelpTopicsGuiCommand(Person));
            Register(new SettingsGuiCommand(Person));
            Register(new AboutEliteBoardGuiCommand(Person));
            Register(new DrawingToolGuiCommand(Person));
            Register(new ToggleScreenKeyboardGuiCommand(Person));
            Register(new MagnifierToolGuiCommand(Person));
            Register(new ScreenShadeToolGuiCommand(Person));
            Register(new SpotlightToolGuiCommand(Person));
            Register(new RecorderToolGuiCommand(Person));
            Register(new CalibrateToolGuiCommand(Person));
            // Both icon arguments get the same image. The help, settings, about and calibrate
            // commands get no icons here.
            GetCommand(GuiCommandType.FingerToolsPaint).InitIcons(Properties.Resources.DrawingTool, Properties.Resources.DrawingTool);
            GetCommand(GuiCommandType.ToggleScreenKeyboard).InitIcons(Properties.Resources.keyboard_sm, Properties.Resources.keyboard_sm);
            GetCommand(GuiCommandType.MagnifierTool).InitIcons(Properties.Resources.magnifier_sm, Properties.Resources.magnifier_sm);
            GetCommand(GuiCommandType.ScreenShadeTool).InitIcons(Properties.Resources.screenShade_sm, Properties.Resources.screenShade_sm);
            GetCommand(GuiCommandType.SpotlightTool).InitIcons(Properties.Resources.spotlight_sm, Properties.Resources.spotlight_sm);
            GetCommand(GuiCommandType.RecorderTool).InitIcons(Properties.Resources.recorder_sm, Properties.Resources.recorder_sm);

        }
    }
}
