/*
 * Base for filled shapes built from a list of outline parts (lines and Bezier splines) kept
 * alongside a GraphicsPath. Subclasses override CreateObject and call AddLine or
 * AddBezierSpline2D, each of which appends to both Parts and Path so the two describe the same
 * outline, while AddObject appends to Parts only. The constructor seeds the property set from the
 * configured front color, back color and line weight. The line-approximation methods flatten Parts
 * into segment endpoint pairs, which GetPathApproximationByLines widens into a thick outline, and
 * CopyTo deep-copies parts, text rectangle and path for cloning.
 */
using System;
using System.Collections.Generic;

using System.Drawing.Drawing2D;
using System.Windows.Forms;

using System.Drawing;

using System.Diagnostics.CodeAnalysis;

using EldeVel.Utility;
using EldeVel.Model.Property;
using EldeVel.Model.Interface;
using EldeVel.Model.Visitors;


namespace EldeVel.Model.Abstractions
{
	/// <summary>
	/// Specialized object filled with a color
	/// </summary>
	public abstract class FilledObject : BaseObjectWithText, IEquatable<FilledObject>
	{
		#region Members

		/// <summary>
		/// AddLine and AddBezierSpline2D keep this in step with Parts, and CopyTo disposes and
		/// replaces it.
		/// </summary>
		private GraphicsPath m_Path = new GraphicsPath();

		private List<FilledObjectPart> m_Parts = new List<FilledObjectPart>();

		/// <summary>
		/// Area set aside for the shape's text, in the same local coordinates as the parts. It may
		/// be null, which both CopyTo and Equals handle.
		/// </summary>
		private AbstractRectangle m_TextRectangle;

		#endregion
		
		/// <summary>
		/// Initialize a new instance of the FilledObject class
		/// </summary>
		protected FilledObject()
			: base(null)
		{
			Path.Reset();
			IEBConfigManager configManager = SingletonRepository.ServiceManager.GetEBConfigManager();
			Color lineColor = configManager.GetProperties().SettingsFrontColor;
			Color fillColor = configManager.GetProperties().SettingsBackColor;
			uint lineWeight = configManager.GetProperties().LineWeight;
			Color colorTemp;

			// A transparent configured back color adds no ColorBackground property at all, so the
			// shape starts unfilled.
			if (fillColor != Color.Transparent)
			{
				// Rebuilding the color from R, G and B alone drops the configured alpha, so the
				// stored colors are fully opaque.
				colorTemp = Color.FromArgb(fillColor.R, fillColor.G, fillColor.B);
				Properties.Add(PropertyTypes.ColorBackground, new ColorPropertyValue(colorTemp));
			}

			colorTemp = Color.FromArgb(lineColor.R, lineColor.G, lineColor.B);
			Properties.Add(PropertyTypes.ColorLineFront, new ColorPropertyValue(colorTemp));
			Properties.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(lineWeight));

