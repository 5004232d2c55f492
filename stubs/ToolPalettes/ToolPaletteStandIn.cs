// Stand-in for one person's tool palette (EldeVel.Controller's ToolPaletteBase), which is WPF and cannot run under
// Mono. ToolPalettesStandIn hands one to each person, so that the WinForms commands that ask for
// their person's palette run: it defines no hide setting, has no buttons and shows nothing.
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using EldeVel.InteractionControls;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.ToolPalette;
using EldeVel.Utility;

namespace EldeVel.Stubs
{
    public class ToolPaletteStandIn : IToolPalette
    {
        public Visibility UIElementVisibility { get { return Visibility.Hidden; } set { } }
        public UIElement UIElement { get { return null; } }
        public Control Control { get { return null; } }
        public double ToolGridWidth { get { return 0; } }
        public double ToolGridHeight { get { return 0; } }
        public double MainGridFirstRowHeight { get { return 0; } }
        public double MainGridFirstColWidth { get { return 0; } }
        public Rect AvailableArea { get; set; }
        public Rectangle AvailableAreaRounded
        {
            get { return new Rectangle((int)AvailableArea.X, (int)AvailableArea.Y, (int)AvailableArea.Width, (int)AvailableArea.Height); }
        }
        public System.Drawing.Point CenterPoint { get { return System.Drawing.Point.Empty; } }
        public ResourceDictionary FrameworkElementResources { get; set; }
        public InteractionController PopupWindowController { get { return null; } }
        public string Id { get { return null; } }
        public void RegisterPopupWindow(Window window) { }
        public void ShowPalette() { }
        public void BeginAnimation() { }
        public void EndAnimation() { }
        public void HidePalette() { }
        public void UpdateToolVariantImages(AbstractProfiler profile, GuiCommandType guiCommandType) { }
        public void SetDependencyPropertyValue(DependencyProperty dp, object value) { }
        public void UpdateToolPaletteIcons() { }
        public PaletteHideInfo GetPaletteHideInfoForCommand(GuiCommandType commandType) { return new PaletteHideInfo(commandType, HideRules.NotDefined); }
        public Rectangle GetActiveButtonRect() { return Rectangle.Empty; }
        public Rectangle GetButtonRect(GuiCommandType pCommandType) { return Rectangle.Empty; }
    }
}
