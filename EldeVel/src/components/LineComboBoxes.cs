using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EldeVel.components
{
    /// <summary>
    /// Owner-drawn combo box of the properties dialog whose items are drawn as line samples; the
    /// item at index i shows the i-th value of the property that the dialog maps to that index.
    /// </summary>
    public abstract class LineComboBox : ComboBox
    {
        public int ImageWidth { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0) return;
            Rectangle r = Rectangle.Inflate(e.Bounds, -4, -2);
            int y = r.Y + r.Height / 2;
            using (var pen = new Pen((e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : ForeColor, 2))
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                DrawSample(e.Graphics, pen, r, y, e.Index);
            }
        }

        protected abstract void DrawSample(System.Drawing.Graphics g, Pen pen, Rectangle r, int y, int index);
    }

    /// <summary>Solid, round dot, square dot, long dash, dash.</summary>
    public sealed class LineStyleComboBox : LineComboBox
    {
        protected override void DrawSample(System.Drawing.Graphics g, Pen pen, Rectangle r, int y, int index)
        {
            pen.DashCap = index == 1 ? DashCap.Round : DashCap.Flat;
            pen.DashStyle = index == 0 ? DashStyle.Solid : index == 3 ? DashStyle.DashDot : index == 4 ? DashStyle.Dash : DashStyle.Dot;
            g.DrawLine(pen, r.X, y, r.Right, y);
        }
    }

    /// <summary>None, square, round, diamond, arrow, large arrow at the line's start.</summary>
    public class LineBeginComboBox : LineComboBox
    {
        protected virtual bool AtEnd { get { return false; } }

        protected override void DrawSample(System.Drawing.Graphics g, Pen pen, Rectangle r, int y, int index)
        {
            LineCap[] caps = { LineCap.Flat, LineCap.SquareAnchor, LineCap.RoundAnchor, LineCap.DiamondAnchor, LineCap.ArrowAnchor, LineCap.Custom };
            LineCap cap = caps[index % caps.Length];
            if (cap == LineCap.Custom)
                pen.CustomEndCap = new AdjustableArrowCap(5, 6);
            else
                pen.EndCap = cap;
            if (AtEnd) g.DrawLine(pen, r.X, y, r.Right - 4, y);
            else g.DrawLine(pen, r.Right, y, r.X + 4, y);
        }
    }

    /// <summary>The same shapes at the line's end.</summary>
    public sealed class LineEndComboBox : LineBeginComboBox
    {
        protected override bool AtEnd { get { return true; } }
    }

    /// <summary>Fancy pen patterns: reversed horizontal, reversed vertical, standard, horizontal, vertical, random.</summary>
    public sealed class LinePatternComboBox : LineComboBox
    {
        protected override void DrawSample(System.Drawing.Graphics g, Pen pen, Rectangle r, int y, int index)
        {
            HatchStyle[] hatches = { HatchStyle.BackwardDiagonal, HatchStyle.DarkUpwardDiagonal, HatchStyle.Percent50, HatchStyle.Horizontal, HatchStyle.Vertical, HatchStyle.Divot };
            using (var brush = new HatchBrush(hatches[index % hatches.Length], pen.Color, BackColor))
                g.FillRectangle(brush, r.X, r.Y + 2, r.Width, r.Height - 4);
        }
    }
}
