/*
 * Classifies a single ink stroke as a five-pointed star or as a straight line with optional arrow
 * heads. It returns a RecognizedStar or RecognizedLine built from key points, or null. The static
 * entry point makes one instance per stroke. The instance Analyzer then loads the stroke's points,
 * builds a cleaned list of cusp indices, and tries the star test before the line test. Cusps are
 * integer indices into _thePoints, while crossing positions are fractional indices that
 * LocatePoint interpolates into coordinates. Checks that need shape recognition rebuild a piece of
 * the stroke as a new stroke and read the shape name InkAnalyzer reports.
 */
using System;
using System.Collections.Generic;

using System.Drawing;

using EldeVel.Model.Recognition.MicrosoftInk;
using EldeVel.Model.utility;

namespace EldeVel.Model.Recognition
{
    // 建立 Shape, Line 的參考物件
    class MyAnalyzer
    {
        // 系統用的常數值
        protected const float SAME_POINT_DIST = 3.0f;
        // 10 dot 平方距離
        protected const float DIST_10_DOT = 2000.0f;

        // 物件變數
        private Stroke _theStroke;      // 要進行分析之 Stroke
        /// <summary>
        /// Filled by the instance Analyzer before any check runs; every index and fractional index
        /// in this class refers into this array.
        /// </summary>
        private Point[] _thePoints;     // 筆跡內所有點座標
        /// <summary>
        /// Sorted cusp indices from GetPolylineCuspsWithoutDummyPoints; both checks edit copies, so
        /// the star test leaves it intact for the line test.
        /// </summary>
        private int[] _PolylineCusps;   // 筆跡內重要定點的 Index 陣列
        /// <summary>
        /// Result coordinates: 11 entries when checkIsStar succeeds, 2 when checkIsLine gets that
        /// far; checkIsLine writes it before its final arrow-length checks, so it can be set even
        /// when that check returns false.
        /// </summary>
        private Point[] _hotPoints;

