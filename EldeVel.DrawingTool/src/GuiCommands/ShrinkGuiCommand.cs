using System.Windows.Forms;
using CommonGuiCommands.@base;
using CommonGuiCommands.GuiCommandManager;
using EldeVel.Localization;

namespace EldeVel.DrawingTool.GuiCommands
{
    /// <summary> Shrink Gui Command </summary>

    internal sealed class ShrinkGuiCommand : AbstractGuiCommand
    {
        /// <summary> Constructor </summary>
        public ShrinkGuiCommand()
            : base(CommandNames.Shrink, Locale.DTShrink)
        {
        }

        /// <summary> Execute the command </summary>
        public override void Execute()
        {
        }
    }
}
