namespace EldeVel.Model.Profiler
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    using EldeVel.Model.Abstractions;
    using EldeVel.Model.Drawn;
    using EldeVel.Model.Interface;
    using EldeVel.Model.Property;
    using EldeVel.Model.Visitors;
    using EldeVel.Utility;

    /// <summary>
    /// Pen profile.
    /// </summary>
    public sealed class FancyPenProfile : AbstractProfiler
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="FancyPenProfile" /> class.
        /// </summary>
        public FancyPenProfile()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Creates a new instance of object of type <see cref="FancyPenProfile"/>
        /// with copied data from this one.
        /// </summary>
        /// <returns>The copy of current instance.</returns>
        public override object Clone()
        {
            FancyPenProfile fpp = new FancyPenProfile();
            this.CloneTo(fpp);
            return fpp;
        }

        /// <summary>
        /// Gets the default set of profile's properties.
        /// </summary>
        /// <returns>list of default properties.</returns>
        public override List<AbstractPropertySet> GetDefaultValues()
        {
            List<AbstractPropertySet> result = new List<AbstractPropertySet>();

            AbstractPropertySet defaults = new AbstractPropertySet();
            // Each set added here becomes one tool variant in this order. InitToolVariantImages
            // draws one preview image per variant, so image i matches set i.
            defaults.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(20));
            defaults.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.StyleH));

            result.Add(defaults);

            defaults = new AbstractPropertySet();
            defaults.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(20));
            defaults.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Italic));

            result.Add(defaults);

            defaults = new AbstractPropertySet();
            defaults.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(20));
            defaults.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.StyleU));

            result.Add(defaults);

            defaults = new AbstractPropertySet();
            defaults.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(20));
            defaults.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.StyleD));

            result.Add(defaults);

            defaults = new AbstractPropertySet();
            defaults.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(30));
            defaults.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.StyleUposD));

            result.Add(defaults);

            defaults = new AbstractPropertySet();
            defaults.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(30));
            defaults.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.StyleVdot));

            result.Add(defaults);

            return result;
        }

        /// <summary>
        /// Creates array of images for each variant of tool
        /// </summary>
        /// <param name="engine">Engine that will be used to create picture of each tool</param>
        public override void InitToolVariantImages(IEngine engine)
        {
            // The sizes array is ordered height, tool-part width, then width, and the overload
            // below reads it in that order.
            int height = 54;
            int width = 44;
            int toolPartWidth = 146;
            this.InitToolVariantImages(engine, new[] { height, toolPartWidth, width });
        }

        /// <summary>
        /// Creates array of images for each variant of tool
        /// </summary>
        /// <param name="engine">
        /// Engine that will be used to create picture of each tool
        /// </param>
        /// <param name="sizes">
        /// Sizes of images for each variant of tool
        /// </param>
        public override void InitToolVariantImages(IEngine engine, params int[] sizes)
        {
            // The base call runs first; the previews are then appended to m_toolVariantImages in
            // variant order.
            base.InitToolVariantImages(engine, sizes);

            int height = sizes[0];
            int toolPartWidth = sizes[1];
            int width = sizes[2];

            AbstractPropertySet visualStyles = new AbstractPropertySet();
            visualStyles.Add(
                PropertyTypes.FillColor, 
                new ColorPropertyValue(Color.FromArgb(255, 255, 255)));

            int count = this.Count;
            for (var i = 0; i < count; i++)
            {
                // Each preview gets its own page with a white background, so earlier previews do
                // not carry over.
                Page page = new Page((uint)toolPartWidth, (uint)height, visualStyles);

                // Width (44) is passed as the half-width, so the preview frame is 88 wide while
                // the bitmap and page are 146 wide.
                BaseMarker drawnObject = FancyPenProfile.GetPreviewFancyPen(
                    toolPartWidth, 
                    height, 
                    width, 
                    this[i]);
                page.Add(drawnObject);

                // The bitmap is not disposed here; it is kept in m_toolVariantImages.
                Bitmap image = new Bitmap(toolPartWidth, height);

                using (Graphics g = Graphics.FromImage(image))
                {
                    engine.ToImage(
                        page, 
                        g, 
                        toolPartWidth, 
                        height, 
                        toolPartWidth, 
                        height, 
                        true);
                }

                this.m_toolVariantImages.Add(image);
            }
        }

        /// <summary>
        /// Gets the preview fancy pen.
        /// </summary>
        /// <param name="imageWidth">Width of the image.</param>
        /// <param name="imageHeight">Height of the image.</param>
        /// <param name="halfToolPartWidth">Half width of the tool part.</param>
        /// <param name="properties">The properties.</param>
        /// <returns>The pen object used for the preview.</returns>
        public static BaseMarker GetPreviewFancyPen(int imageWidth, int imageHeight, int halfToolPartWidth, AbstractPropertySet properties)
        {
            BaseMarker drawnObject = null;

            // Only the six listed styles create a pen. Any other style leaves drawnObject null and
            // the next line throws NullReferenceException.
            switch ((LineStylePropertyValues)properties[PropertyTypes.LineStyle].Value)
            {
                case LineStylePropertyValues.StyleH:
                case LineStylePropertyValues.Italic:
                case LineStylePropertyValues.StyleVdot:
                case LineStylePropertyValues.StyleU:
                case LineStylePropertyValues.StyleD:
                case LineStylePropertyValues.StyleUposD:
                    drawnObject = new FancyPen();
                    break;
                default:
                    break;
            }

            // Shifting left by one doubles the half-width; for example, 44 gives a frame width of
            // 88.
            drawnObject.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(halfToolPartWidth << 1, imageHeight));
            drawnObject.Properties = properties;
            drawnObject.Points.Clear();
            // The step between points is one less than the line weight, so a weight of 20 places
            // points 19 apart. A weight of 1 gives a step of 0 and the loop below never ends.
            uint penWidth = (uint)drawnObject.Properties[PropertyTypes.LineWeight].Value - 1;

            if (LineStylePropertyValues.StyleVdot != (LineStylePropertyValues)properties[PropertyTypes.LineStyle].Value 
                && LineStylePropertyValues.StyleUposD != (LineStylePropertyValues)properties[PropertyTypes.LineStyle].Value)
            {
                // With half-width 44 and step 19, points fall at -44, -25, -6, 13 and 32. The
                // right end is excluded, so the last point may stop short of +44.
                for (float p = -halfToolPartWidth; p < halfToolPartWidth; p += penWidth)
                {
                    PointF pStart = new PointF();
                    pStart.X = p;
                    pStart.Y = 0;
                    drawnObject.Points.Add(pStart);
                }
            }
            else
            {
                // The StyleVdot and StyleUposD styles get only the two end points.
                drawnObject.Points.Add(new PointF(-halfToolPartWidth, 0));
                drawnObject.Points.Add(new PointF(halfToolPartWidth, 0));
            }

            return drawnObject;
        }

        #endregion Methods
    }
}
