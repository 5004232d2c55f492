/*
 * Supplies six default text styles and renders a sample of each for the text tool's variant
 * images. GetDefaultValues returns Times New Roman and then Arial, each at sizes 24, 36 and 48,
 * all black, left aligned and without bold, italic or underline. InitToolVariantImages turns each
 * set, by index, into RTF formatting through SetTextualObjectToText, measures the result, sizes
 * the page to the text and renders it into a bitmap appended to m_toolVariantImages. Rendering can
 * also rewrite a stored profile when its font family cannot be applied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Model.Profiler
{
    public sealed class TextProfile : AbstractProfiler
    {
        /// <summary>
        /// Creates a new TextProfile and lets the inherited CloneTo copy this profiler's state into
        /// it.
        /// </summary>
        public override object Clone()
        {
            var tp = new TextProfile();
            CloneTo(tp);
            return tp;
        }

        /// <summary>
        /// Each set is built separately so the six variants never share instances; index order, 0
        /// to 5, is also the order in which the preview images are produced.
        /// </summary>
        public override List<AbstractPropertySet> GetDefaultValues()
        {
            var o = new List<AbstractPropertySet>();

            //0
            var d = new AbstractPropertySet();
            d.Add(PropertyTypes.PT_TRANSPARENCY, new TransparencyPropertyValue(0f));
            d.Add(PropertyTypes.PT_FONT_FAMITY, new FontFamilyPropertyValue("Times New Roman"));
            d.Add(PropertyTypes.PT_FONT_BOLD, new FontBoldPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_ITALIC, new FontItalicPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_UNDERLINE, new FontUnderlinePropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_SIZE, new FontSizePropertyValue(24u));
            d.Add(PropertyTypes.PT_COLOR, new ColorPropertyValue(Color.FromArgb(0, 0, 0)));
            d.Add(PropertyTypes.PT_FONT_ALIGN, new FontAlignmentPropertyValue(FontAlignmentPropertyValues.FAPV_LEFT));
            o.Add(d);

            //1
            d = new AbstractPropertySet();
            d.Add(PropertyTypes.PT_TRANSPARENCY, new TransparencyPropertyValue(0f));
            d.Add(PropertyTypes.PT_FONT_FAMITY, new FontFamilyPropertyValue("Times New Roman"));
            d.Add(PropertyTypes.PT_FONT_BOLD, new FontBoldPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_ITALIC, new FontItalicPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_UNDERLINE, new FontUnderlinePropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_SIZE, new FontSizePropertyValue(36u));
            d.Add(PropertyTypes.PT_COLOR, new ColorPropertyValue(Color.FromArgb(0, 0, 0)));
            d.Add(PropertyTypes.PT_FONT_ALIGN, new FontAlignmentPropertyValue(FontAlignmentPropertyValues.FAPV_LEFT));
            o.Add(d);

            //2
            d = new AbstractPropertySet();
            d.Add(PropertyTypes.PT_TRANSPARENCY, new TransparencyPropertyValue(0f));
            d.Add(PropertyTypes.PT_FONT_FAMITY, new FontFamilyPropertyValue("Times New Roman"));
            d.Add(PropertyTypes.PT_FONT_BOLD, new FontBoldPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_ITALIC, new FontItalicPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_UNDERLINE, new FontUnderlinePropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_SIZE, new FontSizePropertyValue(48u));
            d.Add(PropertyTypes.PT_COLOR, new ColorPropertyValue(Color.FromArgb(0, 0, 0)));
            d.Add(PropertyTypes.PT_FONT_ALIGN, new FontAlignmentPropertyValue(FontAlignmentPropertyValues.FAPV_LEFT));
            o.Add(d);

            //3
            d = new AbstractPropertySet();
            d.Add(PropertyTypes.PT_TRANSPARENCY, new TransparencyPropertyValue(0f));
            d.Add(PropertyTypes.PT_FONT_FAMITY, new FontFamilyPropertyValue("Arial"));
            d.Add(PropertyTypes.PT_FONT_BOLD, new FontBoldPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_ITALIC, new FontItalicPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_UNDERLINE, new FontUnderlinePropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_SIZE, new FontSizePropertyValue(24u));
            d.Add(PropertyTypes.PT_COLOR, new ColorPropertyValue(Color.FromArgb(0, 0, 0)));
            d.Add(PropertyTypes.PT_FONT_ALIGN, new FontAlignmentPropertyValue(FontAlignmentPropertyValues.FAPV_LEFT));
            o.Add(d);

            //4
            d = new AbstractPropertySet();
            d.Add(PropertyTypes.PT_TRANSPARENCY, new TransparencyPropertyValue(0f));
            d.Add(PropertyTypes.PT_FONT_FAMITY, new FontFamilyPropertyValue("Arial"));
            d.Add(PropertyTypes.PT_FONT_BOLD, new FontBoldPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_ITALIC, new FontItalicPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_UNDERLINE, new FontUnderlinePropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_SIZE, new FontSizePropertyValue(36u));
            d.Add(PropertyTypes.PT_COLOR, new ColorPropertyValue(Color.FromArgb(0, 0, 0)));
            d.Add(PropertyTypes.PT_FONT_ALIGN, new FontAlignmentPropertyValue(FontAlignmentPropertyValues.FAPV_LEFT));
            o.Add(d);

            //5
            d = new AbstractPropertySet();
            d.Add(PropertyTypes.PT_TRANSPARENCY, new TransparencyPropertyValue(0f));
            d.Add(PropertyTypes.PT_FONT_FAMITY, new FontFamilyPropertyValue("Arial"));
            d.Add(PropertyTypes.PT_FONT_BOLD, new FontBoldPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_ITALIC, new FontItalicPropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_UNDERLINE, new FontUnderlinePropertyValue(false));
            d.Add(PropertyTypes.PT_FONT_SIZE, new FontSizePropertyValue(48u));
            d.Add(PropertyTypes.PT_COLOR, new ColorPropertyValue(Color.FromArgb(0, 0, 0)));
            d.Add(PropertyTypes.PT_FONT_ALIGN, new FontAlignmentPropertyValue(FontAlignmentPropertyValues.FAPV_LEFT));
            o.Add(d);

            return o;
        }

        public override void InitToolVariantImages(IEngine engine)
        {
            // Default sizes: images 240 wide, a 60 high starting page and an 80 high bitmap.
            InitToolVariantImages(engine, new[] { 240, 60, 80 });
        }

        public override void InitToolVariantImages(IEngine engine, params int[] sizes)
        {
            base.InitToolVariantImages(engine, sizes);

            // sizes must hold at least three values in this order; fewer throw
            // IndexOutOfRangeException.
            int tool_image_width = sizes[0];
            int tool_image_height_small = sizes[1];
            int tool_image_height_big = sizes[2];

            // One white fill set is created before the loop and handed to every page, so all pages
            // share that instance.
            var ps = new AbstractPropertySet();
            ps.Add(PropertyTypes.PT_FILLCOLOR, new ColorPropertyValue(Color.FromArgb(255, 255, 255)));

            for (int x = Count, i = 0; i < x; i++)
            {
                // The 240 by 60 page size given here is replaced below once the text has been
                // measured.
                var page = new Page((uint)tool_image_width, (uint)tool_image_height_small, ps);

                var text = new Text();
                text.Position = new PointF(0, 0);
                page.Add(text);
                // The Text holds this[i] as its properties, while the RTF it shows is formatted
                // separately from the same set.
                text.Properties = this[i];

                var t = new AbstractTextualObject();
                SetTextualObjectToText(i, t);

                // ActualSize measures the formatted RTF; the textual object's corners are then
                // placed symmetrically around the origin, e.g. a 120 by 30 text gives Point1 (-60,
                // -15) and Point2 (60, 15).
                var textSize = EldeVel.Utility.RTF.ActualSize(t.RTFText, false, false, 0);
                t.Point1 = new PointF(-textSize.Width / 2f, -textSize.Height / 2f);
                t.Point2 = new PointF(textSize.Width / 2f, textSize.Height / 2f);
                text.AbstractTextualObject = t;

                // Both the Text frame and the page frame are set to exactly the measured text
                // size, so the page ends up fitting the text rather than the fixed tool size.
                text.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(textSize.Width, textSize.Height));
                page.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(textSize.Width, textSize.Height));

                var img = new Bitmap(tool_image_width, tool_image_height_big);
                using (var g = Graphics.FromImage(img))
                {
                    // Text wider than the image is rendered with its own size as the second size
                    // pair, otherwise the image size is used for both pairs; with the 240 wide
                    // default, a 300 wide text takes the first branch.
                    if (textSize.Width > tool_image_width)
                    {
                        engine.ToImage(page, g,
                                       tool_image_width, tool_image_height_big, textSize.Width, textSize.Height, true);
                    }
                    else
                    {
                        engine.ToImage(page, g,
                                       tool_image_width, tool_image_height_big, tool_image_width, tool_image_height_big, true);
                    }
                }
                // Images are appended in loop order, so image i corresponds to set i.
                m_toolVariantImages.Add(img);
            }
        }

        /// <summary>
        /// Applies the set's entries one after another, each RTFFormater call taking the current
        /// RTFText and returning the updated one; other entries, such as transparency and
        /// alignment, are ignored here.
        /// </summary>
        private void SetTextualObjectToText(int profile_number, AbstractTextualObject textualObject)
        {
            foreach (var p in this[profile_number])
            {
                switch (p.Key)
                {
                    case PropertyTypes.PT_FONT_FAMITY:
                        // Only the font family step is guarded: on an exception it is reported
                        // through ExceptionService, Times New Roman is applied instead, and
                        // ChangeProfile also stores that family in set profile_number, so later
                        // renderings use the fallback.
                        try
                        {
                            textualObject.RTFText = RTFFormater.SetFontName(((FontFamilyPropertyValue)p.Value).Family, textualObject.RTFText);
                        }
                        catch (System.Exception ex)
                        {
                            EldeVel.Utility.ExceptionService.Instance.HandleException("TODO: change message here", ex);
                            textualObject.RTFText = RTFFormater.SetFontName("Times New Roman", textualObject.RTFText);
                            ChangeProfile(profile_number, PropertyTypes.PT_FONT_FAMITY, "Times New Roman");
                        }
                        break;

                    case PropertyTypes.PT_FONT_SIZE:
                        // The stored size is cast from unsigned to int before formatting.
                        textualObject.RTFText = RTFFormater.SetFontSize((int)((FontSizePropertyValue)p.Value).Size, textualObject.RTFText);
                        break;

                    case PropertyTypes.PT_FONT_BOLD:
                        textualObject.RTFText = RTFFormater.SetFontBold(((FontBoldPropertyValue)p.Value).Bold, textualObject.RTFText);
                        break;

                    case PropertyTypes.PT_FONT_ITALIC:
                        textualObject.RTFText = RTFFormater.SetFontItalic(((FontItalicPropertyValue)p.Value).Italic, textualObject.RTFText);
                        break;

                    case PropertyTypes.PT_FONT_UNDERLINE:
                        textualObject.RTFText = RTFFormater.SetFontUnderline(((FontUnderlinePropertyValue)p.Value).Underline, textualObject.RTFText);
                        break;

                    case PropertyTypes.PT_COLOR:
                        // Rebuilds the color from its red, green and blue parts only, which drops
                        // any alpha so the RTF color is always opaque.
                        var color = ((ColorPropertyValue)p.Value).Color;
                        var black = Color.FromArgb(color.R, color.G, color.B);
                        textualObject.RTFText = RTFFormater.SetFontColor(black, textualObject.RTFText);
                        break;
                }
            }
        }
    }
}
