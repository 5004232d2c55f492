/*
 * Holds a recognised parallelogram and works out its orientation and size from its hot points.
 * Setting HotPoints caches the point count, the extreme coordinates and the index of the leftmost
 * point. AngleFromHotPoints starts from that index and writes Angle, width, height and possibly
 * FlippedH. It may also move leftHotPoint, so a second call can start from a different vertex.
 */
using System;
using System.Drawing;
using EldeVel.Utility;

namespace EldeVel.Model.Recognition
{
	public class RecognizedParallelogram : RecognizedObject
	{
		public RecognizedParallelogram( String name, Point centroid, Single angle, Point[] hotPoints, Point[] boundingBox )
		{
			this.Name = name;
			this.Centroid = centroid;
			this.Angle = angle;
			this.HotPoints = hotPoints;
			this.BoundingBox = boundingBox;
		}

		/// <summary>
		/// Only the first four entries feed the minimum and maximum values, so the array needs at
		/// least four points.
		/// </summary>
		public new Point[] HotPoints
		{
			get
			{
				return m_hotPoints;
			}
			set
			{
				m_hotPoints = value;
				hotPointCount = m_hotPoints.GetLength(0);
				Int32 minXtemp1 = Math.Min( m_hotPoints[0].X, m_hotPoints[1].X );
				Int32 minXtemp2 = Math.Min( m_hotPoints[2].X, m_hotPoints[3].X );
				minHotX = Math.Min( minXtemp1, minXtemp2 );
				Int32 minYtemp1 = Math.Min( m_hotPoints[0].Y, m_hotPoints[1].Y );
				Int32 minYtemp2 = Math.Min( m_hotPoints[2].Y, m_hotPoints[3].Y );
				minHotY = Math.Min( minYtemp1, minYtemp2 );
				Int32 maxXtemp1 = Math.Max( m_hotPoints[0].X, m_hotPoints[1].X );
				Int32 maxXtemp2 = Math.Max( m_hotPoints[2].X, m_hotPoints[3].X );
				maxHotX = Math.Max( maxXtemp1, maxXtemp2 );
				Int32 maxYtemp1 = Math.Max( m_hotPoints[0].Y, m_hotPoints[1].Y );
				Int32 maxYtemp2 = Math.Max( m_hotPoints[2].Y, m_hotPoints[3].Y );
				maxHotY = Math.Max( maxYtemp1, maxYtemp2 );
				// When two points share the smallest X, the lower index wins. For example,
				// (10,0),(0,5),(0,9),(20,5) gives index 1.
				for ( Int32 i = 0; i < hotPointCount; ++i )
				{
					if ( minHotX == m_hotPoints[i].X )
					{
						leftHotPoint = i;//Массив HotPoints будем обходить начиная с крайней левой точки
						break;
					}
				}
			}
		}

		/// <summary>
		/// Функция возвращает угол ориентации параллелограмма
		/// по опорным точкам. Эта функция для класса RecognizedParallelogram.
		/// </summary>
		/// <returns>Угол отклонения параллелограмма по опорным точкам</returns>
		public override Single AngleFromHotPoints()
		{	//Сначала необходимо определить:
			Int32 secondPointAB;
			Int32 secondPointAC;			
			GeneratePoints(leftHotPoint, out secondPointAB, out secondPointAC);
			Double cosX_ = DotProduct( m_hotPoints[leftHotPoint], m_hotPoints[secondPointAB], m_hotPoints[secondPointAC] );			//1) является ли стартовая точка острым углом			
			// A negative value makes the walk restart at whichever neighbour lies further left.
			// The new start is kept in leftHotPoint.
			if ( cosX_ < 0 ) //Если нет, начинаем с другой точки!
			{
				if ( m_hotPoints[secondPointAB].X < m_hotPoints[secondPointAC].X )
					leftHotPoint = secondPointAB;
				else
					leftHotPoint = secondPointAC;
				GeneratePoints( leftHotPoint, out secondPointAB, out secondPointAC );
				cosX_ = DotProduct( m_hotPoints[leftHotPoint], m_hotPoints[secondPointAB], m_hotPoints[secondPointAC] );
			}
			// Dividing by both side lengths gives the cosine that Acos uses below.
			cosX_ /=
				Distance( m_hotPoints[leftHotPoint], m_hotPoints[secondPointAB] ) *
				Distance( m_hotPoints[leftHotPoint], m_hotPoints[secondPointAC] );
			//2) определяем меньший из отрезков секстанта			
			Int32 otherPoint = leftHotPoint + 2; //по другой диагонали
			// Start plus two is taken as the opposite vertex. For example, start 3 of 4 points
			// gives 5, which wraps to 1.
			if ( otherPoint >= hotPointCount ) //Проверка на выход за границы массива HotPoints
				otherPoint -= hotPointCount;
			// The sign of this value decides which neighbour becomes temp[1], the edge that sets
			// the angle. The value is taken against the midpoint of the diagonal from the start to
			// the opposite vertex, and a positive result also sets FlippedH.
			Double virtCentroid = DotProduct( new Point((m_hotPoints[leftHotPoint].X + m_hotPoints[otherPoint].X)/2, (m_hotPoints[leftHotPoint].Y + m_hotPoints[otherPoint].Y)/2), m_hotPoints[leftHotPoint], m_hotPoints[secondPointAC] );
			Point[] temp = new Point[4];
			if ( virtCentroid > 0 )
			{
				temp[0] = m_hotPoints[leftHotPoint];
				temp[1] = m_hotPoints[secondPointAB];
				temp[2] = m_hotPoints[secondPointAC];
				temp[3] = m_hotPoints[otherPoint];
				FlippedH = true;
			}
			else
			{
				temp[0] = m_hotPoints[leftHotPoint];
				temp[1] = m_hotPoints[secondPointAC];
				temp[2] = m_hotPoints[secondPointAB];
				temp[3] = m_hotPoints[otherPoint];
			}
			Single dx_ = (Single)(temp[1].X - temp[0].X);
			Single dy_ = (Single)(temp[1].Y - temp[0].Y);
			// Asin keeps the result between -90 and 90 degrees. For example, dx 4 and dy -3 give
			// sin -0.6, about -36.87 degrees.
			Double sinX_ = dy_ / Math.Sqrt( dx_ * dx_ + dy_ * dy_ );
			Angle = MathHelper.RadiansToDegrees( (Single)Math.Asin( sinX_ ) );

			width = Distance( temp[0], temp[1] );
			temp[1].X -= temp[0].X;
			temp[2].X -= temp[0].X;
			temp[1].Y -= temp[0].Y;
			temp[2].Y -= temp[0].Y;
			// After the shift, the absolute cross product divided by the edge length is the
			// distance of temp[2] from the edge. For example, (10,0) and (3,4) give 40/10 = 4.
			height = (Single)( System.Math.Abs(temp[1].X * temp[2].Y - temp[2].X * temp[1].Y) / width );
			Double angle = Math.Acos( cosX_ );
			// Height divided by the tangent of the start angle is added to the width. If cosX_ is
			// 0.6, the tangent is 4/3, so a height of 4 adds 3.
			width += height / (Single)Math.Tan( angle );
			return Angle;
		}
	}
}
