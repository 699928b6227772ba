/*
 * Stores an editable curve as a list of keys (keyList) and derives from them a chain of segments
 * (splineList) that are used for drawing and evaluation. Every editing method changes keyList and
 * then calls UpdateSplineData. That method sorts the keys by time, has SmoothGraph and SetTangents
 * recompute tangents, and copies each key's point and tangents into the segments on either side
 * before calling Tesselate on them. EvaluateAtTime folds a time outside the segment range back
 * into it using the pre- or post-infinity mode, then asks the segment holding that time for a
 * value. Segment k runs from key k to key k+1, so neighbour lookups and SplitSpline rely on
 * splineList staying in time order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    /// <summary>
    /// Holds one curve's keys, the segments built from them, the display settings and the rules for
    /// evaluating outside the keyed range.
    /// </summary>
    public class CurveData 
    {
        /// <summary>
        /// When set, AdjustAngluar moves an inserted value to within 180 of a neighbouring key's
        /// value instead of leaving it as given.
        /// </summary>
        private bool isAngle;

        public bool IsAngle
        {
            get { return isAngle; }
            set { isAngle = value; }
        }

        /// <summary>
        /// Chooses which SplineData evaluation EvaluateAtTime calls. It starts as true, so the
        /// linear evaluation is used until this is cleared.
        /// </summary>
        private bool m_isLinear = true;
        public bool IsLinear
        {
            get
            {
                return m_isLinear;
            }
            set
            {
                m_isLinear = value;
            }
        }

        /// <summary>
        /// After UpdateSplineData with two or more keys, there is one segment fewer than keys. With
        /// a single key there is one flat segment running from int.MinValue to int.MaxValue, and
        /// with no keys the list is empty.
        /// </summary>
        private List<SplineData> splineList;
        private List<BezierKey> keyList;
        
        /// <summary>
        /// CaculateExtremeValues only ever widens these and never resets them. They start as zero
        /// vectors, so unless they are seeded first the range always includes the origin.
        /// </summary>
        private Vector2 min;
        private Vector2 max;

        public Vector2 Min
        {
            get { return min; }
            set { min = value; }
        }

        public Vector2 Max
        {
            get { return max; }
            set { max = value; }
        }

        public CurveData()
        {
            splineList = new List<SplineData>();
            keyList = new List<BezierKey>();
        }


        #region accessors

        /// <summary>
        /// Asks every segment for its nearest point and keeps the strictly closest, so on a tie the
        /// earlier segment wins. The search starts at distance 10000. If the list is empty or no
        /// segment comes closer than that, the result is a zero vector, dist is 10000, and t and
        /// nearSpline are left untouched.
        /// </summary>
        public Vector2 FindNearestPoint(Vector2 probe, ref float dist, ref float t, ref SplineData nearSpline)
        {
            float distance = 10000;
            Vector2 nearPoint = new Vector2();
            foreach (SplineData spline in splineList)
            {
                float d = 0;
                float tt = 0;
                Vector2 p = spline.FindNearestPoint(probe, ref d, ref tt);
                if (d < distance)
                {
                    distance = d;
                    t = tt;
                    nearPoint = p;
                    nearSpline = spline;
                }
            }
            dist = distance;
            return nearPoint;
        }

        /// <summary>
        /// Split a spline at given interval t. Generates a new spline
        /// </summary>        
        public void SplitSpline(SplineData spline, float t)
        {
            // The split point's time is rounded to a whole number so the new boundary falls on an
            // integer time. Its value and tangent come from the unrounded t.
            Vector2 tan = spline.GetTangent(t);
            Vector2 point = spline.Evaluate(t);
            point.X = (float)Math.Round(point.X);

            SplineData newSpline = new SplineData();

            //Set up splitting point
            newSpline.StartP = point;
            // The two control points sit at point plus and minus 2*tan, on one line through the
            // split point, so both halves leave and enter it with the same direction.
            newSpline.StartCP = point + 2 * tan;
            newSpline.StartC1 = true;
            newSpline.StartAutoSmooth = true;
            newSpline.StartNonWeighted = true;

            //Set up the end of the new spline
            newSpline.EndCP = spline.EndCP;
            // The new segment inherits the original segment's end point, end control point and end
            // flags unchanged, so the far neighbour still joins at the same place.
            newSpline.EndP = spline.EndP;
            newSpline.EndC1 = spline.EndC1;
            newSpline.EndAutoSmooth = spline.EndAutoSmooth;
            newSpline.EndNonWeighted = spline.EndNonWeighted;

            //Then update the end of the original spline.
            spline.EndCP = point - 2 * tan;
            spline.EndP = point;
            spline.EndC1 = true;
            spline.EndAutoSmooth = true;
            spline.EndNonWeighted = true;

            //Add the new spline to the list.
            int indexOfSpline = splineList.IndexOf(spline);
            splineList.Insert(indexOfSpline + 1, newSpline);

            //Update the tesselation
            spline.Tesselate();
            newSpline.Tesselate();
        }        

        #endregion

        /// <summary>
        /// Orders the keys by time ascending. List.Sort is not stable, so keys that share a time
        /// have no defined relative order afterwards.
        /// </summary>
        public void SortKeysByX()
        {
            keyList.Sort((keyA, keyB) => {
                if (keyA.key.X < keyB.key.X)
                    return -1;
                else if (keyA.key.X > keyB.key.X)
                    return 1;
                return 0;
            });
        }

        /// <summary>
        /// Rebuilds splineList from keyList. Existing SplineData objects are reused and only their
        /// ends are overwritten. For example, with 3 keys the loop grows the list to 3 entries,
        /// opens segment 0 at key 1, closes segment 0 and opens segment 1 at key 2, and closes
        /// segment 1 at key 3; the trim at the end then removes the third entry. With no keys the
        /// loop does nothing and the trim empties the list.
        /// </summary>
        public void UpdateSplineData()
        {
            //Special case if we have 1 key.
            if (keyList.Count == 1)
            {
                if (splineList.Count < 1)
                    splineList.Add(new SplineData());
                // Cuts the list down to exactly one segment, which is the only one the single-key
                // case fills.
                while (splineList.Count >= 2 && splineList.Count > 0)
                    splineList.RemoveAt(splineList.Count - 1);

                // A lone key gives a flat segment at the key's value across the whole int range.
                // The control points sit on the end points, and the tangent lengths are 1 and -1.
                splineList[0].StartP = new Vector2(int.MinValue, keyList[0].key.Y);
                splineList[0].StartCP = new Vector2(int.MinValue, keyList[0].key.Y);
                splineList[0].StartAutoSmooth = false;
                splineList[0].StartC1 = false;
                splineList[0].StartNonWeighted = false;
                splineList[0].StartTangentLength = 1;

                splineList[0].EndP = new Vector2(int.MaxValue, keyList[0].key.Y);
                splineList[0].EndCP = new Vector2(int.MaxValue, keyList[0].key.Y);
                splineList[0].EndAutoSmooth = false;                
                splineList[0].EndC1 = false;
                splineList[0].EndNonWeighted = false;
                splineList[0].EndTangentLength = -1;

                splineList[0].Tesselate();
                return;
            }

            // Sorting must come first because SmoothGraph picks each key's neighbours by index,
            // and the loop below pairs consecutive keys into segments.
            this.SortKeysByX();
            this.SmoothGraph();

            int i = 0;
            foreach (BezierKey key in keyList)
            {
                i++;
                while (splineList.Count < i)
                    splineList.Add(new SplineData());

                if (i > 1)
                {
                    // The current key closes the previous segment. Its in-tangent is an offset
                    // from the key, so the end control point is key plus inTangent.
                    splineList[i - 2].EndP = new Vector2(key.key.X, key.key.Y);
                    splineList[i - 2].EndCP = key.key + key.inTangent;
                    splineList[i - 2].EndAutoSmooth = key.inTangentAutoSmooth;
                    splineList[i - 2].EndC1 = key.unifyTangent;
                    splineList[i - 2].EndNonWeighted = key.inTangentNonWeighted;
                    splineList[i - 2].EndTangentLength = key.inTangentLength;                    
                    splineList[i - 2].Tesselate();
                }

                if (i < keyList.Count)
                {
                    // Every key except the last opens the segment that starts at it, with key plus
                    // outTangent as the start control point.
                    splineList[i - 1].StartP = new Vector2(key.key.X, key.key.Y);
                    splineList[i - 1].StartCP = key.key + key.outTangent;
                    splineList[i - 1].StartAutoSmooth = key.outTangentAutoSmooth;
                    splineList[i - 1].StartC1 = key.unifyTangent;
                    splineList[i - 1].StartNonWeighted = key.outTangentNonWeighted;
                    splineList[i - 1].StartTangentLength = key.outTangentLength;
                    splineList[i - 1].Tesselate();
                }
            }

            // if needed clean up non required splines.
            while (splineList.Count >= i && splineList.Count > 0)
                splineList.RemoveAt(splineList.Count - 1);
        }

        /// <summary>
        /// Widens the min and max fields to cover every segment's bounds as reported by SplineData.
        /// </summary>
        public void CaculateExtremeValues()
        {
            foreach (SplineData sd in splineList)
            {
                if (sd.Max.X > max.X)
                    max.X = sd.Max.X;
                if (sd.Max.Y > max.Y)
                    max.Y = sd.Max.Y;
                if (sd.Min.X < min.X)
                    min.X = sd.Min.X;
                if (sd.Min.Y < min.Y)
                    min.Y = sd.Min.Y;
            }
        }

        /// <summary>
        /// Widens the caller's min and max to cover the key points only; tangents and the curve
        /// between keys are ignored. Callers seed min with float.MaxValue and max with
        /// float.MinValue, as CutBefore does. With no keys both come back unchanged.
        /// </summary>
        public void GetMinMax(ref Vector2 min, ref Vector2 max)
        { 
            foreach(BezierKey key in keyList)
            {
                if (key.key.X < min.X)
                    min.X = key.key.X;
                if (key.key.Y < min.Y)
                    min.Y = key.key.Y;
                if (key.key.X > max.X)
                    max.X = key.key.X;
                if (key.key.Y > max.Y)
                    max.Y = key.key.Y;
            }
        }

        /// <summary>
        /// Widens min and max to cover the start key, plus every segment whose StartP exactly
        /// equals that key's position.
        /// </summary>
        public void GetSingleSplineMinMax(BezierKey startKey, ref Vector2 min, ref Vector2 max)
        {
            if (min.X > startKey.key.X)
                min.X = startKey.key.X;
            if (min.Y > startKey.key.Y)
                min.Y = startKey.key.Y;
            if (max.X < startKey.key.X)
                max.X = startKey.key.X;
            if (max.Y < startKey.key.Y)
                max.Y = startKey.key.Y;

            // sMin and sMax start as zero vectors, are passed to SplineData.GetMinMax by
            // reference, and are not reset between matching segments.
            Vector2 sMin = new Vector2();
            Vector2 sMax = new Vector2();
            
            foreach (SplineData spline in splineList)
            {                
                // Vector2 equality is exact, so a segment is matched only if its start matches the
                // key bit for bit, as UpdateSplineData sets it.
                if (spline.StartP == startKey.key)
                {
                    spline.GetMinMax(ref sMin, ref sMax);
                    if (min.X > sMin.X)
                        min.X = sMin.X;
                    if (min.Y > sMin.Y)
                        min.Y = sMin.Y;
                    if (max.X < sMax.X)
                        max.X = sMax.X;
                    if (max.Y < sMax.Y)
                        max.Y = sMax.Y;
                }
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Copied by CopyContent but not otherwise read in this class.
        /// </summary>
        private bool anchorToBar = true;
        public bool AnchorToBar
        {
            get
            {
                return anchorToBar;
            }
            set
            {
                anchorToBar = value;
            }
        }

        private bool isVisible = true;
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
            }
        }

        /// <summary>
        /// Pairs with GetInfinityFromString. An unknown enum value gives "Error", which reads back
        /// as Constant.
        /// </summary>
        public static string GetInfinityString(Infinity infinity)
        {
            switch (infinity)
            {
                case Infinity.Cycle:
                    return "Cycle";
                case Infinity.CycleWithOffset:
                    return "CycleWithOffset";
                case Infinity.Oscillate:
                    return "Oscillate";
                case Infinity.Linear:
                    return "Linear";
                case Infinity.Constant:
                    return "Constant";
            }
            return "Error";
        }

        /// <summary>
        /// Matching is case-sensitive. Any other string, including null or "Error", falls through
        /// to Constant.
        /// </summary>
        public static Infinity GetInfinityFromString(string infinity)
        {
            switch (infinity)
            {
                case "Cycle":
                    return Infinity.Cycle;
                case "CycleWithOffset":
                    return Infinity.CycleWithOffset;
                case "Oscillate":
                    return Infinity.Oscillate;
                case "Linear":
                    return Infinity.Linear;
                case "Constant":
                    return Infinity.Constant;
            }
            return Infinity.Constant;
        }

        /// <summary>
        /// With Constant, times before the first segment are clamped to the first segment's start.
        /// </summary>
        private Infinity preInfinity = Infinity.Constant;
        public Infinity PreInfinity
        {
            get
            {
                return preInfinity;
            }
            set
            {
                preInfinity = value;
            }
        }

        private Infinity postInfinity = Infinity.Constant;
        public Infinity PostInfinity
        {
            get
            {
                return postInfinity;
            }
            set
            {
                postInfinity = value;
            }
        }

        private List<SplineData> SplineList
        {
            get { return splineList; }
            set { splineList = value; }
        }

        /// <summary>
        /// The setter replaces the list but does not rebuild splineList. UpdateSplineData must be
        /// called before segments or evaluation reflect the new keys.
        /// </summary>
        public List<BezierKey> KeyList
        {
            get
            {
                return keyList;
            }
            set
            {
                keyList = value;
            }
        }

        /// <summary>
        /// Builds a new curve and fills it through CopyContent, so the two share no segment
        /// objects.
        /// </summary>
        public CurveData Clone()
        {
            CurveData graph = new CurveData();
            graph.CopyContent(this);
            return graph;
        }

        /// <summary>
        /// Copies the name, anchorToBar and both infinity modes. isAngle, m_isLinear, isVisible,
        /// min and max keep this curve's own values.
        /// </summary>
        public void CopyContent(CurveData graph)
        {
            this.Name = graph.Name;
            this.anchorToBar = graph.anchorToBar;
            this.postInfinity = graph.postInfinity;
            this.preInfinity = graph.preInfinity;

            splineList.Clear();
            // Segments are rebuilt from SplineData.Clone results rather than shared with the
            // source.
            foreach (SplineData splineData in graph.splineList)
            {
                SplineData spline = splineData.Clone();
                splineList.Add(spline);
            }

            int i = 0;
            // Existing key objects are overwritten in place, so outside references to this curve's
            // keys stay valid but now hold the source's data. Missing keys are appended as clones
            // and surplus keys are removed from the end.
            foreach (BezierKey key in graph.KeyList)
            {
                if (KeyList.Count > i)
                    KeyList[i].CopyContent(key);
                else
                    KeyList.Add(key.Clone());
                i++;
            }
            while (KeyList.Count > i)
                KeyList.RemoveAt(KeyList.Count - 1);
        }

        /// <summary>
        /// Shifts every key in time by offset. Tangents are stored relative to their key, so they
        /// move with it, and the segments are rebuilt afterwards.
        /// </summary>
        public void ApplyOffset(int offset)
        {
            foreach (BezierKey key in KeyList)
            {
                key.key.X += offset;
            }
            UpdateSplineData();
        }

        /// <summary>
        /// Returns null for the first segment or for a segment not in the list, since IndexOf gives
        /// -1 and that fails the &gt; 0 test.
        /// </summary>
        public SplineData GetPreviousSpline(SplineData spline)
        {
            int splineIndex = splineList.IndexOf(spline);
            if (splineIndex > 0)
            {
                return splineList[splineIndex - 1];
            }
            return null;
        }

        /// <summary>
        /// Returns null for the last segment.
        /// </summary>
        public SplineData GetNextSpline(SplineData spline)
        {
            int splineIndex = splineList.IndexOf(spline);
            if (splineIndex < splineList.Count - 1)
            {
                return splineList[splineIndex + 1];
            }
            return null;
        }

        #region evaluation
        private float EvaluateAtTimeLinear(float time)
        {
            return 0;
        }

        /// <summary>
        /// Straight-line (Euclidean) distance between the two points.
        /// </summary>
        public float Distance(Vector2 p1, Vector2 p2)
        {
            Vector2 v = new Vector2(p1.X - p2.X, p1.Y - p2.Y);
            float l = (float)Math.Sqrt(v.X * v.X + v.Y * v.Y);
            return l;
        }


        /// <summary>
        /// Folds a time outside the segment range back into it and adds a value offset where the
        /// mode needs one. The folded time is cast to int, so any fraction is dropped. If the list
        /// is empty, no segment matches and the result is NaN.
        /// </summary>
        public float EvaluateAtTime(float time)
        {
            float offset = 0;
            if (splineList.Count > 0)
            {
                // The cycle length is the time span from the first segment's start to the last
                // segment's end, truncated to an int.
                int cycleLength = (int)(splineList[splineList.Count - 1].EndP.X - splineList[0].StartP.X);
                if (time < splineList[0].StartP.X)
                {
                    switch (PreInfinity)
                    {
                        case Infinity.Cycle:
                            // Wraps backwards by whole cycles. For example, with start 10, end 30
                            // and time -15: 25 % 20 is 5, and 10 + (20 - 5) gives 25. An exact
                            // multiple such as time -10 lands on the end, 30.
                            time = (int)(splineList[0].StartP.X + (cycleLength - ((splineList[0].StartP.X - time) % cycleLength)));
                            break;
                        case Infinity.CycleWithOffset:
                            // Each whole cycle passed adds the start-minus-end difference to the
                            // result. Example: start 10, end 30, time -15 gives (25 / 20 + 1) = 2
                            // times the start value minus the end value.
                            if (cycleLength == 0)
                                return float.NaN;
                            offset = ((int)(splineList[0].StartP.X - time) / cycleLength + 1) * (float)(splineList[0].StartP.Y - splineList[splineList.Count - 1].EndP.Y);
                            time = (int)(splineList[0].StartP.X + (cycleLength - ((splineList[0].StartP.X - time) % cycleLength)));
                            break;
                        case Infinity.Linear:
                            // Extends the first segment's start tangent as a straight line. For
                            // example, with StartP (10,5), StartCP (12,6) and time 4, the slope is
                            // 0.5 and the offset is -(6 * 0.5) = -3, so the result is 5 - 3 = 2.
                            // The distance is truncated to an int before use.
                            offset = -(float)(((int)(splineList[0].StartP.X - time)) * (splineList[0].StartCP.Y - splineList[0].StartP.Y) / (splineList[0].StartCP.X - splineList[0].StartP.X));
                            time = (float)splineList[0].StartP.X;
                            break;
                        case Infinity.Oscillate:
                            if (cycleLength == 0)
                                return float.NaN;
                            // Counts the whole cycles passed. An even count reflects the time
                            // about the start, and an odd count wraps it like Cycle. For example,
                            // with start 10, end 30: time 5 gives 15, and time -15 (count 1) gives
                            // 25.
                            if (((int)(splineList[0].StartP.X - time) / cycleLength) % 2 == 1)
                                time = (int)(splineList[0].StartP.X + (cycleLength - ((splineList[0].StartP.X - time) % cycleLength)));
                            else
                                time = (int)(splineList[0].StartP.X + ((splineList[0].StartP.X - time) % cycleLength));
                            break;
                        case Infinity.Constant:
                        default:
                            time = (float)splineList[0].StartP.X;
                            break;
                    }
                }
                if (time > splineList[splineList.Count - 1].EndP.X)
                {
                    switch (PostInfinity)
                    {
                        case Infinity.Cycle:
                            // Mirror image of the pre-infinity wrap. For example, with start 10,
                            // end 30 and time 45: 30 - (20 - 15) gives 25.
                            time = (int)(splineList[splineList.Count - 1].EndP.X - (cycleLength - ((time - splineList[splineList.Count - 1].EndP.X) % cycleLength)));
                            break;
                        case Infinity.CycleWithOffset:
                            if (cycleLength == 0)
                                return float.NaN;
                            // For example, with start 10, end 30 and time 45: (15 / 20 + 1) = 1
                            // times (end value minus start value) is added, and the time folds to
                            // 25.
                            offset = ((int)(time - splineList[splineList.Count - 1].EndP.X) / cycleLength + 1) * (float)(splineList[splineList.Count - 1].EndP.Y - splineList[0].StartP.Y);
                            time = (int)(splineList[splineList.Count - 1].EndP.X - (cycleLength - ((time - splineList[splineList.Count - 1].EndP.X) % cycleLength)));
                            break;
                        case Infinity.Linear:
                            // Extends the last segment's end tangent, using the slope from EndCP
                            // to EndP, for the integer distance past the end.
                            offset = (float)(((int)(time - splineList[splineList.Count - 1].EndP.X)) * (splineList[splineList.Count - 1].EndP.Y - splineList[splineList.Count - 1].EndCP.Y) / (splineList[splineList.Count - 1].EndP.X - splineList[splineList.Count - 1].EndCP.X));                            
                            time = (float)splineList[splineList.Count - 1].EndP.X;
                            break;
                        case Infinity.Oscillate:
                            if (cycleLength == 0)
                                return float.NaN;
                            // For example, with start 10, end 30: time 35 (count 0) reflects to
                            // 25, and time 55 (count 1) wraps to 15.
                            if (((int)(time - splineList[splineList.Count - 1].EndP.X) / cycleLength) % 2 == 1)
                                time = (int)(splineList[splineList.Count - 1].EndP.X - (cycleLength - ((time - splineList[splineList.Count - 1].EndP.X) % cycleLength)));
                            else
                                time = (int)(splineList[splineList.Count - 1].EndP.X - ((time - splineList[splineList.Count - 1].EndP.X) % cycleLength));
                            break;
                        case Infinity.Constant:
                        default:
                            time = (float)splineList[splineList.Count - 1].EndP.X;
                            break;
                    }
                }
            }

            foreach (SplineData spline in splineList)
            {
                // Ranges are closed at both ends, so a time on a shared boundary is handled by the
                // earlier segment. If no segment contains the time, the result is NaN.
                if (time >= spline.StartP.X && time <= spline.EndP.X)
                {
                    if (m_isLinear)
                        return spline.EvaluateAtTimeLinear(time) + offset;
                    return spline.EvaluateAtTime(time) + offset;
                }
            }
            return float.NaN;
        }

        #endregion

        #region editing

        //Correct with an offset of 360 if needed;
        private float AdjustAngluar(float value, float neighbor)
        {
            // The neighbour is reduced by whole turns toward zero; value itself is not reduced.
            // The result is the neighbour plus or minus the shortest angular step to value. For
            // example, neighbour 10 and value 350 give 10 - 20 = -10; neighbour 370 and value 350
            // give 370 - 20 = 350.
            if (IsAngle)
            {
                int neighborWrap = (int)(neighbor / 360.0f);
                float adjustedNeighbor = neighbor - neighborWrap * 2f * 180f;
                
                if (value > adjustedNeighbor)
                {
                    float diff = Math.Abs(value - adjustedNeighbor);
                    
                    if (diff < 180)
                    {
                        return neighbor + diff;                        
                    }
                    return neighbor - (360 - diff);
                }
                else
                {
                    float diff = Math.Abs(adjustedNeighbor - value);
                    if (diff < 180)
                    {
                        return neighbor - diff;                        
                    }
                    return neighbor + (360 - diff);
                }
            }

            return value;
        }

        /// <summary>
        /// When the curve is an angle, the value is first adjusted against a neighbouring key. It
        /// then either overwrites the value of a key at the same time or is appended as a new fully
        /// auto-smoothed key, and the segments are rebuilt.
        /// </summary>
        public void InsertKey(float time, float value)
        {
            if (KeyList.Count > 0)
            {
                // The keys are sorted first so that index 0 is the earliest key and the loop below
                // can stop at the first key at or after time.
                SortKeysByX();
                if (time < KeyList[0].key.X)
                {
                    
                    value = AdjustAngluar(value, KeyList[0].key.Y);
                }
                else if (time == KeyList[0].key.X && keyList.Count > 1)
                {
                    // Inserting at the first key's time adjusts against the second key. With only
                    // one key this branch is skipped, and the else branch breaks at once, leaving
                    // value unadjusted.
                    value = AdjustAngluar(value, KeyList[1].key.Y);
                }
                else
                {
                    float orgValue = value;
                    for (int i = 0; i < KeyList.Count; i++)
                    {
                        if (KeyList[i].key.X >= time)
                            break;
                        // Each pass adjusts the unchanged input against one earlier key, so only
                        // the last key before time decides the result.
                        orgValue = AdjustAngluar(value, KeyList[i].key.Y);
                    }
                    value = orgValue;
                }
            }

            if (HasKeyAtTime(time))
            {
                // Only the value changes. That key's tangents and smoothing flags stay as they
                // were.
                GetKeyAtTime(time).key.Y = value;
            }
            else
            {
                BezierKey newKey = new BezierKey();
                newKey.key.X = time;
                newKey.key.Y = value;
                // With auto smoothing on, SetTangents computes both tangents during the
                // UpdateSplineData call below. The key is appended at the end and put in order by
                // the sort there.
                newKey.inTangentAutoSmooth = true;
                newKey.inTangentNonWeighted = true;
                newKey.outTangentAutoSmooth = true;
                newKey.outTangentNonWeighted = true;
                newKey.unifyTangent = true;
                KeyList.Add(newKey);
            }
            UpdateSplineData();
        }

        public void RemoveKey(BezierKey key)
        {
            // Removes by reference. A key not in the list changes nothing, but the segments are
            // still rebuilt.
            KeyList.Remove(key);
            UpdateSplineData();
        }

        public void RemoveKeyAt(int index)
        {
            // An out-of-range index throws from List.RemoveAt before any rebuild happens.
            KeyList.RemoveAt(index);
            UpdateSplineData();
        }

        public void UpdateKeyAt(int index, float time, float value)
        {
            BezierKey key = keyList[index];
            // The key may move past its neighbours; UpdateSplineData sorts again before
            // rebuilding.
            key.key.X = time;
            key.key.Y = value;
            UpdateSplineData();
        }

        public BezierKey GetKeyAt(Vector2 position)
        {
            // Requires an exact match on both coordinates and returns null if no key matches.
            BezierKey bezierKey = KeyList.FirstOrDefault(key => key.key == position);
            return bezierKey;
        }

        public bool HasKeyAtTime(float time)
        {
            foreach (BezierKey key in KeyList)
            {
                // Uses exact float equality, so a time that differs only by rounding does not
                // count as a key.
                if (key.key.X == time)
                    return true;
            }
            return false;
        }

        public BezierKey GetKeyAtTime(float time)
        {
            foreach (BezierKey key in KeyList)
            {
                // Returns the first key at exactly that time, or null.
                if (key.key.X == time)
                    return key;
            }
            return null;
        }

        /// <summary>
        /// Makes sure a key exists at frame, so the curve keeps its value there, then drops every
        /// earlier key. Inside the key range the value comes from EvaluateAtTime. Before the first
        /// key it copies the first key's value, after the last key it copies the last key's value,
        /// and with no keys it uses 0. A frame equal to the min or max time already has a key, so
        /// it skips this step.
        /// </summary>
        public void CutBefore(float frame)
        {
            if (!HasKeyAtTime(frame))
            {
                Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
                Vector2 max = new Vector2(float.MinValue, float.MinValue);
                GetMinMax(ref min, ref max);
                float value = 0;
                if (frame > min.X && frame < max.X)
                {
                    value = EvaluateAtTime(frame);
                }
                else if (frame < min.X)
                {
                    if (KeyList.Count > 0)
                        value = (float)KeyList[0].key.Y;
                }
                else if (frame > max.X)
                {
                    if (KeyList.Count > 0)
                        value = (float)KeyList[KeyList.Count - 1].key.Y;
                }

                // InsertKey may still angle-adjust this value and rebuilds the segments before the
                // removal below.
                InsertKey(frame, value);
            }

            keyList.RemoveAll(key => {   
                if (key.key.X < frame) return true;
                return false;
            });

            UpdateSplineData();
        }

        /// <summary>
        /// Mirror of CutBefore: keeps a key at frame, then drops every later key.
        /// </summary>
        public void CutAfter(float frame)
        {
            if (!HasKeyAtTime(frame))
            {
                Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
                Vector2 max = new Vector2(float.MinValue, float.MinValue);
                GetMinMax(ref min, ref max);
                float value = 0;
                if (frame > min.X && frame < max.X)
                {
                    value = EvaluateAtTime(frame);
                }
                else if (frame < min.X)
                {
                    if (KeyList.Count > 0)
                        value = (float)KeyList[0].key.Y;
                }
                else if (frame > max.X)
                {
                    if (KeyList.Count > 0)
                        value = (float)KeyList[KeyList.Count - 1].key.Y;
                }

                InsertKey(frame, value);
            }

            keyList.RemoveAll(key => {
                if (key.key.X > frame) return true;
                return false;
            });
            UpdateSplineData();
        }

        private Vector2 CalcTangent(Vector2 fromPoint, Vector2 toPoint)
        {
            // Returns the direction from fromPoint to toPoint, normalised and then scaled to
            // length 2.
            Vector2 v = toPoint - fromPoint;            
            float l = (float)Math.Sqrt(v.X * v.X + v.Y * v.Y);
            v.X = v.X / l; v.Y = v.Y / l;
            v = 2 * v;
            return v;
        }


        #endregion

        #region Smooth Graph
        /// <summary>
        /// Assumes the keys are already sorted by time, as UpdateSplineData ensures. The first key
        /// gets no previous key, the last gets no next key, and a lone key gets neither.
        /// </summary>
        public void SmoothGraph()
        {
            BezierKey prevKey;
            BezierKey nextKey;
            for (int i = 0; i < KeyList.Count; i++)
            {
                if (i < 1) prevKey = null; else prevKey = KeyList[i - 1];
                if (i > KeyList.Count - 2) nextKey = null; else nextKey = KeyList[i + 1];
                SetTangents(prevKey, KeyList[i], nextKey);
            }
        }

        /// <summary>
        /// This function calculates tangents for a curve
        /// </summary>
        /// <param name="prevKey">The key in the curve prior to the current key</param>
        /// <param name="curKey">The current key in the curve</param>
        /// <param name="nextKey">The key in the curve after the current key</param>
        private void SetTangents(
            BezierKey prevKey,
            BezierKey curKey,
            BezierKey nextKey)
        {
            // Builds the in- and out-slope vectors, stores a quarter of each vector's length as
            // the tangent length, then sets the tangents. Auto-smoothed tangents are replaced
            // outright. Non-weighted tangents keep their direction and are rescaled to the new
            // length. Tangents with neither flag are left alone.
            float dx2, curSlopeDX, curSlopeDY, inSlopeDY,
            negInSlopeX, negInSlopeY, outSlopeX, outSlopeY,
            lengthSlope1, lengthSlope2, scale, spanDX;
            // Used as the slope when the previous and next keys share a time, and to give a
            // vertical tangent its height.
            const float dYThreshold = 5729578f;

            if (prevKey == null && nextKey != null)
            {
                // At an end key both slopes are the vector to the single neighbour.
                curSlopeDX = nextKey.key.X - curKey.key.X;
                curSlopeDY = nextKey.key.Y - curKey.key.Y;
                dx2 = curSlopeDX;
                inSlopeDY = curSlopeDY;
            }
            else if (prevKey != null && nextKey == null)
            {
                curSlopeDX = curKey.key.X - prevKey.key.X;
                curSlopeDY = curKey.key.Y - prevKey.key.Y;
                dx2 = curSlopeDX;
                inSlopeDY = curSlopeDY;
            }
            else if (prevKey != null && nextKey != null)
            {
                // An interior key takes the slope from the previous key to the next one. For
                // example, prev (0,0), cur (2,1), next (6,4) give slope 0.667, an in vector of (2,
                // 1.333) and an out vector of (4, 2.667).
                spanDX = nextKey.key.X - prevKey.key.X;
                if (spanDX < 0.0001f)
                {
                    curSlopeDY = dYThreshold;
                }
                else
                {
                    curSlopeDY = (nextKey.key.Y - prevKey.key.Y) / spanDX;
                }

                curSlopeDX = nextKey.key.X - curKey.key.X;
                dx2 = curKey.key.X - prevKey.key.X;
                inSlopeDY = curSlopeDY * dx2;
                curSlopeDY *= curSlopeDX;
            }
            else
            {
                // A key with no neighbours gets flat unit slopes.
                dx2 = 1;
                inSlopeDY = 0;
                curSlopeDX = 1;
                curSlopeDY = 0;
            }

            negInSlopeX = dx2;
            negInSlopeY = inSlopeDY;

            //get out and in slopes
            outSlopeX = curSlopeDX;
            outSlopeY = curSlopeDY;

            // A negative time step, from keys out of order, is clamped to zero.
            if (negInSlopeX < 0.0f)
                negInSlopeX = 0.0f;
            // Length is taken before dividing by 4, so it matches the final tangent's magnitude.
            // In the example above the in length is about 0.601 and the out length about 1.202.
            lengthSlope1 = (float)Math.Sqrt(negInSlopeX * negInSlopeX + negInSlopeY * negInSlopeY) / 4.0f;
            if (lengthSlope1 < 0.0001f)
            {
                // A floor of 0.0001 keeps the stored length positive, even for a key with no
                // neighbours.
                lengthSlope1 = 0.0001f;
            }
            curKey.inTangentLength = lengthSlope1;
            scale = 4.0f;
            if (scale != 0)
            {
                negInSlopeX = negInSlopeX / scale;
                negInSlopeY = negInSlopeY / scale;
            }

            if (negInSlopeX == 0 && negInSlopeY != 0)
            {
                // A zero time step with a nonzero rise becomes a tiny step with a steep rise of
                // the same sign.
                negInSlopeX = 0.0001f;
                negInSlopeY = (negInSlopeY < 0f ? -1f : 1f) * (negInSlopeX * dYThreshold);
            }               

            if (outSlopeX < 0.0f)
                outSlopeX = 0.0f;
            lengthSlope2 = (float)Math.Sqrt(outSlopeX * outSlopeX + outSlopeY * outSlopeY) / 4.0f;
            if (lengthSlope2 < 0.0001f)
            {
                lengthSlope2 = 0.0001f;
            }
            curKey.outTangentLength = lengthSlope2;
            scale = 4.0f;
            if (scale != 0)
            {
                outSlopeX = outSlopeX / scale;
                outSlopeY = outSlopeY / scale;
            }

            if (outSlopeX == 0 && outSlopeY != 0)
            {
                outSlopeX = 0.0001f;
                outSlopeY = (outSlopeY < 0f ? -1f : 1f) * (outSlopeX * dYThreshold);
            }            

            if (curKey.inTangentAutoSmooth)
            {
                // The in-tangent points backwards. In the example above it becomes (-0.5, -0.333),
                // a quarter of the way toward the previous key.
                curKey.inTangent = new Vector2((float)(-negInSlopeX), (float)(-negInSlopeY));
            }
            else if (curKey.inTangentNonWeighted)
            {
                // Keeps the user's direction and rescales it to the computed length.
                var smoothTLength = (float)Math.Sqrt(curKey.inTangent.X * curKey.inTangent.X + curKey.inTangent.Y * curKey.inTangent.Y);
                curKey.inTangent.X = (float)(curKey.inTangent.X / smoothTLength * lengthSlope1);
                curKey.inTangent.Y = (float)(curKey.inTangent.Y / smoothTLength * lengthSlope1);
            }

            if (curKey.outTangentAutoSmooth)
            {
                // In the example above the out-tangent becomes (1, 0.667), a quarter of the way
                // toward the next key along the shared slope.
                curKey.outTangent = new Vector2((float)outSlopeX, (float)outSlopeY);
            }
            else if (curKey.outTangentNonWeighted)
            {
                var smoothTLength = (float)Math.Sqrt(curKey.outTangent.X * curKey.outTangent.X + curKey.outTangent.Y * curKey.outTangent.Y);
                curKey.outTangent.X = (float)(curKey.outTangent.X / smoothTLength * lengthSlope2);
                curKey.outTangent.Y = (float)(curKey.outTangent.Y / smoothTLength * lengthSlope2);
            }
        }

        #endregion
    }
}
