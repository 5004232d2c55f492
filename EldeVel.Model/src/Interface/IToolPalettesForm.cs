/*
 * Window that hosts a tool palette for each person. Palettes are found by uint person id and are
 * shown, hidden or updated for an IPerson. The window exposes its Win32 handle and its WPF Window,
 * registers handlers for initialization, finds elements by name, and passes interaction events on
 * for a person. Because of the alias, Control here means the WPF System.Windows.Controls.Control.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using EldeVel.Model.Profiler;
using EldeVel.InteractionControls;
using EldeVel.Utility;
using Control = System.Windows.Controls.Control;
using EldeVel.Model.ToolPalette;

namespace EldeVel.Model.Interface
{
    public interface IToolPalettesForm
    {
        IntPtr Win32Handle { get; set; }
        Window Window { get; }
        bool FrameworkElementIsInitialized { get; }

        void AddPersonController(uint personId, Control control, bool IsModal);
        void RemovePersonController(Control control);
        void AddInitializedHandler(EventHandler Handler);
        void AddSourceInitializedHandler(EventHandler Handler);
        object FindElementByName(string name);
        Window GetPPTToolPalette();
        Window GetWBToolPalette();
        /// <summary>
        /// Returns a bool and takes a WPF point, while ShowToolPalette uses System.Drawing points
        /// and rectangles.
        /// </summary>
        bool HandleInputEvent(IPerson person, InteractionEventType eventType, System.Windows.Point point);
        void SetIsDrawingToolMode(bool pIsDrawingToolMode);
        void ShowToolPalette(IPerson person, System.Drawing.Point pLocation, Rectangle rAvailableArea);
        void HideToolPalette(IPerson person);
        void HideAllToolPalettes();
        void SendToFront();
        void UpdateToolVariantImages(IPerson person, AbstractProfiler profile, GuiCommandType guiCommandType);
        IToolPalette GetPersonToolPalette(uint personId);
        IToolPalette GetPersonToolPalette(uint personId, bool needCreate);
    }
}
