/*
 * Stores a shape recognised as a triangle and works out its orientation from its three hot points.
 * Setting HotPoints caches the bounding extremes, the leftmost vertex and the pairwise differences
 * between the three vertex angles. AngleFromHotPoints and IsLikeEquilateralTriangle both read
 * those cached differences, so HotPoints must be set first, which the constructor does.
 */
using System.Drawing;
using EldeVel.Utility;

namespace EldeVel.Model.Recognition
{
	/// <summary>
	/// Contain triangle info
	/// </summary>
	public class RecognizedTriangle : RecognizedObject
	{
		/// <summary>
		/// Absolute differences between the angles at vertices 0 and 1, 0 and 2, and 1 and 2, in
		/// radians, filled by the HotPoints setter.
		/// </summary>
		private double m_diff0;
		private double m_diff1;
		private double m_diff2;
		
		/// <summary>
		/// Initialize RecognizedTriangle
		/// </summary>
		/// <param name="name">Figure name</param>
		/// <param name="centroid">Centroid coordinates</param>
		/// <param name="angle">Figure angle</param>
		/// <param name="hotPoints">Hot points</param>
		/// <param name="boundingBox">Bounding box</param>
		public RecognizedTriangle(string name, Point centroid, 
			 float angle, Point[] hotPoints, Point[] boundingBox )
		{
			this.Name = name;
			this.Centroid = centroid;
			this.Angle = angle;
			this.HotPoints = hotPoints;
			this.BoundingBox = boundingBox;
		}

		public Point[] HotPoints
		{
			get
			{
				return m_hotPoints;
			}
			set
			{
				m_hotPoints = value;
				// Only the first three points are read below, so the array needs at least three
				// entries.
				this.hotPointCount = m_hotPoints.GetLength(0);
				int tempMinX = System.Math.Min(m_hotPoints[0].X, m_hotPoints[1].X);
				minHotX = System.Math.Min(tempMinX, m_hotPoints[2].X);
				int tempMinY = System.Math.Min(m_hotPoints[0].Y, m_hotPoints[1].Y);
				minHotY = System.Math.Min(tempMinY, m_hotPoints[2].Y);
				int tempMaxX = System.Math.Max(m_hotPoints[0].X, m_hotPoints[1].X);
				maxHotX = System.Math.Max(tempMaxX, m_hotPoints[2].X);
				int tempMaxY = System.Math.Max(m_hotPoints[0].Y, m_hotPoints[1].Y);
				maxHotY = System.Math.Max(tempMaxY, m_hotPoints[2].Y);

				//find leftHotPoint
				int i;
				// Takes the first vertex whose X equals the minimum, so on a tie the lower index
				// wins.
				for(i = 0; i < hotPointCount; i++)
				{
					if(minHotX == m_hotPoints[i].X)
					{
						leftHotPoint = i;
						break;
					}
				}

				int i1 = 1;
				int i2 = 2;
				double[] anglesDifferenceInPoints = new double[3];
				// For each vertex i3, GeneratePoints supplies i1 and i2, and the angle at i3 is
				// the arc-cosine of DotProduct divided by the product of the two side lengths from
				// i3.
				for(int i3 = 0; i3 < 3; ++i3)
				{
					GeneratePoints(i3, out i1, out i2);		
					anglesDifferenceInPoints[i3] = System.Math.Acos(DotProduct(
						m_hotPoints[i3], m_hotPoints[i1], m_hotPoints[i2])/ 
						(Distance(m_hotPoints[i3], m_hotPoints[i1])*
						Distance(m_hotPoints[i3], m_hotPoints[i2])));
				}
				// find difference between angle value on points
				m_diff0 = System.Math.Abs(anglesDifferenceInPoints[0]-anglesDifferenceInPoints[1]);
				m_diff1 = System.Math.Abs(anglesDifferenceInPoints[0]-anglesDifferenceInPoints[2]);
				m_diff2 = System.Math.Abs(anglesDifferenceInPoints[1]-anglesDifferenceInPoints[2]);
			}
		}

