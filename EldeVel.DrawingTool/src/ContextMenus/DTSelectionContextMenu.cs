/*
 * Builds the right-click menu for a selection in the drawing tool, and a menu item type that
 * chooses which side its submenu opens on. The strip takes its command manager from the mouse
 * person when it is constructed. InitializeMenu then adds the clipboard and delete commands, four
 * format submenus, grouping, a media submenu and item properties, with separators between these
 * sections. Each submenu entry pairs a localized label with a GuiCommandType. The dropdown item
 * sets a direction from the locale at construction and works it out again on every opening, so
 * that the submenu stays on the monitor that holds its parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.ContextMenus
{
    public class DTSelectionContextMenuStrip : DTContextMenuStrip
    {
        /// <summary>
        /// The base receives the command manager of whichever person GetMousePerson returns at the
        /// moment this strip is constructed.
        /// </summary>
        public DTSelectionContextMenuStrip() :
            base(ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager)
        {
            InitializeMenu();
        }

        /// <summary>
        /// Each helper returns a new ToolStripDropDownMenu, and InitializeMenu calls each helper
        /// once, so every strip instance owns its own submenus.
        /// </summary>
        private ToolStripDropDownMenu CreateFlipSubMenu()
        {
            var menu = new ToolStripDropDownMenu();
            AddToolStipItem(menu, Locale.RightLeft, GuiCommandType.FormatFlipHorizontal);
            AddToolStipItem(menu, Locale.UpDown, GuiCommandType.FlipVertical);

            return menu;
        }

        private ToolStripDropDownMenu CreateLockSubMenu()
        {
            var menu = new ToolStripDropDownMenu();
            AddToolStipItem(menu, Locale.Unlock, GuiCommandType.LOCK);
            AddToolStipItem(menu, Locale.LockInPlace, GuiCommandType.FormatFixLockInPlace);
            AddToolStipItem(menu, Locale.AllowMove, GuiCommandType.FormatFixAllowMove);
            AddToolStipItem(menu, Locale.AllowMoveAndRotate, GuiCommandType.FormatFixAllowMoveAndRotate);

            return menu;
        }

        private ToolStripDropDownMenu CreateOrderSubMenu()
        {
            var menu = new ToolStripDropDownMenu();
            AddToolStipItem(menu, Locale.BringToFront, GuiCommandType.FormatOrderToFront);
            AddToolStipItem(menu, Locale.SendToBack, GuiCommandType.FormatOrderToBack);
            AddToolStipItem(menu, Locale.BringToForward, GuiCommandType.OrderStepToFront);
            AddToolStipItem(menu, Locale.SendBackward, GuiCommandType.FormatOrderStepToBack);

            return menu;
        }

        private ToolStripDropDownMenu CreateShadeSubMenu()
        {
            var menu = new ToolStripDropDownMenu();
            AddToolStipItem(menu, Locale.Off, GuiCommandType.FormatShadeOff);
            AddToolStipItem(menu, Locale.OnS, GuiCommandType.FormatShadeOnShaded);
            AddToolStipItem(menu, Locale.OnU, GuiCommandType.FormatShadeOnUnshaded);

            return menu;
        }

        private ToolStripDropDownMenu CreateMediaSubMenu()
        {
            var menu = new ToolStripDropDownMenu();
            AddToolStipItem(menu, Locale.TpfPlay, GuiCommandType.MediaPlay);
            AddToolStipItem(menu, Locale.TpfPause, GuiCommandType.MediaPause);
            AddToolStipItem(menu, Locale.TpfStop, GuiCommandType.MediaStopCommand);
            AddToolStipItem(menu, Locale.TpfBackward, GuiCommandType.MediaBWCommand);
            AddToolStipItem(menu, Locale.TpfForward, GuiCommandType.TPF_FWD);
            AddToolStipItem(menu, Locale.TpfLoop, GuiCommandType.MEDIA_LOOP);

            return menu;
        }

        /// <summary>
        /// Separators divide the menu into sections: clipboard and delete, the
        /// Order/Flip/Lock/Shade submenus, grouping, media, and item properties.
        /// </summary>
        private void InitializeMenu()
        {
            AddToolStipItem(Locale.Cut, GuiCommandType.EditCut, true);
            AddToolStipItem(Locale.Copy, GuiCommandType.COPY, true);
            AddToolStipItem(Locale.Paste, GuiCommandType.Paste, true);
            AddToolStipItem(Locale.Delete, GuiCommandType.Delete, true);

            AddSeporator();

            AddToolStipItem(Locale.Order, CreateOrderSubMenu());
            AddToolStipItem(Locale.Flip, CreateFlipSubMenu());
            AddToolStipItem(Locale.Lock, CreateLockSubMenu());
            AddToolStipItem(Locale.Shade, CreateShadeSubMenu());

            AddSeporator();

            AddToolStipItem(Locale.Group, GuiCommandType.Group, true);
            AddToolStipItem(Locale.Ungroup, GuiCommandType.Ungroup, true);
            AddSeporator();

            AddToolStipItem(Locale.TpfMediaContext, CreateMediaSubMenu());
            AddSeporator();

            AddToolStipItem(Locale.SetItemProperties, GuiCommandType.SelectionProperties);
        }
    }

    public class DTContextMenuDropDownItem : ToolStripMenuItem
    {
        /// <summary>
        /// The submenu is attached as DropDown, and the starting direction follows the locale; the
        /// opening handler repeats this choice and then adjusts it.
        /// </summary>
        public DTContextMenuDropDownItem(string text, ToolStripDropDownMenu dropDownMenu)
            : base(text)
        {
            DropDown = dropDownMenu;
            if (Locale.IsRightToLeft)
            {
                DropDownDirection = ToolStripDropDownDirection.Left;
            }
            else
            {
                DropDownDirection = ToolStripDropDownDirection.Right;
            }

            DropDownOpening += DropDownOpeningEvent;
        }

        /// <summary>
        /// Runs before the submenu appears. It first restores the locale default, so a flip made
        /// during an earlier opening does not carry over, and then tests the edges of the monitor
        /// that holds the parent.
        /// </summary>
        private void DropDownOpeningEvent(object sender, EventArgs e)
        {
            if (sender is ToolStripDropDownItem)
            {
                var sendItem = (ToolStripDropDownItem) sender;
                if (Locale.IsRightToLeft)
                {
                    sendItem.DropDownDirection = ToolStripDropDownDirection.Left;
                }
                else
                {
                    sendItem.DropDownDirection = ToolStripDropDownDirection.Right;
                }

                // Screen coordinates of the parent's top-left corner; Screen.FromPoint uses this
                // point to pick the monitor whose bounds are tested.
                Point parentPoint = sendItem.GetCurrentParent().PointToScreen(new Point(0, 0));
                Screen screen = Screen.FromPoint(parentPoint);

                // Opening to the right needs room for the parent's width plus the submenu's width.
                // Example: monitor spanning 0 to 1920, parent at X 1700 and 200 wide, submenu 150
                // wide: 1700 + 150 + 200 = 2050 > 1920, so the submenu turns left.
                if (sendItem.DropDownDirection == ToolStripDropDownDirection.Right)
                {
                    if (parentPoint.X + sendItem.DropDown.Width + sendItem.GetCurrentParent().Width >
                        screen.Bounds.Width + screen.Bounds.Left)
                    {
                        sendItem.DropDownDirection = ToolStripDropDownDirection.Left;
                    }
                }

                // This test runs after the right-side test, so a submenu that fits on neither side
                // ends up opening right. In the example, 1700 - 150 = 1550 is not less than 0, so
                // it stays left.
                if (sendItem.DropDownDirection == ToolStripDropDownDirection.Left)
                {
                    if (parentPoint.X - sendItem.DropDown.Width < screen.Bounds.Left)
                    {
                        sendItem.DropDownDirection = ToolStripDropDownDirection.Right;
                    }
                }
            }
        }
    }
}
