/*
 * Provides the time primitives behind animation steps. TimeAxisSegment is a span that records
 * which file segments it covers and grows when merged with an overlapping span. TsTimeAxis is a
 * list of time-stamp segments. It maps a 1-based step number across all segments to a time, and
 * maps a time to interpolation weights on the two stamps around it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANNOLOR.Services;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    public class TimeAxisSegment
    {
        public DateTime Start { get; protected set; }

        public DateTime End { get; protected set; }

        /// <summary>
        /// File name to the indices of that file's segments covered by this span.
        /// </summary>
        public IDictionary<string, List<int>> RelatedFile { get; protected set; }

        /// <summary>
        /// Expects dts to be sorted and non-empty, since Start and End are taken from its first and
        /// last entries.
        /// </summary>
        public TimeAxisSegment(IList<DateTime> dts, string file, int num)
        {
            Start = dts.First();
            End = dts.Last();
            RelatedFile = new Dictionary<string, List<int>>() {{file, new List<int>(){num}}};
        }

        /// <summary>
        /// Returns -1 if this span lies wholly after other and 1 if wholly before; otherwise it
        /// widens this span to cover both and adds other's file indices, returning 0. Touching
        /// ends, where End equals other's Start, count as overlap and merge; other itself is left
        /// unchanged.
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
    public class TsTimeAxis : List<List<DateTime>>
    {
        /// <summary>
        /// Counts through segments in order: with segment sizes 3 and 2, step 4 skips the first
        /// three and returns the first time of the second segment, with segNo 1. Throws when the
        /// step exceeds the total.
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
        /// The weights sum to 1 and favour the nearer stamp: stamps 00:00 and 00:10 with dt 00:04
        /// give 0.6 to 00:00 and 0.4 to 00:10. An exact hit gives that stamp weight 1, and a dt
        /// outside every segment yields an empty map.
        /// </summary>
        public IDictionary<DateTime,double> GetStep(DateTime dt)
        {
            var weights = new Dictionary<DateTime, double>();
            var earlierIndex= -1;
            foreach (var segTimes in this)
            {
                var end = segTimes.Last();
                var start = segTimes.First();
                if (dt > end || dt < start) continue;
                // A segment with one time (or only identical times) can only be hit exactly.
                if (end == start) { weights.Add(start, 1); break; }
                // Estimates the index from dt's proportional place in the segment, then searches
                // forward and, if needed, backward from there.
                var estimate = (int) (segTimes.Count*((dt - start).TotalSeconds/(end - start).TotalSeconds)) - 1;
                // Clamped so ti+1 stays inside the list; e.g. 5 stamps from 00:00 to 00:40 and dt
                // 00:25 give 5*0.625 = 3.125, truncated to 3, minus 1 = 2, the pair 00:20–00:30.
                if (estimate > segTimes.Count - 2) estimate = segTimes.Count - 2;
                if (estimate < 0) estimate = 0;
                for (var ti = estimate; ti < segTimes.Count - 1; ti++)
                {
                    if (dt < segTimes[ti]) break;
                    if (dt > segTimes[ti + 1]) continue;
                    earlierIndex = ti;
                    break;
                }
                // The estimate overshot, so the search goes backward from the slot before it.
                if (earlierIndex == -1)
                {
                    for (var ti = estimate-1; ti >=0; ti--)
                    {
                        if (dt > segTimes[ti + 1]) break;
                        if (dt < segTimes[ti]) continue;
                        earlierIndex = ti ;
                        break;
                    }
                }
                // No bracketing pair was found in this segment, so the next segment is tried.
                if (earlierIndex < 0) continue;
                var earlier = segTimes[earlierIndex];
                var later = segTimes[earlierIndex+1];
                var spanSeconds = (later - earlier).TotalSeconds;
                if (dt!=earlier)
                    weights.Add(later, (dt - earlier).TotalSeconds / spanSeconds);
                // An exact hit on the later stamp returns it alone with weight 1.
                if (dt == later) break;
                weights.Add(earlier, (later - dt).TotalSeconds / spanSeconds);
                break;

            }
            return weights;
        }

    }
}
