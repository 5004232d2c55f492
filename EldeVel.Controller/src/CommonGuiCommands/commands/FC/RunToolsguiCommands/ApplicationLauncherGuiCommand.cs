/*
 * Runs the application-launcher menu. A profile lists the document camera, voting system,
 * teleconferencing system and user-configured applications, and choosing an entry through the
 * profile's CurrentIndex runs it. InitProfile pulls each entry's enabled state from its launch
 * command into the profile, and the launcher itself is enabled when any entry is. A configuration
 * reload repeats that refresh and redraws the palette images. All user applications run through
 * one shared UserAppToolGuiCommand, which is loaded with an entry's path and tooltip, executed,
 * then emptied. Execute only warns, once per process, about enabled user applications whose files
 * are missing.
 */
using System.IO;
using CommonConfiguration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands
{
    internal sealed class ApplicationLauncherGuiCommand : AbstractGuiMultivariantToolCommand
    {
        private readonly IPerson m_Person;

        /// <summary>
        /// Static, so every instance shares it. It becomes true once the scan in Execute finds an
        /// enabled user application whose file is missing.
        /// </summary>
        private static bool singleErrorAboutFileNoExist;
        /// <summary>
        /// Static guard that limits the missing-file warnings to the first Execute call in the
        /// process, whichever person makes it.
        /// </summary>
        private static bool alreadyDisplayWarningMsg;

        private readonly ApplicationLauncherProfile profile;

        protected override AbstractProfiler ToolProfile
        {
            get { return this.profile; }
        }

        public ApplicationLauncherGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.ApplicationLauncher, Locale.TTApplicationLauncher)
        {
            m_Person = pPerson;
            // The cast requires the person's profile to be a PersonProfile.
            profile = ((PersonProfile)m_Person.Profile).ApplicationLauncherProfile;
            profile.IsSmallIcons = m_Person.Profile.SettingsOfMenuProfile.IsSmall;
            profile.IsGeneralIcons = m_Person.Profile.SettingsOfMenuProfile.IsGeneral;

            profile.CurrentIndexChanged += this.ApplicationLauncherProfile_CurrentIndexChanged;

            // Every configuration reload recomputes the enable states, redraws the launcher images
            // and resets Enabled.
            TTConfigManager.Instance().OnReload += (sender, args) =>
            {
                this.UpdateCommandStatuses();
            };
        }

        public override void Execute()
        {
            // The flag is static and set before the scan, so every later call returns at once.
            if (!alreadyDisplayWarningMsg)
            {
                alreadyDisplayWarningMsg = true;
                int total = 12;
                // Walks the enum values from UserApplication1 up to, but not including, the value
                // 12. This first pass only detects whether any entry qualifies, and it stops at
                // the first one.
                for (ApplicationLauncherProfile.Applications application = ApplicationLauncherProfile.Applications.UserApplication1;
                    application < (ApplicationLauncherProfile.Applications)total; application++)
                {
                    ApplicationLauncherToolState state = profile.GetUserAppLauncherToolState(application);
                    // An entry qualifies when it exists, its Open path is non-empty, no file
                    // exists at that path, and the profile's user-app check passes. An empty path
                    // is therefore never reported.
                    if (state != null && !string.IsNullOrEmpty(state.Open) && !File.Exists(state.Open) && ApplicationLauncherProfile.checkUserAppEnableStatus(state))
                    {
                        if (!singleErrorAboutFileNoExist)
                        {
                            singleErrorAboutFileNoExist = true;
                            break;
                        }
                    }
                }
                if (singleErrorAboutFileNoExist)
                {
                    // The second pass shows one error box per qualifying entry, each naming the
                    // missing path. Three broken entries give three dialogs in a row.
                    for (ApplicationLauncherProfile.Applications application = ApplicationLauncherProfile.Applications.UserApplication1;
                    application < (ApplicationLauncherProfile.Applications)total; application++)
                    {
                        ApplicationLauncherToolState state = profile.GetUserAppLauncherToolState(application);
                        if (state != null && !string.IsNullOrEmpty(state.Open) && !File.Exists(state.Open) && ApplicationLauncherProfile.checkUserAppEnableStatus(state))
                        {
                            MessageBox.ShowOKError(string.Format("{0}\n{1}", Locale.FileIsNoExist, state.Open));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks each built-in launch command to refresh its own enabled state and copies the result
        /// into the profile, then recomputes each user application's flag. SetEnableCommand reads
        /// these values, so it has to run after this.
        /// </summary>
        public void InitProfile()
        {
            profile.DocumentCameraEnable = this.GetCommandEnableStatus(GuiCommandType.DocumentCamera);
            profile.VotingSystemEnable = this.GetCommandEnableStatus(GuiCommandType.VotingSystem);
            profile.TeleconferencingSystemEnable = this.GetCommandEnableStatus(GuiCommandType.TeleconferencingSystem);
            UpdateUserAppEnableStatus();
        }

        /// <summary>
        /// The order matters: profile flags come first, then the palette images drawn from them,
        /// then this command's Enabled, which is derived from the same flags.
        /// </summary>
        private void UpdateCommandStatuses()
        {
            this.InitProfile();
            SingletonRepository.ServiceManager.GetToolPalettesForm().UpdateToolVariantImages(this.m_Person, profile, GuiCommandType.ApplicationLauncher);
            this.SetEnableCommand();
        }

        /// <summary>
        /// Only re-reads the icon size and style from the menu settings and redraws the images.
        /// Enable states are left as they are.
        /// </summary>
        public void UpdateProfileIcons()
        {
            profile.IsGeneralIcons = m_Person.Profile.SettingsOfMenuProfile.IsGeneral;
            profile.IsSmallIcons = m_Person.Profile.SettingsOfMenuProfile.IsSmall;
            SingletonRepository.ServiceManager.GetToolPalettesForm().UpdateToolVariantImages(m_Person, profile, GuiCommandType.ApplicationLauncher);
        }

        private void SetEnableCommand()
        {
            // Enabled when any built-in tool is enabled or UserAppsEnable is true. For example,
            // with all three built-in tools off and UserAppsEnable true, the launcher stays
            // enabled.
            Enabled = profile.DocumentCameraEnable || profile.VotingSystemEnable || profile.TeleconferencingSystemEnable;
            Enabled = Enabled || profile.UserAppsEnable;
        }

        private bool GetCommandEnableStatus(GuiCommandType type)
        {
            // A missing command, or one of another type, counts as disabled instead of throwing.
            LaunchToolGuiCommandBase command = this.m_Person.GuiCommandManager.GetCommand(type) as LaunchToolGuiCommandBase;
            if (command != null)
            {
                command.UpdateEnabledState();
                return command.Enabled;
            }
            return false;
        }

        private void ApplicationLauncherProfile_CurrentIndexChanged(object sender, System.EventArgs e)
        {
            // -1 means no entry is selected, so a change to -1 does nothing.
            if (profile.CurrentIndex != -1)
            {
                ApplicationLauncherProfile.Applications application = profile.GetApplicationByIndex(profile.CurrentIndex);
                //if it is whiteboard mode currently, we will exit it before running the application
                this.CloseWBMode();
                this.RunApplication(application);
                // Resetting the index after the run leaves the profile with no selection for the
                // next pick.
                profile.CurrentIndex = -1;
            }
        }

        private void CloseWBMode()
        {
            // Takes the person currently holding the mouse, which is not necessarily m_Person, and
            // checks that person's whiteboard command.
            IPerson curPerson = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson();
            IGuiCommandManager cmdManager = curPerson.GuiCommandManager;
            var isWBMode = cmdManager.IsCommandChecked(GuiCommandType.Whiteboard);
            if (isWBMode)
            {
                IGuiCommand cmdWB = cmdManager.GetCommand(GuiCommandType.Whiteboard);
                cmdWB.Execute();
            }
        }

        /// <summary>
        /// A built-in tool runs only if its profile flag is set, and every other enum value is
        /// handled as a user application. Enabled is recomputed afterwards in every case.
        /// </summary>
        private void RunApplication(ApplicationLauncherProfile.Applications application)
        {
            switch (application)
            {
                case ApplicationLauncherProfile.Applications.DocumentCamera:
                    if (profile.DocumentCameraEnable)
                    {
                        this.RunDocumentCamera();
                    }
                    break;
                case ApplicationLauncherProfile.Applications.VotingSystem:
                    if (profile.VotingSystemEnable)
                    {
                        this.RunVotingSystem();
                    }
                    break;
                case ApplicationLauncherProfile.Applications.TeleconferencingSystem:
                    if (profile.TeleconferencingSystemEnable)
                    {
                        this.RunTeleconferencingSystem();
                    }
                    break;
                default:
                    RunUserApp(application);
                    break;
            }
            this.SetEnableCommand();
        }

        private void RunDocumentCamera()
        {
            string exePath = TTConfigManager.Instance().GetProperties().DocCameraPath;
            // An empty configured path skips the extension check and leaves the decision to the
            // DocumentCamera command. A non-empty path without an .exe extension shows a warning
            // and stops.
            if (!string.IsNullOrEmpty(exePath) && !checkAppFileExeType(exePath))
            {
                MessageBox.ShowOKWarning(Locale.Ninvalidext);
                return;
            }
            IGuiCommand command = this.m_Person.GuiCommandManager.GetCommand(GuiCommandType.DocumentCamera);
            command.Execute();
            // If the command turned itself off while executing, the launcher state is refreshed so
            // the profile, images and Enabled reflect it.
            if (!command.Enabled)
            {
                UpdateCommandStatuses();
            }
        }

        /// <summary>
        /// Same steps as RunDocumentCamera, using the voting system path and command.
        /// </summary>
        private void RunVotingSystem()
        {
            string exePath = TTConfigManager.Instance().GetProperties().VotingSystemPath;
            if (!string.IsNullOrEmpty(exePath) && !checkAppFileExeType(exePath))
            {
                MessageBox.ShowOKWarning(Locale.Ninvalidext);
                return;
            }
            IGuiCommand command = this.m_Person.GuiCommandManager.GetCommand(GuiCommandType.VotingSystem);
            command.Execute();
            if (!command.Enabled)
            {
                UpdateCommandStatuses();
            }
        }

        /// <summary>
        /// Same steps as RunDocumentCamera, using the teleconferencing path and command.
        /// </summary>
        private void RunTeleconferencingSystem()
        {
            string exePath = TTConfigManager.Instance().GetProperties().TeleconferencingSystemPath;
            if (!string.IsNullOrEmpty(exePath) && !checkAppFileExeType(exePath))
            {
                MessageBox.ShowOKWarning(Locale.Ninvalidext);
                return;
            }
            IGuiCommand command = this.m_Person.GuiCommandManager.GetCommand(GuiCommandType.TeleconferencingSystem);
            command.Execute();
            if (!command.Enabled)
            {
                UpdateCommandStatuses();
            }
        }

        private void UpdateUserAppEnableStatus()
        {
            // This is a direct cast, so GetCommand must return a UserAppToolGuiCommand for
            // UserAppLauncher.
            UserAppToolGuiCommand command = (UserAppToolGuiCommand)this.m_Person.GuiCommandManager.GetCommand(GuiCommandType.UserAppLauncher);
            foreach (ApplicationLauncherToolState state in profile.UserAppLauncherToolStates)
            {
                // The shared command is loaded with this entry so that UpdateEnabledState
                // evaluates this entry's path. The entry is enabled only when that command and the
                // profile check both agree.
                command.UpdateAppState(state);
                command.UpdateEnabledState();
                state.Enable = command.Enabled && ApplicationLauncherProfile.checkUserAppEnableStatus(state);
            }
            // Emptying the shared command afterwards stops it from keeping the last entry's path
            // and name.
            command.UpdateAppState(null);
        }

        private void RunUserApp(ApplicationLauncherProfile.Applications application)
        {
            UserAppToolGuiCommand command = (UserAppToolGuiCommand)this.m_Person.GuiCommandManager.GetCommand(GuiCommandType.UserAppLauncher);
            ApplicationLauncherToolState state = profile.GetUserAppLauncherToolState(application);
            // An entry with no state gives null, and then nothing runs.
            if (state != null)
            {
                command.UpdateAppState(state);
                command.Execute();
                command.UpdateAppState(null);
            }
        }

        private bool checkAppFileExeType(string filePath)
        {
            // ToLower makes the comparison ignore case. C:\Tools\App.EXE gives .exe and passes,
            // notes.txt gives .txt and fails, and a name with no extension gives an empty string
            // and fails.
            string extension = (Path.GetExtension(filePath) ?? string.Empty).ToLower();
            if (extension != ".exe")
            {
                return false;
            }
            return true;
        }
    }
}
