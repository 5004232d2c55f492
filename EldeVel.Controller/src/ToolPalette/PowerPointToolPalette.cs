/*
 * The floating palette shown over a running slide show in drawing tool mode: the desktop menu,
 * left and right buttons, and the previous and next slide commands, in one row.
 */
using EldeVel.Utility;

namespace EldeVel.Controller.ToolPalette
{
    public sealed class PowerPointToolPalette : BaseAdditionalToolPalette
    {
        protected override void InitButtons()
        {
            CreateToolButton(GuiCommandType.AllDesktopMenu, 0, 0);
            CreateToolButton(GuiCommandType.LeftButton, 0, 1);
            CreateToolButton(GuiCommandType.RightButton, 0, 2);
            CreateToolButton(GuiCommandType.PageShowPrevious, 0, 3);
            CreateToolButton(GuiCommandType.PageShowNext, 0, 4);
        }

        protected override void InitToolGrid()
        {
            InitToolGrid(1, 5);
        }
    }
}
