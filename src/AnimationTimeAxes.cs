/*
 * Builds one animation step sequence from the time axes of several files, each axis being a list
 * of time segments. CalculateCompleteAxes merges the segments of all files into an ordered list of
 * non-overlapping spans, each recording which file segments fell into it. CreateStepPoints then
 * fills each span with step times spaced like the base file's first spanning segment. A step
 * number maps through _stepPoints to a time and a span index, and GetStepNums turns that time into
 * weights on one file's own axis. Files stay registered while any view shares them, and
 * CreateSteps must run after axes change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    public class AnimationTimeAxes
    {
        /// <summary>
        /// File name to its axis and the set of views using it; the keys are the animated files.
        /// </summary>
        private readonly IDictionary<string, AniAxis> _axes;
        /// <summary>
        /// Merged spans of all files, sorted by start; index i matches the i-th list in _stepPoints
        /// because CreateStepPoints adds one list, possibly empty, per span.
        /// </summary>
        private ComplexTimeAxis _flatAxes;
        private TsTimeAxis _stepPoints;
        /// <summary>
        /// Explicitly chosen base file; null falls back to the first key in dictionary enumeration,
        /// and it is cleared when that file is removed.
        /// </summary>
        private string _baseAxisFile;
        public int StepsCount { get; private set; }

        public string BaseTimeAxis
        {
            get { return _baseAxisFile ?? _axes.Keys.FirstOrDefault(); }
            set { _baseAxisFile = value; }
        }

        public IList<string> AnimatedFiles
        {
            get{ return _axes.Keys.ToList(); }
        }
        public  class AniAxis
        {
            public TsTimeAxis Axes;
            public ISet<int> SharedResultView;
            public AniAxis(TsTimeAxis tsAxes, int owner)
            {
                SharedResultView = new HashSet<int>(){owner};
                Axes = tsAxes;
            }
        }

        public AnimationTimeAxes()
        {
            _axes = new Dictionary<string, AniAxis>();
        }


        /// <summary>
        /// Replaces the axis of files already tracked and ignores unknown names; reports a change
        /// whenever any name matched, even if the axis is the same object, so the caller rebuilds
        /// steps.
        /// </summary>
        public bool ApplyAxesChange(IDictionary<string, TsTimeAxis> tsAxes)
        {
            var changed = false;
            foreach (var pair in tsAxes.Where(tsAx => _axes.ContainsKey(tsAx.Key)))
            {
                _axes[pair.Key].Axes = pair.Value;
                changed = true;
            }
            return changed;
        }
        /// <summary>
        /// A known file only gains the view as a sharer and keeps its old axis, which does not
        /// count as a change; new files are added. Every file the view no longer lists then loses
        /// it, and a file left with no sharers is removed. Example: view 1 had A and B and view 2
        /// had B; calling with {A} for view 1 removes view 1 from B but keeps B for view 2.
        /// </summary>
        public bool UpdateAxes(IDictionary<string, TsTimeAxis> tsNewAxes, int ownerView)
        {
            bool changed = false;
            foreach(var pair in tsNewAxes)
            {
                if(_axes.ContainsKey(pair.Key))
                {
                    var ani = _axes[pair.Key];
                    ani.SharedResultView.Add(ownerView);
                }
                else  
                {
                    _axes.Add(pair.Key, new AniAxis(pair.Value, ownerView));
                    changed = true;
                }
            }
            // Removals are collected first because _axes cannot be modified while it is being
            // enumerated.
            var needToRemove = new List<string>();
            foreach (var pair in _axes)
            {
                if (!tsNewAxes.ContainsKey(pair.Key) && pair.Value.SharedResultView.Contains(ownerView))
                {
                    pair.Value.SharedResultView.Remove(ownerView);
                }
                if( pair.Value.SharedResultView.Count==0)
                {
                    needToRemove.Add(pair.Key);
                }
            }
            foreach(var file in needToRemove)
            {
                _axes.Remove(file);
                if (file.Equals(_baseAxisFile)) _baseAxisFile = null;
                changed = true;
            }
            return changed;
        }

        public TsTimeAxis BaseTimeAxisDateList
        {
            get
            {
                var baseFile = BaseTimeAxis;
                if (_axes == null || _axes.Count == 0) return null;
                // Falls back to the first entry when the base name is not among the tracked files.
                return baseFile != null && _axes.ContainsKey(baseFile) ? _axes[baseFile].Axes : _axes.First().Value.Axes;
            }
        }
       
        /// <summary>
        /// Average spacing of the first base segment that spans time, e.g. 5 times from 00:00 to
        /// 01:00 give 60/4 = 15 minutes; NaN when no base segment does, so only base times are steps.
        /// </summary>
        private double BaseStepMinutes
        {
            get
            {
                var dateTimes = BaseTimeAxisDateList.FirstOrDefault(seg => seg.Last() > seg.First());
                if (dateTimes == null) return double.NaN;
                var num = dateTimes.Count;
                return (dateTimes[num - 1] - dateTimes[0]).TotalMinutes/(num - 1);
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when stepNo1 exceeds the number of step points.
        /// </summary>
        public DateTime GetBaseStepDatetime(int stepNo1)
        {
            int segNo;
            return _stepPoints.GetStep(stepNo1, out segNo);
        }
        public IDictionary<DateTime, double> GetStepNums(string axisName, int stepNo1)
        {
            if (stepNo1 > StepsCount || stepNo1 < 1) return null;
            int segNo;
            // segNo is the index of the merged span holding the step, which is also its _flatAxes
            // index.
            var curBaseTime = _stepPoints.GetStep(stepNo1, out segNo);
            var realAxis = _flatAxes[segNo];
            // A file with no segment in that span gets null rather than weights from some other
            // segment.
            if (!realAxis.RelatedFile.ContainsKey(axisName))
                return null;

            // Weights come from the file's own time stamps, so files with different sampling each
            // get their own bracketing pair.
            return _axes[axisName].Axes.GetStep(curBaseTime);
        }

       
        /// <summary>
        /// Order matters: the merged spans must exist before step points are laid over them.
        /// </summary>
        public int CreateSteps()
        {
            CalculateCompleteAxes();
            return CreateStepPoints(BaseTimeAxis);
        }
        protected void CalculateCompleteAxes()
        {
            _flatAxes = new ComplexTimeAxis();
            foreach(var pair in _axes)
            {
                var aniAxis = pair.Value;
                for (int j = 0; j < aniAxis.Axes.Count; j++)
                {
                    // Finds the insert position by walking the sorted spans: a span wholly before
                    // the segment advances the index, and one wholly after stops the walk. An
                    // overlapping span absorbs the segment in place, since the compare call itself
                    // widens it, so nothing is inserted.
                    var segIndex = 0;
                    var seg = aniAxis.Axes[j];
                    var timeAxisSegment = new TimeAxisSegment(seg, pair.Key, j);
                    foreach (var tAxis in _flatAxes)
                    {
                        var comparison = tAxis.MergeWithCompare(timeAxisSegment);
                        if (comparison > 0)
                        {
                            segIndex = segIndex + 1;
                            continue;
                        }
                        if (comparison == 0)
                        {
                            segIndex = -1;
                        }
                        break;
                    }
                    if (segIndex >= 0)
                    {
                        _flatAxes.Insert(segIndex, timeAxisSegment);
                    }
                }
            }
            // An absorbed segment can widen a span until it meets its neighbour, so neighbouring
            // spans are merged again after all insertions.
            _flatAxes.Merge();
        }

        protected int CreateStepPoints(string baseAxisFile)
        {
            // Stores the chosen base file, so passing a name here also changes BaseTimeAxis.
            BaseTimeAxis = baseAxisFile;
            _stepPoints = new TsTimeAxis();
            if (_flatAxes == null || _flatAxes.Count == 0)
                return StepsCount = 0;
            var baseMinutes = BaseStepMinutes;
            var baseAxis = BaseTimeAxisDateList;
            foreach (var timeAxisSegment in _flatAxes)
            {
                var dateTimes = new List<DateTime>();
                // In a span containing a base segment, the base times are kept exactly and padded
                // on both sides by whole base steps up to the span edges. Example: span
                // 00:00–02:00, base segment 00:30–01:30 and a 15-minute step give before = after =
                // 2, adding 00:00 and 00:15 before it and 01:45 and 02:00 after it.
                if (timeAxisSegment.RelatedFile.ContainsKey(baseAxisFile))
                {
                    var baseSegNos = timeAxisSegment.RelatedFile[baseAxisFile];
                    foreach (var baseSegNo in baseSegNos)
                    {
                        var timeSpan = baseAxis[baseSegNo];
                        var first = timeSpan.First();
                        var last = timeSpan.Last();
                        var before = (int)((first - timeAxisSegment.Start).TotalMinutes / baseMinutes);
                        var after = (int)((timeAxisSegment.End - last).TotalMinutes / baseMinutes);
                        for (var i = 0; i < before; i++)
                        {
                            dateTimes.Add(first.AddMinutes(-baseMinutes*(before - i)));
                        }
                        dateTimes.AddRange(timeSpan);
                        for (var i = 0; i < after; i++)
                        {
                            dateTimes.Add(last.AddMinutes(baseMinutes* (i + 1)));
                        }
                        // Only the first base segment recorded for this span is expanded; the loop
                        // stops after it.
                        break;
                    }
                }
                else
                {
                    // Without base data the span gets evenly spaced times after Start: 00:00–01:00
                    // at 15 minutes gives 4 steps, 00:15 to 01:00, with Start itself excluded.
                    var count = (int)((timeAxisSegment.End - timeAxisSegment.Start).TotalMinutes / baseMinutes);
                    for (var i =0; i<count; i++)
                    {
                        dateTimes.Add(timeAxisSegment.Start.AddMinutes(baseMinutes* (i + 1)));
                    }
                }
                _stepPoints.Add(dateTimes);
            }
            // Step numbers run across all spans in order, so the total is the sum of the list
            // sizes.
            return StepsCount=_stepPoints.SelectMany(p => p).Count();
        }
    }
}
