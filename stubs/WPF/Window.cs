// Stand-in for WPF's PresentationFramework, which Mono does not have (Window, ResourceDictionary, Control and MessageBox only). The WinForms programs load
// classes whose fields or bases are WPF windows (the settings and palette windows of the tool
// palettes) on their start; this assembly lets those classes load under Mono. It holds no WPF:
// opening one of those windows still fails here, which is where the WPF jobs are followed through
// the code and not run. MessageBox asks its question through Windows Forms' message box, whose
// buttons, icons and answers have the same numbers. On Windows the real assembly is used.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public class Window
    {
    }

    public class ResourceDictionary
    {
    }

    public enum MessageBoxButton { OK = 0, OKCancel = 1, YesNoCancel = 3, YesNo = 4 }

    public enum MessageBoxImage { None = 0, Hand = 16, Error = 16, Question = 32, Exclamation = 48, Asterisk = 64 }

    public enum MessageBoxResult { Cancel = 2, Yes = 6, No = 7 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return (MessageBoxResult)System.Windows.Forms.MessageBox.Show(messageBoxText, caption,
                (System.Windows.Forms.MessageBoxButtons)button, (System.Windows.Forms.MessageBoxIcon)icon);
        }
    }
}

namespace System.Windows.Controls
{
    public class Control
    {
    }
}