		/// <summary>
		/// Recognize an equlateral triangle
		/// </summary>
		public override bool IsLikeEquilateralTriangle()
		{
			// Returns true only when every pair of vertex angles differs by less than 0.3
			// radians.
			if((m_diff0 < 0.3) && (m_diff1 < 0.3) && (m_diff2 < 0.3))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Calculate figure angle
		/// </summary>
		public override float AngleFromHotPoints()
		{
			int index1 = 0, index2 = 1, index3 = 2, temp;

			// Picks the two vertices whose angles are closest as the base and the remaining one as
			// the apex. For example, when m_diff1 is smallest the base is vertices 0 and 2 and the
			// apex is vertex 1. Ties go to the earlier branch.
			if((m_diff0 <= m_diff1) && (m_diff0 <= m_diff2))
			{
				index1 = 0;
				index2 = 1;
				index3 = 2;
			}
			else if((m_diff1 <= m_diff0) && (m_diff1 <= m_diff2))
			{
				index1 = 0;
				index2 = 2;
				index3 = 1;
			}	
			else if((m_diff2 <= m_diff1) && (m_diff2 <= m_diff0))
			{
				index1 = 1;
				index2 = 2;
				index3 = 0;
			}

			// Orders the base from left to right, so pnts[0] is the left end.
			if(m_hotPoints[index1].X > m_hotPoints[index2].X)
			{
				temp = index1;
				index1 = index2;
				index2 = temp;
			}

			Point[] pnts = new Point[3];
			pnts[0] = m_hotPoints[index1];
			pnts[1] = m_hotPoints[index2];
			pnts[2] = m_hotPoints[index3];
			// The midpoint of the base is averaged with the apex, giving the point halfway from
			// the base midpoint to the apex. For a base (0,0)-(10,0) and apex (5,10) this is
			// (5,5). Integer division truncates each step.
			m_centerPoint.X = (pnts[0].X + pnts[1].X)/2;
			m_centerPoint.Y = (pnts[0].Y + pnts[1].Y)/2;
			m_centerPoint.X = (m_centerPoint.X + pnts[2].X)/2;
			m_centerPoint.Y = (m_centerPoint.Y + pnts[2].Y)/2;
			// l and u are the base's X and Y run. The arcsine of u over the base length gives the
			// base slope, converted to degrees.
			float l = (pnts[1].X - pnts[0].X) , u = (pnts[1].Y - pnts[0].Y);
			double sinu = u / System.Math.Sqrt(l * l + u * u);
			double angleInRadians = MathHelper.RadiansToDegrees((float)System.Math.Asin(sinu));
			if(l < 0 && u < 0)
			{
				angleInRadians = -180-angleInRadians;
			}
			else if(l < 0 && u >= 0)
			{
				angleInRadians =  180-angleInRadians;
			}
			// Sets width and height as side effects, besides returning the angle.
			width = Distance(pnts[0], pnts[1]);
			pnts[1].X -= pnts[0].X;
			pnts[2].X -= pnts[0].X;
			pnts[1].Y -= pnts[0].Y;
			pnts[2].Y -= pnts[0].Y;
			// With the left base end moved to the origin, the cross product of the base vector and
			// the apex vector, divided by the base length, is the apex's signed distance from the
			// base line. For base (0,0)-(10,0) and apex (5,10): (10*10 - 5*0)/10 = 10.
			height = (pnts[1].X*pnts[2].Y - pnts[2].X*pnts[1].Y)/width;
			// A negative height means the apex lies on the other side of the base. The angle is
			// turned by 180 degrees and height is made positive, so height is never negative on
			// return.
			if(height < 0)
			{
				Angle = (float)angleInRadians + 180;
				height *= -1;
			}
			else
			{
				Angle = (float)angleInRadians;
			}
			return Angle;
		}
	}
}
