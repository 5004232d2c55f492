/*
 * Builds pen tool profiles. The abstract base keeps the current transparency, line weight and line
 * style, supplies five default property sets for a given color, and renders one preview bitmap per
 * profile entry. GreenPenProfile sets the color to pure green and takes its defaults from the
 * base. A preview is made by placing one horizontal pen stroke on a small white page, applying
 * each entry's properties in turn and having the engine draw the page. Entries marked as fader
 * pens also get an alpha ramp.
 */
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Model.Profiler
{
    public abstract class AbstractPenProfiler : AbstractProfiler
    {
        /// <summary>
        /// Line style starts at its default; the constructor sets weight and transparency to -1.
        /// </summary>
        protected LineStylePropertyValues currentLineStyle;
        protected int currentLineWeight;
        protected int currentTransparency;
        public AbstractPenProfiler()
        {
            currentLineWeight = -1;
            currentTransparency = -1;
            currentLineStyle = LineStylePropertyValues.Default;
        }

        public int CurrentTransparency
        {
            get { return currentTransparency; }
            set { currentTransparency = value; }
        }

        public int CurrentLineWeight
        {
            get { return currentLineWeight; }
            set { currentLineWeight = value; }
        }

        public LineStylePropertyValues CurrentLineStyle
        {
            get { return currentLineStyle; }
            set { currentLineStyle = value; }
        }

        public Color DefaultColor { get; protected set; }

        /// <summary>
        /// Returns five sets that share the color, have no line ends and zero transparency, and
        /// differ only in weight and style. In order they are weight 2 straight, weight 2 fill,
        /// weight 2 intermittent, weight 6 straight and weight 6 dotted.
        /// </summary>
        protected List<AbstractPropertySet> GetDefaultValues(Color pColor)
        {
            var values = new List<AbstractPropertySet>();

            AbstractPropertySet set;

            set = new AbstractPropertySet();
            set.Add(PropertyTypes.Color, new ColorPropertyValue(pColor));
            set.Add(PropertyTypes.StartLineEnd, new LineEndPropertyValue(LineEndPropertyValues.None));
            set.Add(PropertyTypes.EndLineEnd, new LineEndPropertyValue(LineEndPropertyValues.None));
            set.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(2));
            set.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Straight));
            set.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(0));
            values.Add(set);

            set = new AbstractPropertySet();
            set.Add(PropertyTypes.Color, new ColorPropertyValue(pColor));
            set.Add(PropertyTypes.StartLineEnd, new LineEndPropertyValue(LineEndPropertyValues.None));
            set.Add(PropertyTypes.EndLineEnd, new LineEndPropertyValue(LineEndPropertyValues.None));
            set.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(2));
            set.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Fill));
            set.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(0));
            values.Add(set);

            set = new AbstractPropertySet();
            set.Add(PropertyTypes.Color, new ColorPropertyValue(pColor));
            set.Add(PropertyTypes.StartLineEnd, new LineEndPropertyValue(LineEndPropertyValues.None));
            set.Add(PropertyTypes.EndLineEnd, new LineEndPropertyValue(LineEndPropertyValues.None));
            set.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(2));
            set.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Intermittent));
            set.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(0));
            values.Add(set);

            set = new AbstractPropertySet();
            set.Add(PropertyTypes.Color, new ColorPropertyValue(pColor));
            set.Add(PropertyTypes.StartLineEnd, new LineEndPropertyValue(LineEndPropertyValues.None));
            set.Add(PropertyTypes.EndLineEnd, new LineEndPropertyValue(LineEndPropertyValues.None));
            set.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(6));
            set.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Straight));
            set.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(0));
            values.Add(set);

            set = new AbstractPropertySet();
            set.Add(PropertyTypes.Color, new ColorPropertyValue(pColor));
            set.Add(PropertyTypes.StartLineEnd, new LineEndPropertyValue(LineEndPropertyValues.None));
            set.Add(PropertyTypes.EndLineEnd, new LineEndPropertyValue(LineEndPropertyValues.None));
            set.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(6));
            set.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Dotted));
            set.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(0));
            values.Add(set);

            return values;
        }

        public override void InitToolVariantImages(EldeVel.Model.Interface.IEngine engine)
        {
            // Passes a height of 54, a width of 146 and a stroke half-length of 40.
            InitToolVariantImages(engine, 54, 146, 40);
        }

        /// <summary>
        /// sizes needs at least three entries, read as height, width and stroke half-length; with
        /// fewer, indexing throws IndexOutOfRangeException.
        /// </summary>
        public override void InitToolVariantImages(EldeVel.Model.Interface.IEngine engine, params int[] sizes)
        {
            base.InitToolVariantImages(engine, sizes);
            int iconHeight = sizes[0];
            int iconWidth = sizes[1];
            int iconLineSize = sizes[2];
            AbstractPropertySet nonePageProps = new AbstractPropertySet();
            nonePageProps.Add(PropertyTypes.FillColor, new ColorPropertyValue(Color.FromArgb(255, 255, 255)));
            // The Page constructor takes the width first, which is the reverse of the sizes order.
            Page page = new Page((uint)iconWidth, (uint)iconHeight, nonePageProps);
            Drawn.Pen pen = new Drawn.Pen();
            page.Add(pen);
            // With a half-length of 40 the stroke runs from x -40 to x 40 along y 0, and the frame
            // is 80 wide by the icon height.
            pen.Points.Add(new PointF(-iconLineSize, 0));
            pen.Points.Add(new PointF(iconLineSize, 0));
            pen.Frame = new Abstractions.AbstractRectangle(new PointF(0, 0), new PointF(iconLineSize * 2, iconHeight));
            int m_iItemCount = this.Count;
            for (int i = 0; i < m_iItemCount; i++)
            {
                // One page and one pen serve every entry and only the properties are swapped, so
                // each bitmap shows exactly one entry.
                pen.Properties = this[i];
                var iBitmap = new System.Drawing.Bitmap(iconWidth, iconHeight);
                using (Graphics iBitmapGraphics = Graphics.FromImage(iBitmap))
                {
                    // The engine draws at icon size into a new bitmap, and the Graphics is
                    // disposed before its pixels are read back.
                    engine.ToImage(page, iBitmapGraphics, iconWidth, iconHeight, iconWidth, iconHeight, true);
                }

                // An entry may have no IsFaderPen property; only entries where it is present and
                // true get the ramp.
                var prop = pen.Properties[PropertyTypes.IsFaderPen];
                if (prop != null && ((IsFaderPenPropertyValue)prop).IsFaderPen)
                {
                    // Columns are walked from right to left while the factor c starts at 0 and
                    // grows by 1/width per column, scaling each pixel's alpha. At width 146 the
                    // rightmost column becomes fully transparent and the leftmost keeps 145/146 of
                    // its alpha. Pixels that are already fully transparent are skipped.
                    float dH = 1.0f / iBitmap.Width;
                    float c = 0;
                    for (int w = iBitmap.Width - 1; w >= 0; --w)
                    {
                        for (int h = 0; h < iBitmap.Height; ++h)
                        {
                            Color col = iBitmap.GetPixel(w, h);
                            if (col.A != 0)
                                iBitmap.SetPixel(w, h, Color.FromArgb((int)(c * col.A), col));
                        }
                        c += dH;
                    }
                }

                // Bitmaps are added in entry order, so image i belongs to entry i.
                m_toolVariantImages.Add(iBitmap);
            }
        }
    }

    public sealed class GreenPenProfile : AbstractPenProfiler
    {
        public GreenPenProfile()
        {
            // Pure green, which GetDefaultValues applies to all five default sets.
            DefaultColor = Color.FromArgb(0, 255, 0);
        }

        public override object Clone()
        {
            GreenPenProfile clone = new GreenPenProfile();

            // The new instance gets its green DefaultColor from its own constructor; CloneTo then
            // transfers profile state from this instance to it.
            CloneTo(clone);

            return clone;
        }

        public override List<AbstractPropertySet> GetDefaultValues()
        {
            return GetDefaultValues(this.DefaultColor);
        }
    }
}
