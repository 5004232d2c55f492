using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Model.Profiler
{
    /// <summary>
    /// Straight line presets, drawn in the color of the pen profile they follow: plain, with an
    /// arrow at the end, and with arrows at both ends.
    /// </summary>
    public sealed class LineProfile : PenBasedProfiler
    {
        public override object Clone()
        {
            var res = new LineProfile();
            CloneTo(res);
            return res;
        }

        public override List<AbstractPropertySet> GetDefaultValues()
        {
            Color color = PenProfile != null ? PenProfile.DefaultColor : Color.Black;
            return new List<AbstractPropertySet>
            {
                CreateSet(color, LineEndPropertyValues.NoEndPoint, LineEndPropertyValues.NoEndPoint),
                CreateSet(color, LineEndPropertyValues.NoEndPoint, LineEndPropertyValues.Arrow),
                CreateSet(color, LineEndPropertyValues.Arrow, LineEndPropertyValues.Arrow),
            };
        }

        /// <summary>
        /// The presets take the new pen's color.
        /// </summary>
        public override void OnPenChanged()
        {
            if (PenProfile == null)
                return;
            foreach (AbstractPropertySet set in this)
                set[PropertyTypes.Color] = new ColorPropertyValue(PenProfile.DefaultColor);
        }

        public override void InitToolVariantImages(IEngine engine)
        {
            InitToolVariantImages(engine, 54, 146, 40);
        }

        /// <summary>
        /// The sizes are height, width and half the line's length, as for the pens; image i
        /// previews preset i: its colour, weight and arrow ends.
        /// </summary>
        public override void InitToolVariantImages(IEngine engine, params int[] sizes)
        {
            base.InitToolVariantImages(engine, sizes);
            for (int i = 0; i < Count; i++)
            {
                var image = new Bitmap(sizes[1], sizes[0]);
                using (Graphics graphics = Graphics.FromImage(image))
                using (var pen = new System.Drawing.Pen(((ColorPropertyValue)this[i][PropertyTypes.Color]).Color, ((LineWeightPropertyValue)this[i][PropertyTypes.LineWeight]).Weight))
                {
                    graphics.Clear(Color.White);
                    if (((LineEndPropertyValue)this[i][PropertyTypes.LineEnd1]).End == LineEndPropertyValues.Arrow)
                        pen.StartCap = LineCap.ArrowAnchor;
                    if (((LineEndPropertyValue)this[i][PropertyTypes.LineEnd2]).End == LineEndPropertyValues.Arrow)
                        pen.EndCap = LineCap.ArrowAnchor;
                    graphics.DrawLine(pen, sizes[1] / 2 - sizes[2], sizes[0] / 2, sizes[1] / 2 + sizes[2], sizes[0] / 2);
                }
                m_toolVariantImages.Add(image);
            }
        }

        private static AbstractPropertySet CreateSet(Color pColor, LineEndPropertyValues pEnd1, LineEndPropertyValues pEnd2)
        {
            var set = new AbstractPropertySet();
            set.Add(PropertyTypes.Color, new ColorPropertyValue(pColor));
            set.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(0));
            set.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(4));
            set.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Solid));
            set.Add(PropertyTypes.LineEnd1, new LineEndPropertyValue(pEnd1));
            set.Add(PropertyTypes.LineEnd2, new LineEndPropertyValue(pEnd2));
            return set;
        }
    }
}
