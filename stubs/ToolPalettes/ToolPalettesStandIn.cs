// Stand-in for the tool palettes window (EldeVel.Controller's ToolPalettesForm), which is WPF and cannot run under
// Mono. The programs' service factories hand it in there, so that the WinForms jobs run without
// the palettes: it shows no palette, consumes no pen or mouse event and holds no window. Each
// person gets a plain palette stand-in (ToolPaletteStandIn) for the commands that ask for theirs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using EldeVel.InteractionControls;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.Stubs
{
    public class ToolPalettesStandIn : IToolPalettesForm
    {
        private readonly Dictionary<uint, IToolPalette> m_Palettes = new Dictionary<uint, IToolPalette>();

        /// <summary>True where WPF cannot run (Mono), the one place the stand-in is used.</summary>
        public static bool IsNeeded
        {
            get { return Type.GetType("Mono.Runtime") != null; }
        }

        public IntPtr Win32Handle { get; set; }
        public Window Window { get { return null; } }
        public bool FrameworkElementIsInitialized { get { return false; } }
        public void AddPersonController(uint personId, Control control, bool IsModal) { }
        public void RemovePersonController(Control control) { }
        public void AddInitializedHandler(EventHandler Handler) { }
        public void AddSourceInitializedHandler(EventHandler Handler) { }
        public object FindElementByName(string name) { return null; }
        public Window GetPPTToolPalette() { return null; }
        public Window GetWBToolPalette() { return null; }
        public bool HandleInputEvent(IPerson person, InteractionEventType eventType, System.Windows.Point point) { return false; }
        public void SetIsDrawingToolMode(bool pIsDrawingToolMode) { }
        public void ShowToolPalette(IPerson person, System.Drawing.Point pLocation, Rectangle rAvailableArea) { }
        public void HideToolPalette(IPerson person) { }
        public void HideAllToolPalettes() { }
        public void SendToFront() { }
        public void UpdateToolVariantImages(IPerson person, AbstractProfiler profile, GuiCommandType guiCommandType) { }
        public IToolPalette GetPersonToolPalette(uint personId) { return GetPersonToolPalette(personId, true); }

        public IToolPalette GetPersonToolPalette(uint personId, bool needCreate)
        {
            IToolPalette palette;
            if (!m_Palettes.TryGetValue(personId, out palette))
                m_Palettes[personId] = palette = new ToolPaletteStandIn();
            return palette;
        }
    }
}
