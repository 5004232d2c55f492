using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using EldeVel.Model.Profiler;
using EldeVel.InteractionControls;
using EldeVel.Model.ToolPalette;
using EldeVel.Utility;
using GuiCommandType = EldeVel.Utility.GuiCommandType;

namespace EldeVel.Model.Interface
{
    /// <summary>
    /// This interface is used to control drawing tool palette window.
    /// </summary>
    public interface IToolPalette
    {
        /// <summary>
        /// The palette is a WPF element that a WinForms host can show.
        /// </summary>
        Visibility UIElementVisibility { get; set; }
        UIElement UIElement { get; }
        Control Control { get; }
        double ToolGridWidth { get; }
        double ToolGridHeight { get; }
        double MainGridFirstRowHeight { get; }
        double MainGridFirstColWidth { get; }
        /// <summary>
        /// The area the palette may occupy; AvailableAreaRounded gives the same area in integer
        /// pixels.
        /// </summary>
        Rect AvailableArea { get; set; }
        Rectangle AvailableAreaRounded { get; }
        System.Drawing.Point CenterPoint { get; }
        ResourceDictionary FrameworkElementResources { get; set; }
        InteractionController PopupWindowController { get; }

        /// <summary>
        /// This property contains the id of the tool palette.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// This method registers a pop-up window for future closing.
        /// </summary>
        void RegisterPopupWindow(Window window);
        /// <summary>
        /// RegisterPopupWindow records pop-ups so they can be closed when the palette is hidden.
        /// </summary>
        void ShowPalette();

        /// <summary>
        /// BeginAnimation and EndAnimation are meant to be called as a pair.
        /// </summary>
        void BeginAnimation();
        void EndAnimation();

        /// <summary>
        /// This method is used to hide the palette.
        /// </summary>
        void HidePalette();

        /// <summary>
        /// This method is used to update images of tool variants from profiles.
        /// </summary>
        void UpdateToolVariantImages(AbstractProfiler profile, GuiCommandType guiCommandType);

        /// <summary>
        /// This method sets given value of given dependency property to the main grid of palette.
        /// </summary>
        void SetDependencyPropertyValue(DependencyProperty dp, object value);

        void UpdateToolPaletteIcons();

        /// <summary>
        /// Says how the palette hides after the given command is chosen.
        /// </summary>
        PaletteHideInfo GetPaletteHideInfoForCommand(GuiCommandType commandType);

        /// <summary>
        /// This method returns the location of active tool button.
        /// If no tool in the palette is active, then default tool button is returned.
        /// </summary>
        /// <returns>Location (rectangle) of active tool button or default tool button.</returns>
        Rectangle GetActiveButtonRect();

        /// <summary>
        /// This method returns the location of given tool button.
        /// If no tool in the palette is active, then default tool button is returned.
        /// </summary>
        /// <param name="pCommandType">The gui command for which it is necessary to get the location</param>
        /// <returns>Location (rectangle) of given tool button.</returns>
        Rectangle GetButtonRect(GuiCommandType pCommandType);
    }
}
