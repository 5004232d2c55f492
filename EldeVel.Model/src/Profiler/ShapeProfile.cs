/*
 * Supplies the default line properties and the toolbar preview images for the shape tool variants.
 * GetDefaultValues builds one property set per recognised ShapeType, each taking its line color
 * from the pen profile when one is set, and OnPenChanged later pushes a new pen color into every
 * set. InitToolVariantImages then pairs each set, by position, with a shape class, draws that
 * shape onto a white page and renders the page into a small bitmap. The bitmaps are appended to
 * m_toolVariantImages in index order, so image i shows the properties of set i.
 */
using System;
using System.Collections.Generic;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;

using Color = System.Drawing.Color;

namespace EldeVel.Model.Profiler
{
    public sealed class ShapeProfile : PenBasedProfiler
    {
        /// <summary>
        /// Creates a new ShapeProfile and lets the inherited CloneTo copy this profiler's state,
        /// including the pen profile, into it.
        /// </summary>
        public override object Clone()
        {
            var tp = new ShapeProfile();
            CloneTo(tp);
            return tp;
        }

        /// <summary>
        /// Walks every ShapeType value and adds a separate set for each of the 21 listed cases;
        /// values not listed add nothing, so the list length follows the enum's members rather than
        /// a fixed count. Each set comes from its own CreateDefaultPropertySet call, so the
        /// variants never share a set instance.
        /// </summary>
        public override List<AbstractPropertySet> GetDefaultValues()
        {
            var o = new List<AbstractPropertySet>();

            foreach (var t in Enum.GetValues(typeof (ShapeType)))
            {
                // Enum.GetValues yields boxed enum values, so each is unboxed to int to match the
                // int-cast case labels; this relies on ShapeType having int as its underlying
                // type.
                switch ((int) t)
                {
                    case (int)ShapeType.ST_RECTANGLE:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_SQUARE:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_ISOSCELES_TRIANGLE:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_ROUNDED_RECT:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_RECT_CALL_OUT:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_TRIANGLE:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_HEXAGON:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_ROUNDED_SQUARE:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_RHOMB:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_CUTTED_SQUARE:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_PARALLELOGRAM:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_TRAPEZIUM:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_SINGLE_ARROW:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_DOUBLE_ARROW:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_STAR:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_CYLINDER:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_CUBE:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_SUN:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_ROUND_BRACKETS:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_BRACKETS_WITH_ROUNDED_CORNERS:
                        o.Add(CreateDefaultPropertySet());
                        break;

                    case (int)ShapeType.ST_BRACES:
                        o.Add(CreateDefaultPropertySet());
                        break;
                }
            }

            return o;
        }

        /// <summary>
        /// Builds one fresh set: line color from the current pen's DefaultColor, or black when no
        /// pen is assigned, transparency 0, a solid line, weight 2 and a default
        /// constant-proportion value. The pen is read only at creation; later pen changes reach
        /// existing sets through OnPenChanged.
        /// </summary>
        private AbstractPropertySet CreateDefaultPropertySet()
        {
            var p = new AbstractPropertySet();
            var penProfilecColor = PenProfile != null ? PenProfile.DefaultColor : Color.Black;

            p.Add(PropertyTypes.PT_LINECOLOR, new ColorPropertyValue(penProfilecColor));
            p.Add(PropertyTypes.PT_TRANSPARENCY, new TransparencyPropertyValue(0));
            p.Add(PropertyTypes.PT_LINE_STYLE, new LineStylePropertyValue(LineStylePropertyValues.LSPV_SOLID));
            p.Add(PropertyTypes.PT_WIDTH, new LineWeightPropertyValue(2u));
            p.Add(PropertyTypes.PT_CONSTPROPORTION, new ConstProportionPropertyValue());
            return p;
        }

        /// <summary>
        /// Runs from the PenProfile setter and asks SetAllPropertyValues to put the new pen's
        /// DefaultColor under PT_LINECOLOR; assigning null leaves the existing line colors as they
        /// are.
        /// </summary>
        public override void OnPenChanged()
        {
            if (this.PenProfile != null)
            {
                ColorPropertyValue cp = new ColorPropertyValue(this.PenProfile.DefaultColor);
                SetAllPropertyValues(PropertyTypes.PT_LINECOLOR, cp);
            }
        }

        /// <summary>
        /// Default sizes: a 92 by 76 page, a 46 by 38 bitmap, and 140 by 100 as the last size pair
        /// passed to the engine.
        /// </summary>
        public override void InitToolVariantImages(IEngine engine)
        {
            InitToolVariantImages(engine, 92, 76, 46, 38, 140, 100);
        }

