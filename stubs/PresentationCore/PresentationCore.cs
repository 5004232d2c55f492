// Stand-in for WPF's PresentationCore, which Mono does not have (Visibility and UIElement only): the
// tool palette interface (EldeVel.Model IToolPalette) names them, so that the plain palette stand-in
// (stubs/ToolPalettes) that implements it loads under Mono. It holds no WPF. On Windows the real
// assembly is used.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public enum Visibility { Visible, Hidden, Collapsed }

    public class UIElement
    {
    }
}
