/*
 * A tool profile whose variants are highlighter strokes with flat ends, a continuous line and
 * transparency 0. With no color it offers three fixed colors at weights 12 and 6; with a color it
 * offers that color at weights 12, 9 and 6. InitToolVariantImages renders a preview bitmap for
 * each property set in the profile. It draws one horizontal highlighter stroke on a white page and
 * then makes the white transparent.
 */
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using EldeVel.Utility;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Property;

namespace EldeVel.Model.Profiler
{
	public sealed class HighlighterProfile : AbstractProfiler
	{
        private Color m_color;
        public HighlighterProfile(Color color)
        {
            m_color = color;
        }

		public override object Clone()
		{
			HighlighterProfile highliterProfile = new HighlighterProfile(m_color);
			CloneTo(highliterProfile);
			return highliterProfile;
		}

		public override List<AbstractPropertySet> GetDefaultValues()
		{
			List<AbstractPropertySet> result = new List<AbstractPropertySet>();

            // An empty color, the default Color value, selects the six built-in presets: the same
            // three colors first at weight 12, then at weight 6.
            if (this.m_color.IsEmpty)
            {
                result.Add(GetPropertySet(Color.FromArgb(0xFF, 0xFF, 00), 12));
                result.Add(GetPropertySet(Color.FromArgb(0x00, 0xFF, 00), 12));
                result.Add(GetPropertySet(Color.FromArgb(0xFF, 0x9D, 0x9D), 12));
                result.Add(GetPropertySet(Color.FromArgb(0xFF, 0xFF, 00), 6));
                result.Add(GetPropertySet(Color.FromArgb(0x00, 0xFF, 00), 6));
                result.Add(GetPropertySet(Color.FromArgb(0xFF, 0x9D, 0x9D), 6));
            }
            else
            {
                result.Add(GetPropertySet(this.m_color, 12));
                result.Add(GetPropertySet(this.m_color, 9));
                result.Add(GetPropertySet(this.m_color, 6));
            }

			return result;
		}
		
		private AbstractPropertySet GetPropertySet(Color color, uint lineWeight)
		{
			return new AbstractPropertySet
			{
				{PropertyTypes.ColorLineFront, new ColorPropertyValue(color)},
				{PropertyTypes.Transparency, new TransparencyPropertyValue(00)},
				{PropertyTypes.LineWeight, new LineWeightPropertyValue(lineWeight)},
				{PropertyTypes.LineEndB, new LineEndPropertyValue(LineEndPropertyValues.Flat)},
				{PropertyTypes.LineEndA, new LineEndPropertyValue(LineEndPropertyValues.Flat)},
				{PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Continuous)}
			};
		}

		public override void InitToolVariantImages(IEngine engine)
		{
			// The sizes are image width, image height, half the stroke length and the stroke
			// height. That gives a 146 by 54 image with an 80-long stroke.
			InitToolVariantImages(engine, 146, 54, 40, 54);
		}

		public override void InitToolVariantImages(IEngine engine, params int[] sizes)
		{
			base.InitToolVariantImages(engine, sizes);

			int imageWidth = sizes[0];
			int imageHeight = sizes[1];
			int highlighterPartWidth = sizes[2];
			int highlighterPartHeight = sizes[3];

			AbstractPropertySet pageProperties = new AbstractPropertySet();
			pageProperties.Add(PropertyTypes.ColorBackground, new ColorPropertyValue(Color.White));
			Page mediaPage = new Page((uint)imageWidth, (uint)imageHeight, pageProperties);

			Highliter highlighter = new Highliter();
			mediaPage.Add(highlighter);
			highlighter.Points.Add(new PointF(-highlighterPartWidth, 0));
			highlighter.Points.Add(new PointF(highlighterPartWidth, 0));
			// Shifting left by one doubles the half-width so the frame spans the whole stroke; for
			// example, 40 becomes 80.
			highlighter.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(highlighterPartWidth << 1, highlighterPartHeight));

			// One highlighter is reused. Each pass swaps in the next property set and renders it
			// to a fresh bitmap.
			for (int index = 0, max = this.Count; index < max; index++)
			{
				highlighter.Properties = this[index];
				Bitmap image = new Bitmap(imageWidth, imageHeight);
				
				using (Graphics graphics = Graphics.FromImage(image))
				{
					engine.ToImage(mediaPage, graphics, imageWidth, imageHeight, imageWidth, imageHeight, false);
				}

				// The page background is white, so making white transparent leaves only the stroke
				// visible. The bitmap is kept in m_toolVariantImages and is not disposed here.
				image.MakeTransparent(Color.White);
				m_toolVariantImages.Add(image);
			}
		}
	}
}
