/*
 * Defines the Redraw command. When executed, it asks the layered form obtained from
 * WindowsRegister to restore its window layout, and it keeps no state of its own.
 */
using System.Windows.Forms;
using CommonGuiCommands.@base;
using CommonGuiCommands.GuiCommandManager;
using EldeVel.Model.Interface;
using Win32Interop;
using EldeVel.Graphics;
using EldeVel.Localization;

namespace EldeVel.DrawingTool.GuiCommands
{
    /// <summary> Redraw Gui Command </summary>
    internal sealed class RedrawGuiCommand : AbstractGuiCommand
    {
        /// <summary> Constructor</summary>
        public RedrawGuiCommand()
            : base(CommandNames.Redraw, Locale.DTRedraw)
        {
        }

        /// <summary> Execute the command </summary>
        public override void Execute()
        {
            WindowsRegister.Instance.GetLayeredForm().RestoreWindowsLayout();
        }
    }
}
