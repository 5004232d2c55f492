using System;
using System.Drawing;
using EldeVel.Utility;

namespace EldeVel.Model.Recognition
{
	public class RecognizedQuadrilateral : RecognizedObject
	{
		public RecognizedQuadrilateral(String name, Point centroid, Single angle, Point[] hotPoints, Point[] boundingBox)
		{
			Name = name;
			Centroid = centroid;
			Angle = angle;
			HotPoints = hotPoints;
			BoundingBox = boundingBox;
		}

		/// <summary>
		/// The setter assumes at least four points, because indices 0 to 3 are read directly; fewer
		/// points throw. Extrema use only the first four points.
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
				// On a tie for the smallest X, the first such index wins, so that index becomes
				// the starting vertex.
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
		/// Setting BoundingBox also refreshes the extrema and leftPoint, which AngleFromBox needs.
		/// The box is assumed to hold at least four points, in order around the outline.
		/// </summary>
		public new Point[] BoundingBox
		{
			get
			{
				return m_boundingBox;
			}
			set
			{
				m_boundingBox = value;
				pointCount = m_boundingBox.GetLength( 0 );
				Int32 minXtemp1 = Math.Min( m_boundingBox[0].X, m_boundingBox[1].X );
				Int32 minXtemp2 = Math.Min( m_boundingBox[2].X, m_boundingBox[3].X );
				minX = Math.Min( minXtemp1, minXtemp2 );
				Int32 minYtemp1 = Math.Min( m_boundingBox[0].Y, m_boundingBox[1].Y );
				Int32 minYtemp2 = Math.Min( m_boundingBox[2].Y, m_boundingBox[3].Y );
				minY = Math.Min( minYtemp1, minYtemp2 );
				Int32 maxXtemp1 = Math.Max( m_boundingBox[0].X, m_boundingBox[1].X );
				Int32 maxXtemp2 = Math.Max( m_boundingBox[2].X, m_boundingBox[3].X );
				maxX = Math.Max( maxXtemp1, maxXtemp2 );
				Int32 maxYtemp1 = Math.Max( m_boundingBox[0].Y, m_boundingBox[1].Y );
				Int32 maxYtemp2 = Math.Max( m_boundingBox[2].Y, m_boundingBox[3].Y );
				maxY = Math.Max( maxYtemp1, maxYtemp2 );
				for ( Int32 i = 0; i < pointCount; ++i )
				{
					if ( minX == m_boundingBox[i].X )
					{
						leftPoint = i;//Массив BoundingBox будем обходить начиная с крайней левой точки
						break;
					}
				}
			}
		}

		/// <summary>
		/// Функция возвращает угол ориентации прямоугольника по
		/// точкам границы. Эта функция для класса RecognizedQuadrilateral.
		/// </summary>
		/// <returns>Угол отклонения прямоугольника по точкам границы</returns>
		public override Single AngleFromBox()
		{
			// The two sides meeting at the leftmost vertex come from its neighbours in the array,
			// with indices wrapped around. For example, if leftPoint is 0 and there are 4 points,
			// the neighbours are 1 and 3.
			Int32 secondPointAB = leftPoint+1; //Определяем вершины, образующие длину бОльшего отрезка
			Int32 secondPointAC = leftPoint-1; //и ширину
			if ( secondPointAB >= pointCount ) //Проверка на выход за границы массива BoundingBox
				secondPointAB -= pointCount;
			else if ( secondPointAB < 0 )
				secondPointAB += pointCount;
			if ( secondPointAC >= pointCount )
				secondPointAC -= pointCount;
			else if ( secondPointAC < 0 )
				secondPointAC += pointCount;
			Single temp1 = RecognizedObject.Distance( m_boundingBox[leftPoint], m_boundingBox[secondPointAB] );
			Single temp2 = RecognizedObject.Distance( m_boundingBox[leftPoint], m_boundingBox[secondPointAC] );
			// The longer adjacent side is taken as the width and the shorter as the height,
			// whichever neighbour it belongs to.
			width = Math.Max( temp1, temp2 );
			height = Math.Min( temp1, temp2 );
			Point[] temp = new Point[2];
			// On equal sides the AC neighbour is used.
			if ( temp1 > temp2 )
			{
				temp[0] = m_boundingBox[leftPoint];
				temp[1] = m_boundingBox[secondPointAB];
			}
			else
			{
				temp[0] = m_boundingBox[leftPoint];
				temp[1] = m_boundingBox[secondPointAC];
			}
			Single dx_ = (Single)(temp[1].X - temp[0].X);
			Single dy_ = (Single)(temp[1].Y - temp[0].Y);
			Single angle = 0;
			// A vertical long side gives 90 or -90 degrees by the sign of dy, and a horizontal one gives 0. Otherwise the
			// asin of dy over the length is used, which gives degrees between -90 and 90. For
			// example, dx=3 and dy=4 gives sin 0.8, which is about 53.13 degrees.
			if ( dx_ == 0 )
				angle = Math.Sign( dy_ ) * 90;
			else if( dy_ == 0 )
				angle = 0;
			else
			{
				Single sinX_ = dy_ / (Single)Math.Sqrt( dx_ * dx_ + dy_ * dy_ );
				angle = MathHelper.RadiansToDegrees( (Single)Math.Asin( sinX_ ) );
			}
			Angle = angle;
			return angle;
		}

		/// <summary>
		/// This repeats the box computation on the hot points, but without the vertical and
		/// horizontal special cases. If the leftmost point coincides with its chosen neighbour, the
		/// length is zero and the division yields NaN.
		/// </summary>
		public override Single AngleFromHotPoints()
		{
			Int32 secondPointAB = leftHotPoint+1; //Определяем вершины, образующие длину бОльшего отрезка
			Int32 secondPointAC = leftHotPoint-1; //и ширину
			if ( secondPointAB >= hotPointCount ) //Проверка на выход за границы массива HotPoints
				secondPointAB -= hotPointCount;
			else if ( secondPointAB < 0 )
				secondPointAB += hotPointCount;
			if ( secondPointAC >= hotPointCount )
				secondPointAC -= hotPointCount;
			else if ( secondPointAC < 0 )
				secondPointAC += hotPointCount;
			Single temp1 = RecognizedObject.Distance( m_hotPoints[leftHotPoint], m_hotPoints[secondPointAB] );
			Single temp2 = RecognizedObject.Distance( m_hotPoints[leftHotPoint], m_hotPoints[secondPointAC] );
			width = Math.Max( temp1, temp2 );
			height = Math.Min( temp1, temp2 );
			Point[] temp = new Point[2];
			if ( temp1 > temp2 )
			{
				temp[0] = m_hotPoints[leftHotPoint];
				temp[1] = m_hotPoints[secondPointAB];
			}
			else
			{
				temp[0] = m_hotPoints[leftHotPoint];
				temp[1] = m_hotPoints[secondPointAC];
			}
			Single dx_ = (Single)(temp[1].X - temp[0].X);
			Single dy_ = (Single)(temp[1].Y - temp[0].Y);
			Single sinX_ = dy_ / (Single)Math.Sqrt( dx_ * dx_ + dy_ * dy_ );
			Single angle = MathHelper.RadiansToDegrees( (Single)Math.Asin( sinX_ ) );
			Angle = angle;
			return angle;
		}
	}
}
