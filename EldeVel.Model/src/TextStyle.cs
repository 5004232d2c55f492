using System;
using System.Drawing;
using System.Windows.Forms;

namespace EldeVel.Utility
{
    /// <summary>
    /// Style of a text run as the text editors and toolbars pass it on: font, size, style, color,
    /// alignment, and in EventType the parts that changed. An empty FontName or a zero FontSize
    /// means the selection mixes several.
    /// </summary>
    public class TextStyle : ICloneable
    {
        public TextStyle()
        {
            FontName = string.Empty;
            Color = Color.Black;
            Alignment = HorizontalAlignment.Left;
        }

        public EventType EventType { get; set; }

        public string FontName { get; set; }

        public float FontSize { get; set; }

        public FontStyle Style { get; set; }

        /// <summary>
        /// For a style change: whether the style in Style is switched on or off.
        /// </summary>
        public bool SetFontStyle { get; set; }

        public Color Color { get; set; }

        public HorizontalAlignment Alignment { get; set; }

        /// <summary>
        /// True for the value 3, which lies outside the defined alignments and marks texts of mixed
        /// alignment.
        /// </summary>
        public bool IsAlignmentUnknown()
        {
            return Alignment == (HorizontalAlignment)3;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