        /// 進行筆跡分析
        internal static RecognizedObject Analyzer(Strokes theStrokes)
        {
            // Any exception thrown during analysis is swallowed, so the caller sees null just as
            // for an unrecognized stroke.
            try
            {
                // Only a single-stroke input is analyzed; zero or several strokes give null.
                if (theStrokes.Count == 1)
                {
                    // Each instance holds per-stroke state, so a new one is made for every call.
                    MyAnalyzer myAnalyzer = new MyAnalyzer(theStrokes[0]);
                    return myAnalyzer.Analyzer();
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Arrow kinds for the line ends, index 0 for the stroke's start and index 1 for its end;
        /// checkIsLine treats a slot as unset until it assigns TriangleArrow or SimpleArrow, and
        /// Analyzer copies both onto the RecognizedLine.
        /// </summary>
        private RecognizedLine.ArrowTypes[] _arrawType = new RecognizedLine.ArrowTypes[2];

        /// 類別建構式
        protected MyAnalyzer(Stroke theStroke)
        {
            // Only stores the stroke; points and cusps are loaded later by the instance Analyzer,
            // which must run before any check method.
            _theStroke = theStroke;
        }

        /// 類別進行圖形判別
        protected RecognizedObject Analyzer()
        {
            EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(">>> Analyzer");

            // Points must be loaded first because the cusp cleanup and both checks index into
            // them.
            _thePoints = _theStroke.GetPoints();
            _PolylineCusps = GetPolylineCuspsWithoutDummyPoints();

            // Star is tested before line, so a stroke passing the star test never reaches the line
            // test.
            if (this.checkIsStar())
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("<<< Analyzer: return Star");

                // The star result carries its 11 hot points, with Point.Empty and 0 passed for the
                // other arguments.
                RecognizedStar rStar = new RecognizedStar("Star", Point.Empty, 0, _hotPoints, null);
                 
                return rStar;
            }
            if (this.checkIsLine())
            {
                // At this point checkIsLine has left exactly two points in _hotPoints: the shaft's
                // start and end after any arrow heads were cut off.
                RecognizedLine rLine = new RecognizedLine("Line", Point.Empty, 0, _hotPoints, null);
                rLine.LineStartType = _arrawType[0];
                rLine.LineEndType = _arrawType[1];

                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(string.Format("<<< Analyzer: return Line({0}({2}) - {1}({3}))",
                    rLine.HotPoints[0], rLine.HotPoints[1], _arrawType[0], _arrawType[1]));

                return rLine;
            }

            EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("<<< Analyzer: return null");
            return null;
        }

        /// 類別過濾偽造定點
        protected int[] GetPolylineCuspsWithoutDummyPoints()
        {
            // Starts from the stroke's own cusp indices and adds, for each original pair of
            // neighbours, extra indices where the ink strays far from the straight chord between
            // them.
            List<int> lCusps = new List<int>(_theStroke.PolylineCusps);
            // j is fixed at the original count minus one, so indices appended by AddRange are not
            // scanned as new pairs here; FindMaxDeltaPoint already recurses into the sub-ranges it
            // creates.
            for (int i = 0, j = lCusps.Count - 1; i < j; i++)
            {
                lCusps.AddRange(FindMaxDeltaPoint(_thePoints, lCusps[i], lCusps[i + 1]));
            }
            // Sorting puts the appended indices back into stroke order, which the end checks below
            // depend on.
            lCusps.Sort();

            // With only two cusps nothing is trimmed, since a line needs both ends.
            if (lCusps.Count > 2)
            {
                Point endPoint;
                int startIndex;
                int count;

                // 末端兩點距離小於10
                endPoint = _thePoints[lCusps[lCusps.Count - 2]];
                // The range starts one past the second-last cusp and its count reaches exactly the
                // last cusp, e.g. cusps 40 and 46 check points 41 to 46.
                startIndex = lCusps[lCusps.Count - 2] + 1;
                count = lCusps[lCusps.Count - 1] - lCusps[lCusps.Count - 2];

                // When that whole tail stays within DIST_10_DOT of the second-last cusp point, it
                // is treated as a short tail and the last cusp is removed.
                if (isNearPoints(endPoint, _thePoints, startIndex, count, DIST_10_DOT))
                {
                    EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(
                        string.Format("Remove PolylineCusps {0}", lCusps.Count - 1));
                    lCusps.RemoveAt(lCusps.Count - 1);
                }

                // Rechecked because removing the tail may have left only two cusps.
                if (lCusps.Count > 2)
                {
                    // 起始兩點距離小於10
                    endPoint = _thePoints[lCusps[1]];
                    // Here the range runs from the first cusp up to but not including the second,
                    // e.g. cusps 0 and 5 check points 0 to 4 against the point at cusp 5; if all
                    // are close, the first cusp is removed.
                    startIndex = lCusps[0];
                    count = lCusps[1] - lCusps[0];

                    if (isNearPoints(endPoint, _thePoints, startIndex, count, DIST_10_DOT))
                    {
                        EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("Remove PolylineCusps 0");
                        lCusps.RemoveAt(0);
                    }
                }
            }
            return lCusps.ToArray();
        }

        /// 類別檢查是否為星形
        protected bool checkIsStar()
        {
            EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(">>> checkIsStar");

            // Five straight tip-to-tip strokes need six cusps, the first and last at the same tip,
            // so fewer can never form a star.
            if (_PolylineCusps.Length < 6) // 星形至少6定點
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: PolylineCusps < 6");
                return false;
            }
            double[] lineLen = new double[5];   // 五角星外圍五條短線長度
            double maxLen = 0;
            double minLen = double.MaxValue;

            // Works on a copy so the angle filtering does not change _PolylineCusps for
            // checkIsLine.
            var pCusps = new List<int>(_PolylineCusps);

            // 剔除跨度小於30度定點
            int nCur = 0;
            // Whenever TwoLinesAngleDeg over three consecutive cusps is 30 or less, the middle
            // cusp is dropped and the same position is tested again with the next cusp; only a
            // kept cusp advances nCur, so runs of shallow cusps collapse.
            while (nCur < (pCusps.Count - 2))
            {
                double theAngle = CoordinateMath.TwoLinesAngleDeg(_thePoints[pCusps[nCur]], _thePoints[pCusps[nCur + 1]], _thePoints[pCusps[nCur + 2]]);
                if (theAngle <= 30)
                {
                    pCusps.RemoveAt(nCur + 1);
                }
                else
                {
                    nCur++;
                }
            }
            // Exactly six cusps must remain: 0 and 5 are the stroke ends and 1 to 4 are the
            // corners between the five strokes.
            if (pCusps.Count != 6)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: PolylineCusps != 6");
                return false;
            }

            // 檢查外圍線段是否有起伏過大
            for (int i = 0; i < 5; i++)
            {
                // Each of the five strokes between consecutive cusps must pass checkPointsBulge,
                // and its chord length feeds the min and max used in the later ratio checks.
                if (!checkPointsBulge(pCusps[i], pCusps[i + 1]))
                {
                    EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: Bulge > 1/4");
                    return false;
                }

                lineLen[i] = CoordinateMath.PointDistance(_thePoints[pCusps[i]], _thePoints[pCusps[i + 1]]);

                if (maxLen < lineLen[i])
                {
                    maxLen = lineLen[i];
                }
                if (minLen > lineLen[i])
                {
                    minLen = lineLen[i];
                }
            }

            // 檢查交錯點是否正確
            float[] selfIntersection = GetKeySelfIntersection(_thePoints, pCusps.ToArray(), _theStroke.SelfIntersections);
            // The cleaned crossing list must hold 10 entries, each of the five inner crossings met
            // twice, or 12 when the stroke closing over its start adds one more pair.
            if ((selfIntersection.Length != 10) && (selfIntersection.Length != 12))
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(
                    string.Format("return false: selfIntersection count {0}", selfIntersection.Length));
                return false;
            }
            int nCheckStart = 0;
            // Converts each fractional crossing index into a coordinate, keeping the list order.
            Point[] theCrossPoint = GetCrossPoints(_thePoints, selfIntersection);

            if (selfIntersection.Length == 12)
            {
                // With 12 crossings the first and last belong to the closing overlap and must meet
                // at the same place; the star's crossings then start at index 1.
                if (!isSamePoint(theCrossPoint[0], theCrossPoint[11]))
                {
                    EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(string.Format("return false: cross[0]({0}, {1}) != cross[11]({2}, {3})",
                        theCrossPoint[0].X, theCrossPoint[0].Y, theCrossPoint[11].X, theCrossPoint[11].Y));
                    return false;
                }
                nCheckStart = 1;
            }

