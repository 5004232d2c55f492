/*
 * A user-interface command with a type, a tooltip, enabled and visible state, and a keyboard
 * shortcut. It raises Changed and can be executed with or without an argument. Its icons come in
 * small and big sizes, each with a grey variant, and there is a separate Kid set.
 */
using System.Drawing;
using System.Windows.Forms;

using EldeVel.Utility;

namespace EldeVel.Model.Interface
{
    public interface IGuiCommand
    {
        GuiCommandType Type { get; }
        string ToolTipText { get; set; }
        event System.EventHandler Changed;

        Image IconSmall { get; }
        Image IconSmallGrey { get; }
        Image IconBig { get; }
        Image IconBigGrey { get; }

        Image IconKidSmall { get; }
        Image IconKidSmallGrey { get; }
        Image IconKidBig { get; }
        Image IconKidBigGrey { get; }

        bool Enabled { get; set; }
        bool Visible { get; set; }
        Shortcut Shortcut { get; set; }

        void InitIcons(Icon pIconSmall, Icon pIconBig);
        void InitIcons(Image pIconSmall, Image pIconBig);
        /// <summary>
        /// Only this four-image overload takes Kid icons; the other two take either an Icon or an
        /// Image for small and big.
        /// </summary>
        void InitIcons(Image pIconSmall, Image pIconBig, Image pIconKidSmall, Image pIconKidBig);
        void Execute();
        void Execute(object pArgument);
    }
}
