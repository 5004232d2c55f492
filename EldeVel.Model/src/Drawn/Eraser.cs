/*
 * Models an eraser in two roles: a round or square tool with a width, and derived "tray" erasers
 * (axis-aligned rectangles or four-edge polygons) covering the strip swept when the tool moves
 * between two points. CreateEraserFromAbstractPropValueOf turns the eraser-type property into a
 * tool and gives it a scaled autoshape. FindEraserTray then converts a start and end point into a
 * Rectangle or Polygon eraser whose Bounds hold the tray edges. IsInsideEraserShape tests points
 * against the shape around Center, and UpdateDrawRegion and GetEraserShapeRegion build view-space
 * regions scaled by the view's zoom. Cloning, equality and hashing are built on the base class's
 * versions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Interface;
using EldeVel.Model.EraserController;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Model.Drawn
{
    public sealed class Eraser : ObjectWithProperties, IEquatable<Eraser>

    {
        #region Fields
        /// <summary>
        /// Compared by contents in Equals, but only its count feeds the hash code.
        /// </summary>
        private List<AbstractLine> m_Lines = new List<AbstractLine>();
        /// <summary>
        /// The parameterless constructor, which every constructor reaches, replaces this with NaN
        /// until Center is assigned.
        /// </summary>
        private PointF center = PointF.Empty;
        private RectangleF rectangleEraser = new RectangleF();
        /// <summary>
        /// This initializer is always overwritten: the parameterless constructor sets NaN, and only
        /// the width constructor or CopyTo stores a real width.
        /// </summary>
        private float eraserWidth = int.MinValue;
        /// <summary>
        /// Tray edges; assigned only by the polygon and rectangle constructors, so tool erasers
        /// leave this null.
        /// </summary>
        public readonly LineSegment2[] Bounds;
        public readonly ShapeType Type;
        /// <summary>
        /// Holds the two corners exactly as passed, before any min/max ordering.
        /// </summary>
        public readonly PairF RectangleBound;
        /// <summary>
        /// Created empty in every constructor; nothing in this class adds to it.
        /// </summary>
        public readonly List<int> BoundryCells;
        /// <summary>
        /// Replaced by UpdateDrawRegion, which disposes the previous region first.
        /// </summary>
        private Region updateRegion;
        /// <summary>
        /// Built only by SetEraserAutoShape, which runs for round and square tools; tray erasers
        /// leave it null.
        /// </summary>
        private FilledObject eraserAutoShape;

        public FilledObject EraserAutoShape
        {
            get { return eraserAutoShape; }
        }
        #endregion Fields

        /// <summary>
        /// Round and Square are tool shapes; Rectangle and Polygon come only from FindEraserTray
        /// through the private constructors; None is what the public parameterless constructor
        /// leaves.
        /// </summary>
        public enum ShapeType : byte
        {
            None = (byte) 0,
            Round = (byte) 1,
            Square = (byte) 2,
            Rectangle = (byte) 3,
            Polygon = (byte) 4,
        }

        #region Constructors
        /// <summary>
        /// Every other constructor chains here, so each eraser starts with a white colour property,
        /// NaN center and width, ProcessShort on and an empty cell list.
        /// </summary>
        public Eraser()
        {
            Properties.Add(PropertyTypes.Color, new ColorPropertyValue(Color.FromArgb(255, 255, 255)));
            center = new PointF(Single.NaN, Single.NaN);
            eraserWidth = Single.NaN;
            Type = ShapeType.None;            
            ProcessShort = true;
            BoundryCells = new List<int>();
        }

        /// <summary>
        /// Runs this() and then the type constructor first, so the width stored here replaces the
        /// NaN set there.
        /// </summary>
        public Eraser(ShapeType type, float eraserWidth) : this(type)
        {
            this.eraserWidth = eraserWidth;
        }
        private Eraser(ShapeType type) : this()
        {
            Type = type;
        }
        /// <summary>
        /// One LineSegment2 per edge; the tray builders in this class always pass four edges.
        /// </summary>
        private Eraser(PairF[] edges) : this()
        {

            Type = ShapeType.Polygon;
            center = new PointF(Single.NaN, Single.NaN);
            eraserWidth = Single.NaN;
            Bounds = new LineSegment2[edges.Length];
            for (int i = 0; i < edges.Length; i++)
            {
                Bounds[i] = new LineSegment2(edges[i]);
            }
        }
        /// <summary>
        /// The min/max keeps the rectangle well-formed for corners given in any order: ulc (10,20)
        /// and rbc (4,8) give left 4, top 8, right 10, bottom 20. Two edges leave from ulc and two
        /// from rbc, covering all four sides.
        /// </summary>
        private Eraser(PntF ulc, PntF rbc) : this()
        {
            Type = ShapeType.Rectangle;
            RectangleBound =new PairF(ulc,rbc);
            rectangleEraser = RectangleF.FromLTRB(
                (float)Math.Min(ulc.X, rbc.X), (float)Math.Min(ulc.Y, rbc.Y),
                (float)Math.Max(ulc.X, rbc.X), (float)Math.Max(ulc.Y, rbc.Y));
            PairF[] edges = new PairF[4];
            edges[0] = new PairF(ulc, new PntF(rbc.X, ulc.Y));
            edges[1] = new PairF(ulc, new PntF(ulc.X, rbc.Y));
            edges[2] = new PairF(rbc, new PntF(rbc.X, ulc.Y));
            edges[3] = new PairF(rbc, new PntF(ulc.X, rbc.Y));
            Bounds = new LineSegment2[edges.Length];
            for (int i = 0; i < edges.Length; i++)
            {
                Bounds[i] = new LineSegment2(edges[i]);
            }
        }

        #endregion //Constructors

        #region Properties
        public float EraserWidth
        {
            get { return eraserWidth; }
            set { eraserWidth = value; }
        }

        public PointF Center
        {
            get { return center; }
            set { center = value; }
        }

        public Region UpdateRegion
        {
            get { return updateRegion; }
            set { updateRegion = value; }
        }

        public List<AbstractLine> Lines
        {
            get { return m_Lines; }
            set { m_Lines = value; }
        }

        /// <summary>
        /// If processShort is true strokes are made untill stroke length is less than MinStrokeLength, 
        /// in other case that stroke have to be deleted.
        /// </summary>
        public Boolean ProcessShort { get; set; }
        #endregion Properties

        #region Create Eraser
        /// <summary>
        /// Finds shape of eraser.
        /// </summary>
        internal static Eraser CreateEraserFromAbstractPropValueOf(Eraser eraser)
        {
            // Throws when the EraserType property is missing or null; the explicit cast below
            // throws if the value is another property type.
            AbstractPropertyValue pv;
            if (!eraser.Properties.TryGetValue(PropertyTypes.EraserType, out pv) || pv == null)
            {
                throw new ArgumentException("Eraser type is not set in abstract property value");
            }

            Eraser updateEraser = null;
            // The new tool's width is taken from the source eraser's TypeLineWeight, not its
            // EraserWidth, and no other state of the source is copied.
            EldeVel.Model.Property.EraserTypePropertyValue eraserPropValue = (EldeVel.Model.Property.EraserTypePropertyValue)pv;

            // eraser is properly initialized only with her shape type and width
            if (eraserPropValue.EraserType == EraserTypePropertyValues.Round)
            {
                updateEraser = new Eraser(ShapeType.Round, eraser.TypeLineWeight);
            }
            else if (eraserPropValue.EraserType == EraserTypePropertyValues.Square)
            {
                updateEraser = new Eraser(ShapeType.Square, eraser.TypeLineWeight);
            }

            // Any eraser type other than Round or Square leaves updateEraser null and ends in the
            // exception below.
            if (updateEraser != null)
            {
                updateEraser.SetEraserAutoShape();
                return updateEraser;
            }
            else
            {
                throw new ArgumentException("Unknown Eraser type in eraser type property value");
            }
        }

        #endregion Create Eraser

        #region Find Eraser Tray

        /// <summary>
        /// Finds eraser "tray" between points p and c according to eraser type.
        /// Tray is polygon (4 vertex)  whitch is formed from 2 lines (st and pc).
        /// Eraser tray is reset of eraser (square,circle) from start to end point.
        /// </summary>
        /// <param name="eraser"> Determines type and dimensions of tray.</param>
        /// <param name="p">Start point</param>
        /// <param name="c">End point</param>
        internal static Eraser FindEraserTray(Eraser eraser,PointF p, PointF c)
        {
            // Horizontal and vertical moves are handled before the shape checks and give an
            // axis-aligned rectangle widened by half the width across the direction of travel
            // only. For example, p (0,10), c (30,10), width 4 gives corners (0,8) and (30,12).
            // Sloped moves go to the round or square builders, and any other eraser type throws.
            LineSegment2 line = new LineSegment2(p,c);

            if (line.Type == LineSegment2.LineType.Horizontal)
            {
                return new Eraser(
                    new PntF(p.X, p.Y - eraser.eraserWidth / 2),
                    new PntF(c.X, c.Y + eraser.eraserWidth / 2));
            }
            if (line.Type == LineSegment2.LineType.Vertical)
            {
                return new Eraser(
                    new PntF(p.X - eraser.eraserWidth / 2, p.Y),
                    new PntF(c.X + eraser.eraserWidth / 2, c.Y));
            }
            if (eraser.Type == ShapeType.Round)
            {
                return new Eraser(FindTrayEdgesForRound(line, eraser.eraserWidth));
            }
            if (eraser.Type == ShapeType.Square)
            {

                return new Eraser(FindTrayEdgesForSquare(line, eraser.eraserWidth));
            }
            throw new NotImplementedException(" Eraser tray is not implemented for eraser type: " + eraser.Type);
        }

        private static PairF[] FindTrayEdgesForSquare(LineSegment2 line, float eraserWidth)
        {
            PairF[] trayEdges = new PairF[4];

            PntF ulc;
            PntF urc;
            PntF llc;
            PntF lrc;
            // h is half the square's side, so each corner lies h away from the endpoint on both
            // axes.
            float h = eraserWidth / 2;

            // The sign of the slope picks the square's diagonal that lies across the direction of
            // travel: a rising line uses the (+h,-h)/(-h,+h) corners, a falling one
            // (-h,-h)/(+h,+h). With start (0,0), h 2 and m >= 0, ulc is (2,-2) and llc is (-2,2).
            if (line.m < 0)
            {
                ulc = new PntF(line.StartPoint.X - h, line.StartPoint.Y - h);
                llc = new PntF(line.StartPoint.X + h, line.StartPoint.Y + h);
                urc = new PntF(line.EndPoint.X - h, line.EndPoint.Y - h);
                lrc = new PntF(line.EndPoint.X + h, line.EndPoint.Y + h);
            }
            else
            {
                ulc = new PntF(line.StartPoint.X + h, line.StartPoint.Y - h);
                llc = new PntF(line.StartPoint.X - h, line.StartPoint.Y + h);
                urc = new PntF(line.EndPoint.X + h, line.EndPoint.Y - h);
                lrc = new PntF(line.EndPoint.X - h, line.EndPoint.Y + h);
            }

            // Edges 0 and 3 close the tray across the start and end points; edges 1 and 2 are its
            // sides along the line.
            trayEdges[0] = new PairF(ulc, llc);
            trayEdges[1] = new PairF(ulc, urc);
            trayEdges[2] = new PairF(llc, lrc);
            trayEdges[3] = new PairF(urc, lrc);
            return trayEdges;
        }

        private static PairF[] FindTrayEdgesForRound(LineSegment2 line, float eraserWidth)
        {
            PairF[] trayEdges = new PairF[4];

            // spC is the slope of the perpendicular; algC1 and algC2 are the intercepts of the
            // perpendiculars through the start and end points.
            double spC = -1 / (line.m);
            double algC1 = line.StartPoint.Y - spC*line.StartPoint.X;
            double algC2 = line.EndPoint.Y - spC * line.EndPoint.X;

            // Moving h along x on a line of slope spC covers h·sqrt(1+spC²), and cos(atan(spC))
            // cancels that factor, so each new point is half the width from its endpoint. For
            // slope 1 and width 4: spC = -1, h ≈ 1.414, and from (0,0) p1 is (1.414,-1.414), 2
            // units away.
            float h = Convert.ToSingle((eraserWidth / 2) * Math.Cos(Math.Atan(spC)));
            float newX1 = line.StartPoint.X + h;
            PntF p1 = new PntF(newX1, (float) (spC * newX1 + algC1));
            float newX2 = line.StartPoint.X - h;
            PntF p2 = new PntF(newX2, (float) (spC * newX2 + algC1));
            float newX3 = line.EndPoint.X + h;
            PntF p3 = new PntF(newX3, (float) (spC * newX3 + algC2));
            float newX4 = line.EndPoint.X - h;
            PntF p4 = new PntF(newX4, (float) (spC * newX4 + algC2));

            // Edges 0 and 1 run parallel to the line; edges 2 and 3 are its ends through the start
            // and end points.
            trayEdges[0] = new PairF(p1, p3);
            trayEdges[1] = new PairF(p2, p4);
            trayEdges[2] = new PairF(p1, p2);
            trayEdges[3] = new PairF(p3, p4);

            return trayEdges;
        }

        #endregion // Find Eraser Tray

        private void SetEraserAutoShape()
        {
            // Every type other than Round gets a Square shape.
            eraserAutoShape = Type != ShapeType.Round ? (FilledObject)new Square() : new Circle();
            eraserAutoShape.CreateObject();

            float width, height;
            width = eraserAutoShape.Frame.Point2.X;
            height = eraserAutoShape.Frame.Point2.Y;

            // Scales the autoshape from its frame size to the eraser width on each axis; a frame
            // ending at (200,200) with width 20 would give a scale of 0.1. The properties are then
            // replaced by a set holding only a line weight of 1.
            float xScale = EraserWidth / width;
            float yScale = EraserWidth / height;
            eraserAutoShape.Scale = new PointF(xScale, yScale);
            eraserAutoShape.Properties = new AbstractPropertySet();
            eraserAutoShape.Properties.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(1));
        }

        /// <summary>
        /// Adding half the line width counts a line as touched once its edge, not its centre,
        /// reaches the eraser. With a NaN Center every comparison is false, so round and square
        /// erasers report no hit. Rectangle trays use only rectangleEraser and ignore Center and
        /// lineWidth, and Polygon trays return true for every point.
        /// </summary>
        public bool IsInsideEraserShape(PointF point, float lineWidth)
        {
            float x = point.X;
            float y = point.Y;
            float eraserCenterX;
            float eraserCenterY;
            eraserCenterX = Center.X;
            eraserCenterY = Center.Y;
            // width of one half of eraser and line length
            float sW = eraserWidth/2 + lineWidth/2;
            if (Type == ShapeType.Round)
            {
                double dist = Grid.D(x,y, eraserCenterX, eraserCenterY);
                return dist <= sW;
            }
            else if (Type == ShapeType.Square)
            {
                // Center (10,10), width 4 and line width 2 give sW = 3 and an inclusive box from 7
                // to 13 on both axes.
                PntF ulc = new PntF(eraserCenterX - sW, eraserCenterY - sW);
                PntF rbc = new PntF(eraserCenterX + sW, eraserCenterY + sW);
                if (ulc.X <= x && x <= rbc.X && ulc.Y <= y && y <= rbc.Y) return true;      
                else return false;
            }
            else if (Type == ShapeType.Rectangle)
            {
                // RectangleF.Contains includes the left and top edges but excludes the right and
                // bottom edges.
                return rectangleEraser.Contains(point);
            }
            else if (Type == ShapeType.Polygon)
            {
                return true;
            }
            else
            {
                throw new NotImplementedException("The shapes of eraser are limited to square or circle.");
            }
        }



        /// <summary>
        /// The region is the eraser's square bounding box whatever its shape: the world top-left
        /// corner converted by the view, sized width times zoom, so width 10 at zoom 2 gives a
        /// 20-by-20 region.
        /// </summary>
        public void UpdateDrawRegion(IView view)
        {
            // Disposing the old region before replacing it releases its GDI+ handle.
            if (updateRegion != null)
            {
                updateRegion.Dispose();
            }

            //top left corner of eraser rectangle
            PointF p = new PointF(Center.X - eraserWidth / 2, Center.Y - eraserWidth / 2);
            // top left corner in view coords
            PointF viewP = view.WorldPointToViewPoint(p);
  
            SizeF size=SizeF.Empty;

            // The region spans the eraser width from the top-left corner, scaled by zoom.
            size = new SizeF(eraserWidth * view.Zoom, eraserWidth * view.Zoom);

            RectangleF rEraser = new RectangleF(viewP, size);

            updateRegion = new Region(rEraser);
        }

        /// <summary>
        /// The caller owns the returned Region; the GraphicsPath is disposed when the using block
        /// ends, after the Region has been built from it.
        /// </summary>
        internal Region GetEraserShapeRegion(IView view)
        {
            using (GraphicsPath graphPath = new GraphicsPath())
            {
                RectangleF e_rect = RectangleF.Empty;

                {
                    // eraser is represented with bounding box
                    using (Matrix m = new Matrix(view.Zoom, 0, 0, view.Zoom, 0, 0))
                    {
                        // top left corner of eraser rectangle
                        PointF p = new PointF(Center.X - eraserWidth / 2, Center.Y - eraserWidth / 2);
                        // top left corner in view coords
                        PointF viewP = view.WorldPointToViewPoint(p);
                        // Scaling the (width,width) point by the zoom matrix gives the view-space
                        // size, the same as width times zoom.
                        PointF[] points = new PointF[] { new PointF(eraserWidth, eraserWidth)};
                        m.TransformPoints(points);

                        e_rect = new RectangleF(viewP, new SizeF(points[0].X, points[0].Y));
                    }
                }
                if (Type == ShapeType.Round)
                {
                    graphPath.AddEllipse(e_rect);
                }
                else if (Type == ShapeType.Square)
                {
                    graphPath.AddRectangle(e_rect);
                }
                else if (Type == ShapeType.Rectangle)
                {
                    // This path is converted to view coordinates, like the round and square
                    // cases.
                    PointF r1 = view.WorldPointToViewPoint(rectangleEraser.Location);
                    // The min/max keeps the rectangle well-formed whatever order the converted
                    // corners come in.
                    PointF r2 = view.WorldPointToViewPoint(new PointF(rectangleEraser.Right, rectangleEraser.Bottom));
                    graphPath.AddRectangle(RectangleF.FromLTRB(Math.Min(r1.X, r2.X), Math.Min(r1.Y, r2.Y), Math.Max(r1.X, r2.X), Math.Max(r1.Y, r2.Y)));
                }
                else if (Type == ShapeType.Polygon)
                {
                }
                else 
                    throw new NotImplementedException("The shapes of eraser are limited to square or circle.");

                return new Region(graphPath);
            }
        }


        protected override object CloneInternal()
        {
            // The type-only constructor chains to the parameterless one, so the clone starts with
            // default colour, NaN center and width and no tray bounds before CopyTo fills in the
            // rest.
            Eraser cloneEraser = new Eraser(Type);
            CopyTo(cloneEraser);
            if (cloneEraser.Type == ShapeType.Round || cloneEraser.Type == ShapeType.Square)
            {
                // The autoshape is built after CopyTo sets the width, so it is scaled from the
                // copied width.
                cloneEraser.SetEraserAutoShape();
            }
            return cloneEraser;
        }

        private void CopyTo(Eraser copyEraser)
        {
            // Delegates to the base overload with false, then copies center and width and gives
            // the clone a fresh ID.
            CopyTo(copyEraser, false);
            copyEraser.center = this.center;
            copyEraser.eraserWidth = this.eraserWidth;
            copyEraser.ID = Guid.NewGuid();
        }

        public Eraser Clone()
        {
            return (Eraser)CloneInternal();
        }

        public override void VisitObject(Visitors.IVisitor pVisitor)
        {
            pVisitor.VisitEraser(this);
        }

        public bool Equals(Eraser other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Static object.Equals handles a null autoshape on either side, and the lists and
            // regions are compared through Utility.AreEquals.
            return
                base.Equals(other) && Utility.AreEquals(other.m_Lines, m_Lines) &&
                Equals(other.Type, this.Type) && other.center.Equals(center) && Utility.AreEquals(other.updateRegion, updateRegion) && Equals(other.eraserAutoShape, eraserAutoShape) && other.rectangleEraser.Equals(rectangleEraser);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as Eraser);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-XOR chain wrap on overflow instead of throwing; the
            // lines contribute only their count.
            unchecked
            {
                var result = base.GetHashCode();
                result = (result*397) ^ (m_Lines != null ? m_Lines.Count : 0);
                result = (result*397) ^ Type.GetHashCode();
                result = (result*397) ^ center.GetHashCode();
                result = (result*397) ^ (updateRegion != null ? updateRegion.GetHashCode() : 0);
                result = (result*397) ^ (eraserAutoShape != null ? eraserAutoShape.GetHashCode() : 0);
                result = (result*397) ^ rectangleEraser.GetHashCode();
                return result;
            }
        }
    }
}
