/*
 * Fits a straight line to a list of points and returns it as two far-apart end points. The fit is
 * recomputed lazily: adding or removing points clears _finished, and the next read of LinePoints
 * or the next RemoveMaxDeviation reruns Regression. The regression axis depends on the spread of
 * the data, with x fitted against y when the points vary more vertically, so steep lines stay
 * finite. RemoveMaxDeviation drops the point farthest from the current line, so repeated calls can
 * trim outliers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace EldeVel.Model.utility
{
    #region LinearRegression
    public class LinearRegression
    {
        /// <summary>
        /// The independent coordinate of the two returned end points is set to -LINE_SCALE and
        /// +LINE_SCALE.
        /// </summary>
        private const int LINE_SCALE = 1000;
        private List<PointF> _Points = new List<PointF>();
        /// <summary>
        /// The same array is refilled in place on each fit, and LinePoints returns it directly, so
        /// a caller holding it sees later refits.
        /// </summary>
        private PointF[] _LinePoints = new PointF[] { PointF.Empty, PointF.Empty };
        /// <summary>
        /// Tells whether _LinePoints matches the current point list.
        /// </summary>
        private Boolean _finished = false;

        public LinearRegression(PointF[] Points)
        {
            AddPoints(Points);
        }

        public void AddPoint(float x, float y)
        {
            _Points.Add(new PointF(x, y));
            _finished = false;
        }

        public void AddPoints(PointF[] Points)
        {
            _Points.AddRange(Points);
            _finished = false;
        }

        public PointF[] LinePoints
        {
            get
            {
                if (_finished == false)
                {
                    Regression();
                }
                return _LinePoints;
            }
        }

        public void RemoveMaxDeviation()
        {
            // Nothing is removed at two or fewer points, so a fit with at least two points stays
            // possible.
            if (_Points.Count > 2)
            {
                if (_finished == false)
                {
                    // The line must match the current points before distances to it are measured.
                    Regression();
                }
                int maxD;
                maxD = FindMaxDeviation();
                _Points.RemoveAt(maxD);
                _finished = false;
            }
        }

        private int FindMaxDeviation()
        {
            int result;
            int c;
            int len;
            double[] distance;

            len = _Points.Count;
            distance = new double[len];
            // The search starts at index 0, and the strict comparison below keeps the earliest
            // index on ties.
            result = 0;
            for (c = 0; c < len; c++)
            {
                // A signed cross product, in proportion to the distance; the largest absolute
                // value is picked, so points on either side of the line count.
                distance[c] =
                    ((_Points[c].X -
                        _LinePoints[0].X) * (_LinePoints[1].Y - _LinePoints[0].Y) -
                    (_LinePoints[1].X - _LinePoints[0].X) *
                    (_Points[c].Y - _LinePoints[0].Y));     // Ax+By, not need to generalized because
                // dividation by (a^2 + b^2) then taking root
                // used only for finding maximum

                if (Math.Abs(distance[result]) < Math.Abs(distance[c]))
                {
                    result = c;
                }
            }
            return result;
        }

        private void Regression()
        {
            int n;

            n = _Points.Count;
            // A line needs at least two points, so fewer throw InvalidOperationException.
            if (n < 2)
            {
                throw new InvalidOperationException();
            }

            bool horz;
            int c;
            double meanx = 0;
            double meany = 0;
            double diff;
            double sumDelta = 0;
            double sumDelta2;
            double sumDelta3;
            double m;
            double b;

            for (c = 0; c < n; c++)
            {
                meanx = meanx + _Points[c].X;
                meany += _Points[c].Y;
            }
            meanx /= n;
            meany /= n;

            sumDelta2 = 0;
            sumDelta3 = 0;
            for (c = 0; c < n; c++)
            {
                diff = meanx - _Points[c].X;
                sumDelta2 += diff * diff;
                diff = meany - _Points[c].Y;
                sumDelta3 += diff * diff;
            }

            // Chooses x = m*y + b when the y spread is larger, e.g. (0,0) and (1,10) give spreads
            // 0.5 and 50, so m = 5/50 = 0.1, b = 0.5 - 0.1*5 = 0, and the end points are
            // (-100,-1000) and (100,1000).
            horz = sumDelta2 < sumDelta3;

            //linear regression
            if (horz)
            {
                for (c = 0; c < n; c++)
                {
                    diff = _Points[c].Y - meany;
                    sumDelta += (diff * (_Points[c].X - meanx));
                }
                m = sumDelta / sumDelta3;
                b = meanx - m * meany;

                _LinePoints[0].Y = -LINE_SCALE;
                _LinePoints[0].X = (float)(_LinePoints[0].Y * m + b);

                _LinePoints[1].Y = LINE_SCALE;
                _LinePoints[1].X = (float)(_LinePoints[1].Y * m + b);
            }
            else
            {
                for (c = 0; c < n; c++)
                {
                    diff = _Points[c].X - meanx;
                    sumDelta += (diff * (_Points[c].Y - meany));
                }
                // Ordinary least squares for y = m*x + b, with the end points placed at x =
                // ±LINE_SCALE.
                m = sumDelta / sumDelta2;
                b = meany - m * meanx;

                _LinePoints[0].X = -LINE_SCALE;
                _LinePoints[0].Y = (float)(_LinePoints[0].X * m + b);

                _LinePoints[1].X = LINE_SCALE;
                _LinePoints[1].Y = (float)(_LinePoints[1].X * m + b);
            }
            // The fit is marked current until the next point change.
            _finished = true;
        }
    }
    #endregion LinearRegression
}
