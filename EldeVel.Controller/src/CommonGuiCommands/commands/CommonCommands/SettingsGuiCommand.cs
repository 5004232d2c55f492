/*
 * Opens a topmost settings popup positioned against this command's palette button and registers it
 * as the palette's popup. For IntUATV builds it also closes the popup when the view mode is about
 * to change. Closing undoes both registrations, records that a tool was used, refreshes every
 * view, returns focus to the active view and forces a repaint.
 */
using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Controller.ToolPalette.Settings;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.ToolPalette;
using EldeVel.Utility;
using EldeVel.Model.Profiler;
using EldeVel.Configuration;
using Win32Interop;
using System.Windows.Forms;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands
{
    public class SettingsGuiCommand : AbstractGuiToolCommand
    {
        private IToolPalette m_toolPalette;
        private SettingsWindow m_window;
        private IPerson m_person;
        public SettingsGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.Settings, Locale.DTSetting)
        {
            m_person = pPerson;
        }

        public override void Execute()
        {
            // The base behaviour runs first, and then every call creates a new window.
            base.Execute();

            if (m_window != null)
                m_window.Close();

            m_window = new SettingsWindow();
            m_window.Closed += window_Closed;

            m_window.Person = this.Person;

            m_window.Topmost = true;

            m_toolPalette = SingletonRepository.ServiceManager.GetToolPalettesForm().GetPersonToolPalette(this.Person.PersonID);

            // Throws before the window is registered or shown, so a missing palette leaves no
            // popup behind.
            if (m_toolPalette == null)
                throw new Exception("Tool palette for given person (personId = " + this.Person.PersonID + ") not found");

            m_window.SetLocation(this.m_toolPalette.GetButtonRect(this.Type), this.m_toolPalette.AvailableAreaRounded);

            m_toolPalette.RegisterPopupWindow(m_window);

            if (GlobalSettings.AppType == GlobalSettings.ApplicationType.IntUATV)
                TopMostFormManager.Instance.OnViewModeChanging += CloseWindow;

            m_window.Show();
        }

        private void CloseWindow(object sender, EventArgs e)
        {
            if (m_window != null)
                m_window.Close();
        }

        private void window_Closed(object sender, System.EventArgs e)
        {
            // Passing null unregisters the popup. m_toolPalette is still the palette set in
            // Execute.
            this.m_toolPalette.RegisterPopupWindow(null);

            // Unsubscribes under the same app-type condition used when subscribing, so the handler
            // is added and removed in pairs.
            if (GlobalSettings.AppType == GlobalSettings.ApplicationType.IntUATV)
                TopMostFormManager.Instance.OnViewModeChanging -= CloseWindow;

            m_window = null;
            m_person.Profile.HandleToolWasUsed();
            foreach (IView v in SingletonRepository.ServiceManager.GetController().GetAvailableViews())
            {
                v.UpdateView();
            }
            SingletonRepository.ServiceManager.GetController().ActiveView.GetControl().Focus();
            // InvalidateRect with a null window handle invalidates and redraws all windows, and
            // true erases their backgrounds.
            User32.InvalidateRect(IntPtr.Zero, IntPtr.Zero, true);
        }
    }
}
