/*
 * A straight segment between two endpoints held in an AbstractLine, with its default color and
 * weight read from the configuration at construction. Hit testing, bounds and the shade region are
 * all derived from the two endpoints plus the line weight. The shade region lengthens the segment
 * by a padding and offsets it to both sides along its normal, giving a four-corner outline. Inside
 * a group a line moves only by transforming its endpoints, with no separate angle or scale step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using EldeVel.Configuration;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Property;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.Visitors;
using EldeVel.Utility;
#pragma warning disable 660,661

namespace EldeVel.Model.Drawn
{
    public sealed class Line : ObjectWithProperties, IEquatable<Line>
    {
        #region Member Variables

        private AbstractLine m_AbstractLine;

        #endregion

        #region Constructor

        public Line()
        {
            Color color = ServiceManager.GetEBConfigManager().GetProperties().SettingsFrontColor;
            uint linewidth = ServiceManager.GetEBConfigManager().GetProperties().LineWeight;

            // The configured front color is rebuilt from its RGB parts only, so the stored color
            // is fully opaque.
            Properties.Add(PropertyTypes.LineColor, new ColorPropertyValue(Color.FromArgb(color.R, color.G, color.B)));
            Properties.Add(PropertyTypes.LineTransparency, new TransparencyPropertyValue(0));
            Properties.Add(PropertyTypes.LineRearEnd, new LineEndPropertyValue());
            Properties.Add(PropertyTypes.LineFrontEnd, new LineEndPropertyValue());
            Properties.Add(PropertyTypes.LineType, new LineStylePropertyValue());
            Properties.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(linewidth));

            // The frame and the line both start collapsed at the origin.
            Frame = new AbstractRectangle(PointF.Empty, PointF.Empty);
            AbstractLine = new AbstractLine(PointF.Empty, PointF.Empty);
        }
        #endregion

        #region Properties

        public PointF Point1
        {
            get { return m_AbstractLine.Point1; }
            // The setters are private; TransformPosition is the only code shown here that writes
            // the endpoints.
            private set { m_AbstractLine.Point1 = value; }
        }

        public PointF Point2
        {
            get { return m_AbstractLine.Point2; }
            private set { m_AbstractLine.Point2 = value; }
        }

        public AbstractLine AbstractLine
        {
            get
            {
                return m_AbstractLine;
            }
            set
            {
                m_AbstractLine = value;
            }
        }

        #endregion

        #region Clone

        public Line Clone()
        {
            return (Line)CloneInternal();
        }

        #endregion

        #region Overriden Methods

        public override bool Contains(PointF p)
        {
            // The tolerance is the line weight converted to local units by dividing by scale; a
            // weight of 4 at scale 2 allows 2 units.
            float width = TypeLineWeight / Scale.X;
            float height = TypeLineWeight / Scale.Y;

            // The test is against the axis-aligned box around the endpoints, grown by that
            // tolerance, so for a diagonal line any point inside the box counts as a hit.
            if ((p.X >= Math.Min(Point1.X, Point2.X) - width) && (p.X <= Math.Max(Point1.X, Point2.X) + width))
            {
                if ((p.Y >= Math.Min(Point1.Y, Point2.Y) - height) && (p.Y <= Math.Max(Point1.Y, Point2.Y) + height))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region IEquatable

        public bool Equals(Line other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return base.Equals(other) && Equals(other.m_AbstractLine, m_AbstractLine);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return Equals(obj as Line);

        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null AbstractLine contributes 0 to the combined hash.
                return (base.GetHashCode() * 397) ^ (m_AbstractLine != null ? m_AbstractLine.GetHashCode() : 0);
            }
        }
        #endregion

        #region Override Methods
        public override PointF GetLinkIconWorldPosition(Matrix transformMatrix, float pIconSize)
        {
            //for this case center
            PointF p = new PointF((Point1.X + Point2.X) / 2, (Point1.Y + Point2.Y) / 2);

            // The midpoint is mapped to world space and shifted left by 1.1 icon sizes; at size 16
            // it moves 17.6 left, while the shade icon moves 20.8 right, so the two icons sit on
            // opposite sides of the midpoint.
            PointF[] lpStructPoints = { new PointF( p.X, p.Y ) };
            transformMatrix.TransformPoints( lpStructPoints );

            p = lpStructPoints[ 0 ];

            float delta = pIconSize * 1.10f;
            p.X -= delta;

            return p;
        }

        public override PointF[] GetShadeRegionLocalPoints()
        {           
            // The segment is extended by the padding at both ends, a normal of the same length is
            // built, and both ends are offset to each side to form four corners.
            PointF point1 = Point1;
            PointF point2 = Point2;
            float offset = GetShadePadding();
            InflateLine(ref point1, ref point2, offset);                        

            PointF normalVector = GetNormalVectorForLine(point1, point2, offset);
            PointF[] points = GetPointsOfParallelLines(point1, point2, normalVector);            

            return points;
        }

        private PointF[] GetPointsOfParallelLines(PointF point1, PointF point2, PointF offset)
        {
            // The order p1−n, p1+n, p2+n, p2−n walks around the outline without crossing itself.
            PointF[] points = {                             
                                  new PointF(point1.X - offset.X, point1.Y - offset.Y),                                
                                  new PointF(point1.X + offset.X, point1.Y + offset.Y),
                                  new PointF(point2.X + offset.X, point2.Y + offset.Y),
                                  new PointF(point2.X - offset.X, point2.Y - offset.Y)
                              };

            return points;
        }

        private PointF GetNormalVectorForLine(PointF point1, PointF point2, float length)
        {
            // (dy, −dx) is perpendicular to the segment; multiplying by length over its magnitude
            // sets its size, and a zero-length input returns a zero vector.
            PointF baseNormalVector = new PointF(point2.Y-point1.Y, -(point2.X-point1.X));
            float coefficient = (float) Math.Sqrt(baseNormalVector.X*baseNormalVector.X + baseNormalVector.Y*baseNormalVector.Y);
            float normilizedCoefficient = coefficient == 0 ? 0 : length/coefficient;
            baseNormalVector.X *= normilizedCoefficient;
            baseNormalVector.Y *= normilizedCoefficient;
            return baseNormalVector;
        }

        private float GetShadePadding()
        {
            PointF scale = GetTotalScale();            
            // Half the padded weight divided by the absolute total X scale turns the padding into
            // local units; the Y scale is not used.
            return TypeLineWeightWithBounds/2/Math.Abs(scale.X);            
        }

        private void InflateLine(ref PointF point1, ref PointF point2, float inflateCoef)
        {
            // The components are swapped compared with (dx, dy), but the magnitude is the same.
            PointF vector = new PointF(point2.Y - point1.Y, point2.X - point1.X);
            float length = (float)Math.Sqrt(vector.X*vector.X + vector.Y*vector.Y);
            // A zero-length segment has no direction, so it is widened horizontally; this also
            // gives GetNormalVectorForLine a nonzero length whenever the offset is nonzero.
            if (length == 0)
            {
                point1 = new PointF(point1.X - inflateCoef, point1.Y);
                point2 = new PointF(point2.X + inflateCoef, point2.Y);
                return;
            }
            
            // Example: from (0,0) to (3,4) with a coefficient of 5, the length is 5, the deltas
            // are (3,4), and the ends become (-3,-4) and (6,8).
            float deltaWidth = (point2.X - point1.X) * inflateCoef / length;
            float deltaHeight = (point2.Y - point1.Y) * inflateCoef / length;

            point1 = new PointF(point1.X - deltaWidth, point1.Y - deltaHeight);
            point2 = new PointF(point2.X + deltaWidth, point2.Y + deltaHeight);
        }

        public override PointF GetShadeIconWorldPosition(Matrix transformMatrix, float pIconSize)
        {
            //for this case center
            PointF p = new PointF((Point1.X + Point2.X) / 2, (Point1.Y + Point2.Y) / 2);

            PointF[] lpStructPoints = { new PointF( p.X, p.Y ) };
            transformMatrix.TransformPoints( lpStructPoints );

            p = lpStructPoints[ 0 ];

            float delta = pIconSize * 1.30f;
            p.X += delta;

            return p;
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitLine(this);
        }
        #endregion

        #region Protected Methodes
        protected override object CloneInternal()
        {
            Line l = new Line();
            CopyTo(l);
            return l;
        }

        protected override AbstractRectangle GetBounds(float pObjectWeight)
        {
            if (pObjectWeight < 0)
            {
                throw new ArgumentOutOfRangeException("pObjectWeight", "Must be more then or equals to 0.");
            }

            PointF[] points = {AbstractLine.Point1, AbstractLine.Point2};
            // The box around the two endpoints is grown by the weight on every side.
            AbstractRectangle bounds = AbstractRectangle.FindAABB(points);
            bounds.Inflate(pObjectWeight, pObjectWeight);

            return bounds;
        }

        /// <summary>
        /// Lines get no angle adjustment inside a group; only TransformPosition changes their
        /// geometry.
        /// </summary>
        protected override void TransformAngle(Group pGroup, bool pForward)
        {
        }

        protected override void TransformPosition(Group pGroup, bool pForward)
        {
            PointF[] points = { Point1, Point2 };

            // With pForward the inverted group matrix takes the points into the group's space;
            // otherwise the group matrix takes them back out.
            Matrix m = pForward ? pGroup.InvertedTransformMatrix : pGroup.TransformMatrix;
            m.TransformPoints(points);

            Point1 = points[0];
            Point2 = points[1];
        }

        /// <summary>
        /// No scale adjustment either; the endpoints already carry the size.
        /// </summary>
        protected override void TransformScale(Group pGroup, bool pForward)
        {
        }
        #endregion

        #region Private Methodes
        private void CopyTo(Line pLine)
        {
            base.CopyTo(pLine);

            // The copy receives a clone of AbstractLine rather than the same instance; if the
            // source's line is null, the copy keeps the one its constructor created.
            if (AbstractLine != null)
            {
                pLine.AbstractLine = AbstractLine.Clone();
            }
        }
        #endregion
    }
}
