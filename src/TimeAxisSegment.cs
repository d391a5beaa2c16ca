using System;
using System.Collections.Generic;
using System.Linq;
using LANNOLOR.Services;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    /// <summary>
    /// Time span covering one or more file segments; RelatedFile lists, per file, the indices of
    /// the segments merged into it.
    /// </summary>
    public class TimeAxisSegment
    {
        public DateTime Start { get; protected set; }

        public DateTime End { get; protected set; }

        public IDictionary<string, List<int>> RelatedFile { get; protected set; }

        public TimeAxisSegment(IList<DateTime> dts, string file, int num)
        {
            Start = dts.First();
            End = dts.Last();
            RelatedFile = new Dictionary<string, List<int>>() {{file, new List<int>(){num}}};
        }

        /// <summary>
        /// Returns -1 if this lies wholly after other and 1 if wholly before; otherwise widens this
        /// to cover both, takes over other's file references and returns 0. Touching ends count as
        /// overlap.
        /// </summary>
        public int MergeWithCompare(TimeAxisSegment other)
        {
            var start = other.Start;
            var end = other.End;
            var related = other.RelatedFile;
            if (Start > end)
            {
                return -1;
            }
            if (End < start)
            {
                return 1;
            }
            if (Start > start)
            {
                Start = start;
            }
            if (End < end)
            {
                End = end;
            }
            foreach (var pair in related)
            {
                if (RelatedFile.ContainsKey(pair.Key))
                {
                    RelatedFile[pair.Key].AddRange(pair.Value);
                }
                else
                {
                    RelatedFile.Add(pair.Key,new List<int>(pair.Value));
                }
            }
            return 0;
        }
    }
    /// <summary>
    /// Axis of one file as a list of segments, each a sorted list of times.
    /// </summary>
    public class TsTimeAxis : List<List<DateTime>>
    {
        /// <summary>
        /// Walks segments, subtracting each count from the 1-based step, e.g. counts 3 and 4 put
        /// step 5 at index 1 of segment 1.
        /// </summary>
        public DateTime GetStep(int stepNo1, out int segNo)
        {
            segNo = -1;
            foreach( var segTimes in this)
            {
                segNo++;
                if (stepNo1 > segTimes.Count)
                {
                    stepNo1 -= segTimes.Count;
                    continue;
                }
                return segTimes[stepNo1 - 1];
            }
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Finds the two times around dt and weights each by nearness; an exact hit gives one entry
        /// with weight 1, and no covering segment gives an empty result.
        /// </summary>
        public IDictionary<DateTime,double> GetStep(DateTime dt)
        {
            var re = new Dictionary<DateTime, double>();
            var afterPose= -1;
            foreach (var segTimes in this)
            {
                var end = segTimes.Last();
                var start = segTimes.First();
                if (dt > end || dt < start) continue;
                // A segment with one time (or only identical times) can only be hit exactly.
                if (end == start) { re.Add(start, 1); break; }
                // Estimates the index from dt's proportional place in the segment, then searches
                // forward and, if needed, backward from there.
                var temp = (int) (segTimes.Count*((dt - start).TotalSeconds/(end - start).TotalSeconds)) - 1;
                if (temp > segTimes.Count - 2) temp = segTimes.Count - 2;
                if (temp < 0) temp = 0;
                for (var ti = temp; ti < segTimes.Count - 1; ti++)
                {
                    if (dt < segTimes[ti]) break;
                    if (dt > segTimes[ti + 1]) continue;
                    afterPose = ti;
                    break;
                }
                if (afterPose == -1)
                {
                    for (var ti = temp-1; ti >=0; ti--)
                    {
                        if (dt > segTimes[ti + 1]) break;
                        if (dt < segTimes[ti]) continue;
                        afterPose = ti ;
                        break;
                    }
                }
                if (afterPose < 0) continue;
                var after = segTimes[afterPose];
                var bef = segTimes[afterPose+1];
                var tot = (bef - after).TotalSeconds;
                if (dt!=after)
                    re.Add(bef, (dt - after).TotalSeconds / tot);
                if (dt == bef) break;
                re.Add(after, (bef - dt).TotalSeconds / tot);
                break;

            }
            return re;
        }

    }
}