            // Crossing i must coincide with crossing i+5, since the stroke passes each inner
            // intersection once and meets it again five crossings later; e.g. with nCheckStart 1,
            // crossings 1 to 5 are matched against 6 to 10.
            for (int i = nCheckStart; i < nCheckStart + 5; i++)
            {
                if (!isSamePoint(theCrossPoint[i], theCrossPoint[i + 5]))
                {
                    EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(string.Format("return false: cross[{4}]({0}, {1}) != cross[{5}]({2}, {3})",
                        theCrossPoint[i].X, theCrossPoint[i].Y, theCrossPoint[i + 5].X, theCrossPoint[i + 5].Y, i, i + 5));
                    return false;
                }
            }

            if (selfIntersection.Length == 12)
            {
                // The closing crossing must also lie within a tenth of the longest side from both
                // stroke ends, e.g. within 20 when maxLen is 200.
                if ((CoordinateMath.PointDistance(_thePoints[pCusps[0]], theCrossPoint[0]) > maxLen / 10.0) ||
                    (CoordinateMath.PointDistance(_thePoints[pCusps[pCusps.Count - 1]], theCrossPoint[0]) > maxLen / 10.0))
                {
                    EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: cross[0] to start or end distance > 10%");
                    return false;
                }
            }

            // The stroke's start and end must be within a tenth of the longest side, so the star
            // outline is closed.
            if (CoordinateMath.PointDistance(_thePoints[pCusps[0]], _thePoints[pCusps[pCusps.Count - 1]]) > maxLen / 10.0)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: start to end distance > 10%");
                return false;
            }