			Properties.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Continuous));
			Properties.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(00));
			
		}

		#region Properties

		public GraphicsPath Path
		{
            get { return m_Path; }
            set { m_Path = value; }
		}

        public AbstractRectangle TextRectangle
        {
            get { return m_TextRectangle; }
            set { m_TextRectangle = value; }
        }

		public List<FilledObjectPart> Parts
		{
			get { return m_Parts; }
		}

		/// <summary>
		/// Defaults to all parts. Subclasses can narrow which parts count as the boundary when
		/// isBoundary is true.
		/// </summary>
		public virtual List<FilledObjectPart> BoundaryParts
		{
			get { return m_Parts; }
		}

		public virtual bool CanHaveBackground
		{
			get { return true; }
		}

		#endregion

		/// <summary>
		/// Flattens each part into points and returns every consecutive pair as a segment, two
		/// entries per segment, plus the distinct points in first-seen order. Example: a part
		/// approximated as A, B, C yields lines A,B,B,C and shape points A,B,C, and a second part
		/// starting at C does not add C again. A part with a single point adds no segment but still
		/// adds that point.
		/// </summary>
		public void GetFigureApproximationByLines(out PointF[] linesEndPoints, out PointF[] shapePoints, bool isBoundary)
		{
            List<FilledObjectPart> boundaryParts = isBoundary ? BoundaryParts : Parts;
			List<PointF> linesEndPointsTemp = new List<PointF>();
			List<PointF> shapePointsTemp = new List<PointF>();
			// Used as a set to drop repeated points. The bool value is ignored.
			Dictionary<PointF, bool> shapePointsDictionary = new Dictionary<PointF, bool>();
			bool exits;

			foreach (FilledObjectPart part in boundaryParts)
			{
				PointF[] points = part.GetLinesApproximation();

				for (int index = 0; index < points.Length - 1; index++)
				{
					linesEndPointsTemp.Add(points[index]);
					linesEndPointsTemp.Add(points[index + 1]);

					if (!shapePointsDictionary.TryGetValue(points[index], out exits))
					{
						shapePointsTemp.Add(points[index]);
						shapePointsDictionary.Add(points[index], true);
					}
				}

                // The loop stops before the final point, so that point is added here. The length
                // check skips parts that have no points.
                if (points.Length > 0)
                {
                    PointF lastPoint = points[points.Length - 1];
                    if (!shapePointsDictionary.TryGetValue(lastPoint, out exits))
                    {
                        shapePointsTemp.Add(lastPoint);
                        shapePointsDictionary.Add(lastPoint, true);
                    }
                }
			}

			linesEndPoints = linesEndPointsTemp.ToArray();
			shapePoints = shapePointsTemp.ToArray();
		}

		/// <summary>
		/// Returns the same segment pairs as the out-parameter overload, without collecting shape
		/// points.
		/// </summary>
		public PointF[] GetFigureApproximationByLines(bool isBoundary)
		{
            List<FilledObjectPart> boundaryParts = isBoundary ? BoundaryParts : Parts;
            List<PointF> linesEndPointsTemp = new List<PointF>();

			foreach (FilledObjectPart part in boundaryParts)
			{
				PointF[] points = part.GetLinesApproximation();

				for (int index = 0; index < points.Length - 1; index++)
				{
					linesEndPointsTemp.Add(points[index]);
					linesEndPointsTemp.Add(points[index + 1]);
				}
			}

			return linesEndPointsTemp.ToArray();
		}

		/// <summary>
		/// Gets the path approximation by lines.
		/// </summary>
		/// <param name="lineWidth">Width of the line.</param>
		/// <returns></returns>
		public GraphicsPath GetPathApproximationByLines(float lineWidth)
		{
			// Each segment becomes its own widened path and is appended, so the result outlines
			// the whole figure at the given thickness.
			GraphicsPath pathTemp = new GraphicsPath();
			PointF[] figureApproximationByLines = GetFigureApproximationByLines(false);
			int approximationLinesCount = figureApproximationByLines.Length / 2;

			for (int index = 0; index < approximationLinesCount; index++)
			{
				using (GraphicsPath pathPart = new GraphicsPath())
				{
					pathPart.AddLine(figureApproximationByLines[(index * 2)], figureApproximationByLines[(index * 2) + 1]);

					// A pen of lineWidth / 2 widens each segment into a band of that width. For
					// example, lineWidth 4 gives a band 2 wide, 1 unit on each side. The brush
					// color has no effect on the path.
					using (Pen widenPen = new Pen(Brushes.Blue, lineWidth / 2))
					{
						pathPart.Widen(widenPen);
					}
					pathTemp.AddPath(pathPart, true);
				}
			}

			return pathTemp;
		}

		/// <summary>
		/// Empty hook. Subclasses add their parts here and then call the base.
		/// </summary>
		public virtual void CreateObject()
		{
		}

		/// <summary>
		/// Appends to both Parts and Path so they stay in step. A null line throws before either is
		/// touched.
		/// </summary>
		protected void AddLine(AbstractLine pAbstractLine)
		{
			if (pAbstractLine == null)
			{
				throw new ArgumentNullException();
			}

			Parts.Add(pAbstractLine);

			Path.AddLine(pAbstractLine.Point1, pAbstractLine.Point2);
		}

		protected void AddBezierSpline2D(PointF pPoint1, PointF pControl1, PointF pControl2, PointF pPoint2)
		{
			// Only X is checked: any point whose X equals float.MinValue is rejected before
			// anything is added.
			if (pPoint1.X == Single.MinValue || pControl1.X == Single.MinValue || pControl2.X == Single.MinValue || pPoint2.X == Single.MinValue)
			{
				throw new ArgumentException("Some of the argument's X coordinate is equals to float.MinValue.");
			}

			BezierSpline2D bezierSpline = new BezierSpline2D(pPoint1, pControl1, pControl2, pPoint2);

			Parts.Add(bezierSpline);

			Path.AddBezier(pPoint1, pControl1, pControl2, pPoint2);
		}

		public FilledObject Clone()
		{
			return (FilledObject)CloneInternal();
		}

		protected void CopyTo(FilledObject pFilledObject)
		{
			base.CopyTo(pFilledObject);

			// A fresh list filled with clones, so the copy shares no parts with this object.
			pFilledObject.m_Parts = new List<FilledObjectPart>();
			
			foreach (FilledObjectPart p in Parts)
			{
				pFilledObject.Parts.Add(p.Clone());
			}

			pFilledObject.TextRectangle = TextRectangle != null ? TextRectangle.Clone() : null;
			// The target already owns a path from its field initializer. Disposing it first
			// releases that GDI+ path before a clone of this one replaces it.
			if (pFilledObject.m_Path != null)
			{
				pFilledObject.m_Path.Dispose();
			}
			pFilledObject.Path = Path.Clone() as GraphicsPath;
		}

		public override bool Contains(PointF p)
		{
			// Hit test in local coordinates. The frame is centred on the origin and widened on
			// each side by TypeLineWeightWithBounds divided by the scale. Example: with
			// Frame.Width 300, scale 2 and a weight of 4, X from -152 to 152 is accepted.
			float w2 = Frame.Width / 2, h2 = Frame.Height / 2;
			float lineWithX = TypeLineWeightWithBounds / Scale.X, lineWithY = TypeLineWeightWithBounds / Scale.Y;
			return p.X >= -w2 - lineWithX && p.X <= w2 + lineWithX && p.Y >= -h2 - lineWithY && p.Y <= h2 + lineWithY;
		}

		/// <summary>
		/// Adds to Parts only. Unlike AddLine, this does not extend the GraphicsPath.
		/// </summary>
		protected void AddObject(FilledObjectPart pPart)
		{
			Parts.Add(pPart);
		}

		/// <summary>
		/// <see cref="ObjectWithProperties.VisitObject(IVisitor)"/> for details
		/// </summary>
		/// <param name="pVisitor"></param>
		public override void VisitObject(IVisitor pVisitor)
		{
			pVisitor.VisitFilledObject(this);
		}

		#region System.IEquatable

		public bool Equals(FilledObject other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Beyond the base comparison, the path, the text rectangle and the part list must all
			// compare equal.
			return base.Equals(other) && Utility.AreEquals(other.m_Path, m_Path) && Equals(other.m_TextRectangle, m_TextRectangle) && Utility.AreEquals(other.m_Parts, m_Parts);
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
			return Equals(obj as FilledObject);
		}

		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			// Mixes in the path's point count and the part count rather than their contents, using
			// the multiply-by-397-then-xor pattern.
			result = (result * 397) ^ (m_Path != null ? m_Path.PointCount : 0);
			// ReSharper disable RedundantCast 
			result = (result * 397) ^ (m_TextRectangle != null ? m_TextRectangle.GetHashCode() : (int)0);
			// ReSharper restore RedundantCast 
			result = (result * 397) ^ (m_Parts != null ? m_Parts.Count : 0);
			return result;
		}
		#endregion
	}
}
