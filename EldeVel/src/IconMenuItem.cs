using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel
{
    /// <summary>
    /// Menu item bound to a gui command: a click executes the command, and the item follows the
    /// command's Enabled, Visible and Checked state. It draws the command's small icon (or the grey
    /// one when disabled) beside its text.
    /// </summary>
    public class IconMenuItem : MenuItem
    {
        private readonly IGuiCommand m_Command;
        private Image m_Image;
        private Image m_ImageGrey;

        public IconMenuItem()
        {
            OwnerDraw = true;
            Popup += delegate { foreach (MenuItem mi in MenuItems) UpdateWithAllChildren(mi); };
        }

        public IconMenuItem(string text) : this() { Text = text; }

        public IconMenuItem(IGuiCommand command) : this(command == null ? "" : command.ToolTipText, 0, true, command) { }

        public IconMenuItem(int index, bool enabled) : this() { Enabled = enabled; }

        public IconMenuItem(string text, int index, MenuItem[] items, bool enabled) : base(text, items)
        {
            OwnerDraw = true;
            Enabled = enabled;
            Popup += delegate { foreach (MenuItem mi in MenuItems) UpdateWithAllChildren(mi); };
        }

        public IconMenuItem(string text, int index, bool enabled, IGuiCommand command) : this(text)
        {
            Enabled = enabled;
            m_Command = command;
            if (command == null) return;
            if (command.IconSmall != null)
            {
                m_Image = command.IconSmall;
                m_ImageGrey = command.IconSmallGrey;
            }
            command.Changed += OnCommandChanged;
            if (command is AbstractGuiCheckableCommand)
                Checked = ((AbstractGuiCheckableCommand)command).Checked;
        }

        public IconMenuItem(string text, int index, Shortcut shortcut, bool enabled, IGuiCommand command)
            : this(text, index, enabled, command)
        {
            Shortcut = shortcut;
        }

        public IconMenuItem(string text, int index, bool radioCheck, bool enabled, bool isChecked, IGuiCommand command)
            : this(text, index, enabled, command)
        {
            RadioCheck = radioCheck;
            Checked = isChecked;
        }

        public IconMenuItem(string text, int index, int group, bool enabled, bool isChecked, bool radioCheck, IGuiCommand command)
            : this(text, index, radioCheck, enabled, isChecked, command) { }

        public IconMenuItem(IconMenuItem source) : this(source.Text, source.Index, source.Enabled, source.m_Command)
        {
            m_Image = source.m_Image;
            m_ImageGrey = source.m_ImageGrey;
            Shortcut = source.Shortcut;
            RadioCheck = source.RadioCheck;
            Checked = source.Checked;
            PaintDotInMenu = source.PaintDotInMenu;
            CustomShortcut = source.CustomShortcut;
            MenuStyle = source.MenuStyle;
        }

        /// <summary>Copies made by MergeMenu stay icon items bound to the same command.</summary>
        public override MenuItem CloneMenu() { return new IconMenuItem(this); }

        public IGuiCommand Command { get { return m_Command; } }

        public Image Image { get { return m_Image; } set { m_Image = value; } }

        public Image ImageGrey { get { return m_ImageGrey; } set { m_ImageGrey = value; } }

        /// <summary>Draws a dot instead of a check mark when the item is checked.</summary>
        public bool PaintDotInMenu { get; set; }

        /// <summary>A key shown as the shortcut that the Shortcut enumeration can't hold.</summary>
        public Keys CustomShortcut { get; set; }

        public MenuStyle MenuStyle { get; set; }

        /// <summary>Brings the item and all items below it in line with their commands.</summary>
        public static void UpdateWithAllChildren(MenuItem item)
        {
            if (item is IconMenuItem)
                ((IconMenuItem)item).UpdateFromCommand();
            foreach (MenuItem child in item.MenuItems)
                UpdateWithAllChildren(child);
        }

        protected virtual void UpdateFromCommand()
        {
            if (m_Command == null) return;
            Enabled = m_Command.Enabled;
            Visible = m_Command.Visible;
            if (m_Command is AbstractGuiCheckableCommand)
                Checked = ((AbstractGuiCheckableCommand)m_Command).Checked;
        }

        private void OnCommandChanged(object sender, EventArgs e)
        {
            UpdateFromCommand();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (m_Command != null && m_Command.Enabled)
                m_Command.Execute();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Command != null)
                m_Command.Changed -= OnCommandChanged;
            base.Dispose(disposing);
        }

        private string ShortcutText
        {
            get
            {
                Keys keys = CustomShortcut != Keys.None ? CustomShortcut : (ShowShortcut ? (Keys)Shortcut : Keys.None);
                return keys == Keys.None ? "" : TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(keys);
            }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            Size text = TextRenderer.MeasureText(Text.Replace("&", "") + "    " + ShortcutText, SystemInformation.MenuFont);
            if (Text.Length == 0 && m_Image != null)
                text = new Size(m_Image.Width, m_Image.Height);
            e.ItemHeight = Text == "-" ? 8 : Math.Max(20, text.Height + 4);
            e.ItemWidth = (Parent is MainMenu ? 4 : 24) + text.Width + 8;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Rectangle r = e.Bounds;
            bool top = Parent is MainMenu;
            bool selected = (e.State & DrawItemState.Selected) != 0;
            e.Graphics.FillRectangle(selected && Enabled ? SystemBrushes.Highlight : SystemBrushes.Menu, r);
            if (MenuStyle == MenuStyle.XPStyle && !top && !selected)
                e.Graphics.FillRectangle(SystemBrushes.Control, r.X, r.Y, 22, r.Height);
            if (Text == "-")
            {
                e.Graphics.DrawLine(SystemPens.ControlDark, r.X + 24, r.Y + r.Height / 2, r.Right, r.Y + r.Height / 2);
                return;
            }
            Image image = Enabled ? m_Image : (m_ImageGrey ?? m_Image);
            if (Text.Length == 0 && image != null)
            {
                // A variant item shows only its preview image, at its own size.
                if (Checked) ControlPaint.DrawMenuGlyph(e.Graphics, new Rectangle(r.X + 2, r.Y + (r.Height - 16) / 2, 16, 16), MenuGlyph.Checkmark);
                e.Graphics.DrawImage(image, r.X + 24, r.Y + 2, image.Width, image.Height);
                return;
            }
            Rectangle glyph = new Rectangle(r.X + 2, r.Y + (r.Height - 16) / 2, 16, 16);
            if (Checked && (image == null || PaintDotInMenu))
                ControlPaint.DrawMenuGlyph(e.Graphics, glyph, RadioCheck || PaintDotInMenu ? MenuGlyph.Bullet : MenuGlyph.Checkmark);
            else if (image != null && !top)
            {
                if (Checked) e.Graphics.DrawRectangle(SystemPens.Highlight, glyph.X - 1, glyph.Y - 1, 17, 17);
                e.Graphics.DrawImage(image, glyph);
            }
            Color color = !Enabled ? SystemColors.GrayText : selected ? SystemColors.HighlightText : SystemColors.MenuText;
            Rectangle textRect = new Rectangle(r.X + (top ? 4 : 24), r.Y, r.Width - (top ? 4 : 28), r.Height);
            TextFormatFlags flags = (e.State & DrawItemState.NoAccelerator) != 0 ? TextFormatFlags.HidePrefix : TextFormatFlags.Default;
            TextRenderer.DrawText(e.Graphics, Text, SystemInformation.MenuFont, textRect, color, TextFormatFlags.VerticalCenter | flags);
            TextRenderer.DrawText(e.Graphics, ShortcutText, SystemInformation.MenuFont, textRect, color, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }
    }

    /// <summary>
    /// Item of a tool's variant menu: its position in the menu is the variant that a click selects
    /// on the tool command before the tool is executed.
    /// </summary>
    public class ToolMenuItem : IconMenuItem
    {
        public ToolMenuItem(IGuiCommand command) : base("", 0, true, command)
        {
            Image = null;
            ImageGrey = null;
        }

        public ToolMenuItem(ToolMenuItem source) : base(source) { }

        protected override void UpdateFromCommand()
        {
            if (Command != null) Enabled = Command.Enabled;
        }

        protected override void OnClick(EventArgs e)
        {
            if (Command is AbstractGuiMultivariantToolCommand)
                ((AbstractGuiMultivariantToolCommand)Command).SelectedIndex = Index;
            base.OnClick(e);
        }
    }
}