        public override void InitToolVariantImages(IEngine engine, params int[] sizes)
        {
            base.InitToolVariantImages(engine, sizes);

            // sizes must hold at least six values in this order; a shorter array throws
            // IndexOutOfRangeException here.
            int toolImageWidth = sizes[0];
            int toolImageHeight = sizes[1];
            int toolImageWidthSmal = sizes[2];
            int toolImageHeightSmal = sizes[3];
            int toolThumbnailImageWidth = sizes[4];
            int toolThumbnailImageHeight = sizes[5];

            // Count is read once at loop start. Index i selects both the shape class and this[i],
            // so the order of the sets decides which properties each shape preview gets; indices
            // above 20 match no case and still yield a blank white image.
            for (int x = Count, i = 0; i < x; i++)
            {
                //base proerty whitet
                var baseProperty = new AbstractPropertySet { { PropertyTypes.PT_FILLCOLOR, new ColorPropertyValue(Color.FromArgb(255, 255, 255)) } };

                // Each iteration gets its own white fill set and a page of the full tool image
                // size, 92 by 76 with the defaults.
                var page = new Page((uint)toolImageWidth, (uint)toolImageHeight, baseProperty);
                switch (i)
                {
                    case 0:
                        // circle
                        AddShapeToPage(page, new Circle(), this[i]);
                        break;

                    case 1:
                        // square
                        AddShapeToPage(page, new Square(), this[i]);
                        break;

                    case 2:
                        // triangle
                        AddShapeToPage(page, new IsoscelesTriangle(), this[i]);
                        break;

                    case 3:
                        // round note
                        AddShapeToPage(page, new RoundNote(), this[i]);
                        break;

                    case 4:
                        // rectengular note
                        AddShapeToPage(page, new RectNote(), this[i]);
                        break;

                    case 5:
                        // right triangle
                        AddShapeToPage(page, new RightTriangle(), this[i]);
                        break;

                    case 6:
                        // Hexagon
                        AddShapeToPage(page, new Hexagon(), this[i]);
                        break;

                    case 7:
                        // Round corners square
                        AddShapeToPage(page, new RoundedSquare(), this[i]);
                        break;

                    case 8:
                        // Rhomb 
                        AddShapeToPage(page, new Rhomb(), this[i]);
                        break;

                    case 9:
                        // Cutted corners square
                        AddShapeToPage(page, new CuttedSquare(), this[i]);
                        break;

                    case 10:
                        // Parallelogram
                        AddShapeToPage(page, new Parallelogram(), this[i]);
                        break;

                    case 11:
                        // Trapezium
                        AddShapeToPage(page, new Trapezium(), this[i]);
                        break;

                    case 12:
                        // Right single arrow
                        AddShapeToPage(page, new SingleArrow(), this[i]);
                        break;

                    case 13:
                        // Right double arrow
                        AddShapeToPage(page, new DoubleArrow(), this[i]);
                        break;

                    case 14:
                        // 5-end star
                        AddShapeToPage(page, new Star(), this[i]);
                        break;

                    case 15:
                        // Cylinder
                        AddShapeToPage(page, new Cylinder(), this[i]);
                        break;

                    case 16:
                        // Cube
                        AddShapeToPage(page, new Cube(), this[i]);
                        break;

                    case 17:
                        // The Sun
                        AddShapeToPage(page, new Sun(), this[i]);
                        break;

                    case 18:
                        // Round  brackets
                        AddShapeToPage(page, new RoundBrackets(), this[i]);
                        break;

                    case 19:
                        // Brackets with rounded corners
                        AddShapeToPage(page, new BracketsWithRoundedCorners(), this[i]);
                        break;

                    case 20:
                        // Braces
                        AddShapeToPage(page, new Braces(), this[i]);
                        break;
                }

                // The page is rendered into a smaller bitmap, 46 by 38 by default, with the
                // thumbnail size as the other size pair; the Graphics is disposed after drawing,
                // while the bitmap itself is kept in m_toolVariantImages.
                var img = new System.Drawing.Bitmap(toolImageWidthSmal, toolImageHeightSmal);
                using (var g = System.Drawing.Graphics.FromImage(img))
                {
                    engine.ToImage(page, g, toolImageWidthSmal, toolImageHeightSmal, toolThumbnailImageWidth, toolThumbnailImageHeight, true);
                }
                m_toolVariantImages.Add(img);
            }
        }

        /// <summary>
        /// Calls CreateObject first so the shape has a frame to measure, then scales it per axis to
        /// fill the page, e.g. a 92 by 76 page and a shape frame ending at (46, 19) give a scale of
        /// (2, 4). The given set becomes the shape's properties after the shape is on the page.
        /// </summary>
        private static void AddShapeToPage(BaseContainerObject pageForShape, FilledObject shape, AbstractPropertySet propertySet)
        {
            shape.CreateObject();
            shape.Scale = new System.Drawing.PointF(
                pageForShape.Frame.Point2.X / shape.Frame.Point2.X,
                pageForShape.Frame.Point2.Y / shape.Frame.Point2.Y);
            pageForShape.Add(shape);
            shape.Properties = propertySet;
        }
    }
}
