// Stand-in for WPF's PresentationFramework, which Mono does not have (Window and Control only). The WinForms programs load
// classes whose fields or bases are WPF windows (the settings and palette windows of the tool
// palettes) on their start; this assembly lets those classes load under Mono. It holds no WPF:
// opening one of those windows still fails here, which is where the WPF jobs are followed through
// the code and not run. On Windows the real assembly is used.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public class Window
    {
    }
}

namespace System.Windows.Controls
{
    public class Control
    {
    }
}
