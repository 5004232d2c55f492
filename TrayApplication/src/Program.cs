/*
 * Starts the tray application: its services, its command manager with the commands it registers,
 * and a tray icon whose menu runs each registered command.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using TrayApplication.TrayApplicationGuiCommandManager;

namespace TrayApplication
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Locale.GetInstance().SetLocalization(CultureInfo.CurrentCulture);
            Application.EnableVisualStyles();
            using (NotifyIcon trayIcon = Start())
                Application.Run();
        }

        internal static NotifyIcon Start()
        {
            ServiceManager.Initialize(new ServicesFactory());
            TrayAppGuiCommandManager manager = TrayAppGuiCommandManager.Instance;
            manager.RegisterAll();
            var menu = new ContextMenuStrip();
            foreach (GuiCommandType type in Enum.GetValues(typeof(GuiCommandType)).Cast<GuiCommandType>().Distinct())
            {
                IGuiCommand command = manager.GetCommand(type);
                if (command != null)
                    menu.Items.Add(command.ToolTipText, command.IconSmall, (s, e) => command.Execute());
            }
            return new NotifyIcon { Icon = Properties.Resources.trayTool16, ContextMenuStrip = menu, Visible = true };
        }
    }
}