            // Sides may differ by at most a factor of two: sides of 60 and 120 pass, 50 and 120
            // fail.
            if (maxLen > minLen * 2)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: maxLen > 2 * minLen");
                return false;
            }

            // The inner pentagon must also be recognized by InkAnalyzer; its centroid becomes the
            // star's centre point.
            Point? pCenter = GetInnerPentagonCentroid(selfIntersection, nCheckStart);

            if (!pCenter.HasValue)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: not Pentagon");
                return false;
            }

            // Index 0 is the closing point: the closing crossing when there is one, otherwise the
            // rounded midpoint of the two stroke ends; the following entries alternate between
            // stroke corners and crossing points.
            _hotPoints = new Point[11];
            if (nCheckStart == 1)
            {
                _hotPoints[0] = theCrossPoint[0];
            }
            else
            {
                _hotPoints[0] = Point.Round(
                    CoordinateMath.CenterPoint(_thePoints[pCusps[0]], _thePoints[pCusps[5]]));
            }
            _hotPoints[1] = theCrossPoint[nCheckStart]; // 最上方的外尖角點
            _hotPoints[2] = _thePoints[pCusps[3]];
            _hotPoints[3] = theCrossPoint[nCheckStart + 1];     // "右側中間的外尖角點"
            _hotPoints[4] = _thePoints[pCusps[1]];      // "左方的外尖角點"
            _hotPoints[5] = theCrossPoint[nCheckStart + 7];     // "左側中間的外尖角點"
            _hotPoints[6] = _thePoints[pCusps[4]];      // "右方的外尖角點"
            _hotPoints[7] = theCrossPoint[nCheckStart + 3];     // "下方左側的內尖角點"
            _hotPoints[8] = _thePoints[pCusps[2]];
            _hotPoints[9] = theCrossPoint[nCheckStart + 4];     // "下方右側的內尖角點"
            _hotPoints[10] = pCenter.Value;             // "中心點"

            return true;
        }

        /// 取得原五邊形所在位置
        protected Point? GetInnerPentagonCentroid(float[] selfIntersection, int nCheckStart)
        {
            // The list copy only serves GetRange for slicing raw points.
            List<Point> theListPoint = new List<Point>(_thePoints);
            List<Point> thePentagon = new List<Point>();

            // Crossing pairs (0,1), (6,7), (2,3), (8,9), (4,5), shifted by nCheckStart; each pair
            // bounds one stretch of the stroke, and the five stretches joined in this order make
            // the outline passed to InkAnalyzer as a pentagon candidate.
            int[] nCheck = new int[] { 0, 1, 6, 7, 2, 3, 8, 9, 4, 5 };

            for (int i = 0; i < nCheck.Length; i += 2)
            {
                // Ceiling and Floor keep only whole-index points lying inside the stretch, e.g.
                // crossings 12.4 and 18.7 add interpolated points at both ends and raw points 13
                // to 18 between them.
                int n1 = (int)Math.Ceiling(selfIntersection[nCheck[i] + nCheckStart]);
                int n2 = (int)Math.Floor(selfIntersection[nCheck[i + 1] + nCheckStart]);

                thePentagon.Add(LocatePoint(_thePoints, selfIntersection[nCheck[i] + nCheckStart]));

                thePentagon.AddRange(theListPoint.GetRange(n1, n2 - n1 + 1));

                thePentagon.Add(LocatePoint(_thePoints, selfIntersection[nCheck[i + 1] + nCheckStart]));
            }

            // The outline is rebuilt as one fresh stroke in a separate Ink so InkAnalyzer
            // classifies just this shape.
            using (Ink theInk = new Ink())
            {
                Strokes theStrokes = theInk.CreateStrokes();
                Stroke theStroke = theInk.CreateStroke(thePentagon.ToArray());
                theStrokes.Add(theStroke);
                using (InkAnalyzer theIA = new InkAnalyzer(theInk, new EldeVel.Model.utility.SimpleSyncObject()))
                {
                    theIA.AddStrokes(theStrokes);
                    theIA.SetStrokesType(theStrokes, StrokeType.Drawing);
                    theIA.Analyze();
                    ContextNodeCollection theCNC = theIA.FindNodesOfType(ContextNodeType.InkDrawing);
                    int nDrawingCount = theCNC.Count;

                    if (nDrawingCount > 0)
                    {
                        // Only the first InkDrawing node is consulted; any shape name other than
                        // exactly "Pentagon" leads to null.
                        ContextNode theCN = theCNC[0];
                        if (theCN.Type == ContextNodeType.InkDrawing)
                        {
                            InkDrawingNode theIDN = (InkDrawingNode)theCNC[0];
                            string sShapeName = theIDN.GetShapeName();

                            if (sShapeName == "Pentagon")
                            {
                                return theIDN.Centroid;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// 類別檢查是否為線條
        protected bool checkIsLine()
        {
            // Cusps are removed from this copy as arrow heads are identified, until only the
            // shaft's two ends should remain.
            var lineCusps = new List<int>(_PolylineCusps);
            // Arrow head sizes for start and end, later compared against the shaft length.
            double[] arrawLen = new double[2];

            EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(">>> checkIsLine");

            // 剔除跨度小於30度定點
            int nCur = 0;
            // Same 30-degree filter as in checkIsStar, so shallow bends do not count as corners.
            while (nCur < (lineCusps.Count - 2))
            {
                double theAngle = CoordinateMath.TwoLinesAngleDeg(_thePoints[lineCusps[nCur]], _thePoints[lineCusps[nCur + 1]], _thePoints[lineCusps[nCur + 2]]);
                if (theAngle <= 30)
                {
                    lineCusps.RemoveAt(nCur + 1);
                }
                else
                {
                    nCur++;
                }
            }

            // A triangle head needs four cusps of its own plus at least one more for the shaft,
            // hence the minimum of five.
            if (lineCusps.Count >= 5)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("isTriangleArraw Start?");

                if (isTriangleArraw(lineCusps.ToArray(), true, ref arrawLen[0]))
                {
                    _arrawType[0] = RecognizedLine.ArrowTypes.TriangleArrow;
                    // Drops the first three triangle cusps, leaving the triangle's closing cusp as
                    // the new start of the shaft.
                    lineCusps.RemoveRange(0, 3);

                    EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("Start = TriangleArrow");
                }
            }

            // Rechecked after a start triangle is removed, so a triangle at each end needs enough
            // cusps for both.
            if (lineCusps.Count >= 5)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("isTriangleArraw End?");

                if (isTriangleArraw(lineCusps.ToArray(), false, ref arrawLen[1]))
                {
                    _arrawType[1] = RecognizedLine.ArrowTypes.TriangleArrow;
                    // Drops the last three cusps, leaving the triangle's first cusp as the shaft's
                    // end.
                    lineCusps.RemoveRange(lineCusps.Count - 3, 3);

                    EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("End = TriangleArrow");
                }
            }
            
            // From here on only simple V heads can be removed, each taking one cusp, so more than
            // four cusps can never reduce to a two-point shaft.
            if (lineCusps.Count > 4) // 線條只有2, 3, 4個端點
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: lineCusps.Count > 4");
                return false;
            }


            // A turn of 105 degrees or more by TwoLinesAngleDeg over the first three cusps marks
            // the first segment as a possible barb.
            if (_arrawType[0] == RecognizedLine.ArrowTypes.None && lineCusps.Count > 2)
            {
                double theAngle = CoordinateMath.TwoLinesAngleDeg(_thePoints[lineCusps[0]], _thePoints[lineCusps[1]], _thePoints[lineCusps[2]]);
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(string.Format("angle at start: {0}", theAngle));

                if (theAngle >= 105)
                {
                    // The barb itself must be straight.
                    if (!checkPointsBulge(lineCusps[0], lineCusps[1]))
                    {
                        EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: Start Arrow Bulge > 1/4");
                        return false;
                    }

                    // 起始線段沒有和其他線段相交，不是箭頭
                    int[] NonArrow = new int[] { lineCusps[0], lineCusps[1] };
                    // The barb is cusp 0 to cusp 1 and the rest is cusp 1 to the last; both pieces
                    // contain the point at cusp 1, so a crossing is accepted only if the ink from
                    // it to that cusp stays within DIST_10_DOT of the cusp point.
                    int[] OtherLine = new int[] { lineCusps[1], lineCusps[lineCusps.Count - 1] };

                    float[] crossPoss = FindIntersections(NonArrow, OtherLine);

                    Point theCuspPoint = _thePoints[lineCusps[1]];
                    for (int i = 0; i < crossPoss.Length; i++)
                    {
                        // n is the first whole point after the crossing; the range n up to cusp 1
                        // inclusive must stay near the cusp, otherwise the barb crosses the shaft
                        // elsewhere and the stroke is rejected.
                        int n = (int)Math.Ceiling(crossPoss[i]);
                        if (!isNearPoints(theCuspPoint, _thePoints, n, lineCusps[1] - n + 1, DIST_10_DOT))
                        {
                            EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(string.Format("has cross at start line"));
                            return false;
                        }
                    }

                    // 起始有交於折線，且折線少於等於2，查詢是否需要去除起始箭頭
                    bool isRemoveStart = false;
                    // Length of the start barb candidate, used for the arm comparison and the
                    // final length check.
                    arrawLen[0] = CoordinateMath.PointDistance(_thePoints[lineCusps[0]], _thePoints[lineCusps[1]]);

                    // With exactly three cusps and no end arrow yet, the stroke is a single V and
                    // either arm could be the barb; the shorter arm is taken as the head.
                    if ((_arrawType[1] == RecognizedLine.ArrowTypes.None) && (lineCusps.Count == 3))
                    {
                        if (!checkPointsBulge(lineCusps[1], lineCusps[2]))
                        {
                            EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: End Arrow Bulge > 1/4");
                            return false;
                        }
                        arrawLen[1] = CoordinateMath.PointDistance(_thePoints[lineCusps[1]], _thePoints[lineCusps[2]]);
                        if (arrawLen[0] > arrawLen[1])
                        {
                            // First arm longer means the second arm is the barb, so the arrow goes
                            // on the end and cusp 2 is removed; e.g. arms of 80 and 20 give an end
                            // arrow with arrawLen[1] of 20.
                            isRemoveStart = true;
                        }
                    }

                    if (isRemoveStart)
                    {
                        EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("End = SimpleArrow");
                        _arrawType[1] = RecognizedLine.ArrowTypes.SimpleArrow;
                        lineCusps.RemoveAt(2);
                    }
                    else
                    {
                        EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("Start = SimpleArrow");
                        // Otherwise the first arm is the start barb and cusp 0 is removed, making
                        // cusp 1 the shaft's start.
                        _arrawType[0] = RecognizedLine.ArrowTypes.SimpleArrow;
                        lineCusps.RemoveAt(0);
                    }
                }
            }

            // Mirror of the start case over the last three cusps; skipped when the start case
            // already reduced a V to two cusps.
            if (_arrawType[1] == RecognizedLine.ArrowTypes.None && lineCusps.Count > 2)
            {
                double theAngle = CoordinateMath.TwoLinesAngleDeg(_thePoints[lineCusps[lineCusps.Count - 3]], _thePoints[lineCusps[lineCusps.Count - 2]], _thePoints[lineCusps[lineCusps.Count - 1]]);
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(string.Format("angle at end: {0}", theAngle));

                if (theAngle >= 105)
                {
                    if (!checkPointsBulge(lineCusps[lineCusps.Count - 2], lineCusps[lineCusps.Count - 1]))
                    {
                        EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: End Arrow Bulge > 1/4");
                        return false;
                    }

                    // Crossings are reported on OtherLine, cusp 0 to the second-last cusp, so each
                    // position indexes the shaft and the near test runs from it up to the corner
                    // cusp.
                    int[] OtherLine = new int[] { lineCusps[0], lineCusps[lineCusps.Count - 2] };
                    int[] NonArrow = new int[] { lineCusps[lineCusps.Count - 2], lineCusps[lineCusps.Count - 1] };
                    float[] crossPoss = FindIntersections(OtherLine, NonArrow);

                    Point theCuspPoint = _thePoints[lineCusps[lineCusps.Count - 2]];
                    for (int i = 0; i < crossPoss.Length; i++)
                    {
                        int n = (int)Math.Ceiling(crossPoss[i]);
                        if (!isNearPoints(theCuspPoint, _thePoints, n, lineCusps[lineCusps.Count - 2] - n + 1, DIST_10_DOT))
                        {
                            EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug(string.Format("has cross at start line"));
                            return false;
                        }
                    }

                    arrawLen[1] = CoordinateMath.PointDistance(_thePoints[lineCusps[lineCusps.Count - 2]], _thePoints[lineCusps[lineCusps.Count - 1]]);

                    // Removes the barb's tip so the second-last cusp becomes the shaft's end.
                    lineCusps.RemoveAt(lineCusps.Count - 1);
                    _arrawType[1] = RecognizedLine.ArrowTypes.SimpleArrow;

                    EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("End = SimpleArrow");
                }
            }

            // 檢查是否為線段
            if (lineCusps.Count != 2 || !checkPointsBulge(lineCusps[0], lineCusps[1]))// 線依然有超過兩個定點
            {
                // The remaining shaft must be exactly two cusps and pass the bulge test, otherwise
                // the stroke is not a line.
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: lineCusps > 2 OR Bulge > 1/4");
                return false;
            }

            // The shaft ends become the line's hot points, start first, in stroke order.
            _hotPoints = new Point[2] { _thePoints[lineCusps[0]], _thePoints[lineCusps[1]] };
            // Both arrow sizes are tested against this shaft length: a head longer than half of it
            // fails, e.g. a head of 51 on a shaft of 100.
            double LineLen = CoordinateMath.PointDistance(_hotPoints[0], _hotPoints[1]);

            // 箭頭過長檢查
            if (_arrawType[0] != RecognizedLine.ArrowTypes.None && arrawLen[0] * 2 > LineLen)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: start arrow > 1/4 len");
                return false;
            }
            if (_arrawType[1] != RecognizedLine.ArrowTypes.None && arrawLen[1] * 2 > LineLen)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: end arrow > 1/4 len");
                return false;
            }

            return true;
        }

        /// 類別檢查是否為三角形箭頭
        protected bool isTriangleArraw(int[] lineCusps, bool checkStart, ref double maxLen)
        {
            // The four triangle cusps plus at least one shaft cusp are needed.
            if (lineCusps.Length < 5)
            {
                return false;
            }
            List<Point> theListPoint = new List<Point>(_thePoints);

            int[] start = new int[4];       // 兩線交叉去掉的區域
            int[] cross = new int[2];       // 兩線交叉定點

            // For the start, the triangle is cusps 0 to 3 and the shaft runs from cusp 3 to the
            // last; for the end, the triangle is the last four cusps and the shaft runs from cusp
            // 0 to the triangle's first cusp.
            if (checkStart)
            {
                Array.Copy(lineCusps, 0, start, 0, 4);
                cross[0] = lineCusps[3];
                cross[1] = lineCusps[lineCusps.Length - 1];
            }
            else
            {
                Array.Copy(lineCusps, lineCusps.Length - 4, start, 0, 4);
                cross[0] = lineCusps[0];
                cross[1] = lineCusps[lineCusps.Length - 4];
            }

            // Raw points from the first to the fourth triangle cusp form the candidate head shape.
            Point[] arrawPoints = theListPoint.GetRange(start[0], start[3] - start[0] + 1).ToArray();
            bool isTriangle = false;

            using (Ink theInk = new Ink())
            {
                Strokes theStrokes = theInk.CreateStrokes();
                Stroke theStroke = theInk.CreateStroke(arrawPoints);
                theStrokes.Add(theStroke);

                using (InkAnalyzer theIA = new InkAnalyzer(theInk, new EldeVel.Model.utility.SimpleSyncObject()))
                {
                    theIA.AddStrokes(theStrokes);
                    theIA.SetStrokesType(theStrokes, StrokeType.Drawing);
                    theIA.Analyze();
                    ContextNodeCollection theCNC = theIA.FindNodesOfType(ContextNodeType.InkDrawing);
                    int nDrawingCount = theCNC.Count;

                    if (nDrawingCount > 0)
                    {
                        ContextNode theCN = theCNC[0];
                        if (theCN.Type == ContextNodeType.InkDrawing)
                        {
                            InkDrawingNode theIDN = (InkDrawingNode)theCNC[0];
                            string sShapeName = theIDN.GetShapeName();

                            // Any shape name ending in "Triangle" is accepted.
                            if (sShapeName.EndsWith("Triangle"))
                            {
                                isTriangle = true;
                            }
                        }
                    }
                }
            }

            if (!isTriangle)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: Not Triangle");
                return false;
            }

            double[] theLen = new double[3];
            double minLen = double.MaxValue;
            // maxLen is written through ref as soon as the sides are measured, so the caller holds
            // a value even if a later check fails.
            maxLen = 0;

            for (int i = 0; i < 3; i++)
            {
                theLen[i] = CoordinateMath.PointDistance(_thePoints[start[i]], _thePoints[start[i + 1]]);
                if (maxLen < theLen[i])
                {
                    maxLen = theLen[i];
                }
                if (minLen > theLen[i])
                {
                    minLen = theLen[i];
                }
            }

            // Sides may differ by at most a factor of two.
            if (maxLen > minLen * 2)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: maxLen > minLen * 2");
                return false;
            }

            // The triangle must be nearly closed: its first and fourth cusps within a third of the
            // longest side, e.g. within 30 when the longest side is 90.
            if (CoordinateMath.PointDistance(_thePoints[start[0]], _thePoints[start[3]]) > maxLen / 3)
            {
                EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: close len > maxLen / 3");
                return false;
            }

            // 檢查交錯點是否正確
            List<float> selfIntersection = new List<float>(FindIntersections(start, cross));

            // Crossing positions index the triangle part of the whole stroke; one must fall
            // strictly between the second and third cusp, so the shaft meets the middle side. E.g.
            // with triangle cusps 10, 20, 30, 40 a crossing at 25.4 qualifies.
            for (int i = 0; i < selfIntersection.Count; i++)
            {
                if ((start[1] < selfIntersection[i]) && (selfIntersection[i] < start[2]))
                {
                    return true;
                }
            }

            EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogDebug("return false: no cross point");
            return false;
        }

        /// <summary>
        /// Points[nStart] -> Points[nEnd]
        /// 起伏不得超過線長 1/4
        /// </summary>
        protected bool checkPointsBulge(int nStart, int nEnd)
        {
            // An empty or reversed range fails.
            if (nStart >= nEnd)
            {
                return false;
            }

            int i;
            Point a = _thePoints[nStart];
            Point b = _thePoints[nEnd];
            // maxDelta and min start at 0, so the spread counts from the chord itself as well as
            // between points on opposite sides.
            double maxDelta = 0, min = 0;
            double dDelta;
            double lineLen;

            lineLen = CoordinateMath.PointDistance(a, b);

            for (i = nStart + 1; i < nEnd; i++)
            {
                dDelta = CoordinateMath.PointDistanceToLine(a, b, _thePoints[i]);

                if (maxDelta < dDelta)
                {
                    maxDelta = dDelta;
                    // Fails as soon as the spread between the largest and smallest distance
                    // exceeds a quarter of the chord; e.g. on a chord of 100, points at 20 and -6
                    // give 26, and 104 > 100 fails.
                    if (4 * (maxDelta - min) > lineLen)
                    {
                        return false;
                    }
                }
                else if (min > dDelta)
                {
                    min = dDelta;
                    if (4 * (maxDelta - min) > lineLen)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// 尋找兩個線段的交錯點
        protected float[] FindIntersections(int[] lineCusps, int[] lineCuspsOther)
        {
            List<Point> theListPoint = new List<Point>(_thePoints);

            // Each index array is reduced to its first and last entry, and the raw points in that
            // inclusive range become a temporary stroke.
            Point[] theLine = theListPoint.GetRange(lineCusps[0], lineCusps[lineCusps.Length - 1] - lineCusps[0] + 1).ToArray();
            Point[] theOtherLine = theListPoint.GetRange(lineCuspsOther[0], lineCuspsOther[lineCuspsOther.Length - 1] - lineCuspsOther[0] + 1).ToArray();

            try
            {
                using (Ink theInk = new Ink())
                {
                    Strokes theStrokes = theInk.CreateStrokes();
                    Stroke theLineStroke = theInk.CreateStroke(theLine);
                    theStrokes.Add(theLineStroke);

                    Strokes theOtherStrokes = theInk.CreateStrokes();
                    Stroke theOtherStroke = theInk.CreateStroke(theOtherLine);
                    theOtherStrokes.Add(theOtherStroke);

                    // Only crossings on the first stroke are returned, as fractional indices into
                    // its own points.
                    float[] selfIntersection = theLineStroke.FindIntersections(theOtherStrokes);

                    for (int i = 0; i < selfIntersection.Length; i++)
                    {
                        // Shifting by lineCusps[0] turns them into fractional indices into
                        // _thePoints, e.g. 3.5 on a piece starting at index 40 becomes 43.5.
                        selfIntersection[i] = selfIntersection[i] + lineCusps[0];
                    }

                    return selfIntersection;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        // 以下幾個函式用於檢查並過濾假造的定點
        /// 找到最大偏離直線的值
        protected static List<int> FindMaxDeltaPoint(Point[] Points, int nStart, int nEnd)
        {
            // Returns sorted indices strictly between nStart and nEnd where the ink strays more
            // than DIST_10_DOT from the chord, recursing into each new sub-range; spans of two or
            // fewer steps give an empty list.
            List<int> nMaxPoint = new List<int>();
            if ((nEnd - nStart) > 2)
            {
                Point a = Points[nStart];
                Point b = Points[nEnd];
                double maxDelta = 0, min = 0;
                double dDelta;
                int nMax = 0, nMin = 0;

                // Values below zero go to min and values above to maxDelta, so the farthest point
                // on each side of the chord is a candidate.
                for (int i = nStart + 1; i < nEnd; i++)
                {
                    dDelta = CoordinateMath.PointDistanceToLine(a, b, Points[i]);

                    if (min > dDelta)
                    {
                        min = dDelta;
                        nMin = i;
                    }
                    else if (maxDelta < dDelta)
                    {
                        maxDelta = dDelta;
                        nMax = i;
                    }
                }

                if (maxDelta > DIST_10_DOT)
                {
                    nMaxPoint.Add(nMax);
                }
                if (min < -DIST_10_DOT)
                {
                    nMaxPoint.Add(nMin);
                }

                if (nMaxPoint.Count > 0)
                {
                    // The ends are added temporarily so the list can be walked as consecutive
                    // sub-ranges; i is fixed before the loop, so only those ranges are recursed
                    // into.
                    nMaxPoint.Add(nStart);
                    nMaxPoint.Add(nEnd);
                    nMaxPoint.Sort();

                    for (int i = nMaxPoint.Count - 1, j = 0; j < i; j++)
                    {
                        nMaxPoint.AddRange(FindMaxDeltaPoint(Points, nMaxPoint[j], nMaxPoint[j + 1]));
                    }

                    // The temporary ends are removed again, leaving only interior indices.
                    nMaxPoint.Remove(nStart);
                    nMaxPoint.Remove(nEnd);
                    nMaxPoint.Sort();
                }
            }

            return nMaxPoint;
        }

        /// 取得交錯點的位置
        protected static Point[] GetCrossPoints(Point[] Points, float[] selfIntersection)
        {
            Point[] theCrossPoint = new Point[selfIntersection.Length];

            for (int i = 0; i < selfIntersection.Length; i++)
            {
                theCrossPoint[i] = LocatePoint(Points, selfIntersection[i]);
            }
            return theCrossPoint;
        }

        /// 取得符合星形交錯點
        protected static float[] GetKeySelfIntersection(Point[] Points, int[] lineCusps, float[] selfIntersection)
        {
            // With fewer than two crossings nothing can be paired, so the input array is returned
            // as is.
            if (selfIntersection.Length < 2)
            {
                return selfIntersection;
            }

            List<float> newSelfIntersection = new List<float>(selfIntersection);

            {
                Point startPoint;
                Point endPoint = LocatePoint(Points, newSelfIntersection[0]);   // 取得起始交錯點座標
                startPoint = LocatePoint(Points, newSelfIntersection[newSelfIntersection.Count - 1]); // 取得結束交錯點座標

                // When the first and last crossings coincide, the stroke closes over itself, and
                // extra crossing pairs piled up at that same spot are stripped from both ends.
                if (isSamePoint(startPoint, endPoint))  // 起始與結束交錯點距離小於10
                {
                    Point crossPoint = endPoint;

                    // Each round requires the next inner pair to coincide and the ink between the
                    // first two and between the last two crossings to stay within DIST_10_DOT of
                    // the closing point; then the outermost pair is dropped.
                    while (newSelfIntersection.Count > 2)
                    {
                        // 一樣起始與結束交錯點計算
                        startPoint = LocatePoint(Points, newSelfIntersection[1]);
                        endPoint = LocatePoint(Points, newSelfIntersection[newSelfIntersection.Count - 2]);

                        if (!isSamePoint(startPoint, endPoint))
                        {
                            break;
                        }

                        int startIndex;
                        int count;

                        // 檢查是否為有效靠近
                        startIndex = (int)Math.Ceiling(newSelfIntersection[0]);
                        count = (int)Math.Truncate(newSelfIntersection[1]);

                        if (!isNearPoints(crossPoint, Points, startIndex, count - startIndex + 1, DIST_10_DOT))
                        {
                            break;
                        }

                        startIndex = (int)Math.Ceiling(newSelfIntersection[newSelfIntersection.Count - 2]);
                        count = (int)Math.Truncate(newSelfIntersection[newSelfIntersection.Count - 1]);

                        if (!isNearPoints(crossPoint, Points, startIndex, count - startIndex + 1, DIST_10_DOT))
                        {
                            break;
                        }

                        newSelfIntersection.RemoveAt(newSelfIntersection.Count - 1);
                        newSelfIntersection.RemoveAt(0);
                    }
                }
            }

            // Adjacent crossings at the same place, with the ink between them staying near it,
            // form a tiny loop; both are removed, and the double decrement makes the scan resume
            // just before the removed pair.
            for (int i = 0; i < newSelfIntersection.Count; i++)
            {
                if (i > 0)
                {
                    Point startPoint;
                    Point endPoint;

                    startPoint = LocatePoint(Points, newSelfIntersection[i]);
                    endPoint = LocatePoint(Points, newSelfIntersection[i - 1]);

                    if (isSamePoint(startPoint, endPoint))
                    {
                        int startIndex;
                        int count;

                        startIndex = (int)Math.Ceiling(newSelfIntersection[i - 1]);
                        count = (int)Math.Truncate(newSelfIntersection[i]);

                        if (isNearPoints(startPoint, Points, startIndex, count - startIndex + 1, DIST_10_DOT))
                        {
                            newSelfIntersection.RemoveAt(i--);
                            newSelfIntersection.RemoveAt(i--);
                        }
                    }
                }
            }

            // Crossings after the last cusp or before the first cusp are discarded, keeping only
            // those within the cusp range.
            for (int i = newSelfIntersection.Count - 1; i >= 0; i--)
            {
                if (newSelfIntersection[i] > lineCusps[lineCusps.Length - 1])
                {
                    newSelfIntersection.RemoveAt(i);
                }
            }
            for (int i = 0; i < newSelfIntersection.Count; i++)
            {
                if (newSelfIntersection[i] < lineCusps[0])
                {
                    newSelfIntersection.RemoveAt(i--);
                }
            }

            return newSelfIntersection.ToArray();
        }

        /// 取得絕對座標
        protected static Point LocatePoint(Point[] Points, float theFIndex)
        {
            // The whole part picks a point and the fraction moves linearly toward the next one,
            // each offset truncated to int; e.g. 4.25 between (10,10) and (18,2) gives (12,8).
            int index = (int)Math.Floor(theFIndex);
            float p = theFIndex - index;

            if (p > 0)
            {
                int nx = (int)((Points[index + 1].X - Points[index].X) * p);
                int ny = (int)((Points[index + 1].Y - Points[index].Y) * p);

                return new Point(Points[index].X + nx, Points[index].Y + ny);
            }
            // A whole index returns the stored point without reading the next one.
            return Points[index];
        }

        /// 檢查兩個點座標是否近似
        protected static bool isSamePoint(Point Point1, Point Point2)
        {
            // Strictly less than SAME_POINT_DIST, so a distance of exactly 3 is a different point.
            return CoordinateMath.PointDistance(Point1, Point2) < SAME_POINT_DIST;
        }

        /// 檢查特定點是否有無太多點靠近
        protected static bool isNearPoints(Point Point, Point[] Points, int index, int length, float dist)
        {
            // True only if every point in [index, index+length) is within dist; a length of zero
            // or less checks nothing and returns true.
            for (int i = index; i < (index + length); i++)
            {
                if (CoordinateMath.PointDistance(Point, Points[i]) > dist)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
