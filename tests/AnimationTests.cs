/*
 * Pins down the animation behaviour of AnimateService, AnimationTimeAxes, TsTimeAxis and
 * ComplexTimeAxis, plus the selection relay, using times on one fixed day written as minute
 * offsets. Views register per-file axes; a file stays while any view holds it, and when the base
 * file goes, another one takes its place. The merged axes yield numbered steps from 1 that follow
 * the base times, padded out to the edges of the merged segment. Each step gives every file its
 * bracketing times with linear weights, an empty map where the file has no time, and null outside
 * the step range. Segments merge when they overlap or merely touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;
using LANNOLOR.Services;
using Xunit;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface.Tests
{
    public class AnimationTests
    {
        private static DateTime T(int minute)
        {
            return new DateTime(2026, 1, 1).AddMinutes(minute);
        }

        private static List<DateTime> Every(int fromMinute, int toMinute, int spacing)
        {
            var times = new List<DateTime>();
            for (var m = fromMinute; m <= toMinute; m += spacing) times.Add(T(m));
            return times;
        }

        /// <summary>
        /// Takes file names and time lists in alternating pairs, each list becoming a one-segment
        /// axis; an odd count or a misplaced type fails on the casts.
        /// </summary>
        private static Dictionary<string, TsTimeAxis> Axes(params object[] fileThenTimes)
        {
            var axes = new Dictionary<string, TsTimeAxis>();
            for (var i = 0; i < fileThenTimes.Length; i += 2)
                axes.Add((string)fileThenTimes[i], new TsTimeAxis { (List<DateTime>)fileThenTimes[i + 1] });
            return axes;
        }

        /// <summary>
        /// a holds 0, 15, 30, 45 and 60, and b holds 30, 50, 70 and 90. Together they give 7 steps:
        /// 0 to 90 in steps of 15.
        /// </summary>
        private static AnimateService TwoFiles()
        {
            var service = new AnimateService();
            service.OnUpdateAxes(Axes("a", Every(0, 60, 15), "b", Every(30, 90, 20)), 1);
            return service;
        }

        [Fact]
        public void ViewsRegisterAxesAndTheMergedStepsAreAnnounced()
        {
            var service = new AnimateService();
            var counts = new List<int>();
            service.AnimationAxesChanged += (s, e) => counts.Add(service.StepsCount);

            service.OnUpdateAxes(Axes("a", Every(0, 60, 15), "b", Every(30, 90, 20)), 1);
            service.OnUpdateAxes(Axes("b", Every(30, 90, 20)), 2);
            // Re-registering view 1 with only b drops a from every view, so the step count goes
            // from 7 to 4 (b's four times). The unchanged registration on the line before raised
            // no event, which is why counts has two entries.
            service.OnUpdateAxes(Axes("b", Every(30, 90, 20)), 1);

            Assert.Equal(new[] { 7, 4 }, counts);
            Assert.Equal(new[] { "b" }, service.AnimatedFiles);
        }

        [Fact]
        public void StepMovedGivesEachFileItsBracketingTimes()
        {
            var service = TwoFiles();
            AnimateInfo info = null;
            service.TimeStepMoved += (s, e) => { info = e.Data; e.Data.Succeeded = true; };

            Assert.True(service.OnStepMoved(4));
            Assert.Equal(T(45), info.Axes.GetBaseStepDatetime(4));
            Assert.Equal(new Dictionary<DateTime, double> { { T(45), 1 } }, info.GetCurrentStepTime("a"));
            var b = info.GetCurrentStepTime("b");
            // 45 lies between b's 30 and 50, so 30 gets (50 - 45) / 20 = 0.25 and 50 gets the
            // remaining 0.75.
            Assert.Equal(0.25, b[T(30)], 6);
            Assert.Equal(0.75, b[T(50)], 6);
            Assert.True(service.OnStepMoved(6));
            // Step 6 is minute 75, past a's last time of 60, so a yields an empty map rather than
            // null.
            Assert.Empty(info.GetCurrentStepTime("a"));
        }

        [Fact]
        public void StepOutOfRangeOrWithoutAxesRaisesNothing()
        {
            var service = new AnimateService();
            var raised = 0;
            service.TimeStepMoved += (s, e) => raised++;
            Assert.False(service.OnStepMoved(1));

            service.OnUpdateAxes(Axes("a", Every(0, 60, 15)), 1);
            Assert.False(service.OnStepMoved(0));
            Assert.False(service.OnStepMoved(6));
            Assert.Equal(0, raised);
            // Step 5 is in range, so the handler runs, but it never sets Succeeded, so the call
            // still returns false.
            Assert.False(service.OnStepMoved(5));
            Assert.Equal(1, raised);
            // Step 6 is beyond the 5 steps, and here GetCurrentStepTime returns null, unlike the
            // empty map for an in-range step.
            Assert.Null(new AnimateInfo(6, service.CurrentAnimateInfo.Axes).GetCurrentStepTime("a"));
        }

        [Fact]
        public void StateChangesReachSubscribersAndStopResetsThePosition()
        {
            var service = TwoFiles();
            var states = new List<AnimateState>();
            service.AnimationStateChanged += (s, e) => states.Add(e.Data);

            service.OnAnimationStateChanged(AnimateState.Run);
            service.OnStepMoved(2);
            Assert.True(service.IsAnimated);
            service.OnAnimationStateChanged(AnimateState.Pause);
            service.OnAnimationStateChanged(AnimateState.Stop);

            Assert.Equal(new[] { AnimateState.Run, AnimateState.Pause, AnimateState.Stop }, states);
            Assert.Equal(AnimateState.Stop, service.AnimationState);
            Assert.False(service.IsAnimated);
        }

        [Fact]
        public void ApplyAxesChangeReplacesOnlyAnimatedFiles()
        {
            var service = new AnimateService();
            var counts = new List<int>();
            service.AnimationAxesChanged += (s, e) => counts.Add(service.StepsCount);
            service.OnUpdateAxes(Axes("a", Every(0, 60, 15)), 1);

            // x is not an animated file, so applying its axis changes nothing and raises no event;
            // only the later change to a, with times 0, 30 and 60, announces 3 steps.
            service.OnApplyAxesChange(Axes("x", Every(0, 60, 5)));
            service.OnApplyAxesChange(Axes("a", Every(0, 60, 30)));

            Assert.Equal(new[] { 5, 3 }, counts);
            Assert.Equal(new[] { "a" }, service.AnimatedFiles);
        }

        [Fact]
        public void AFileStaysWhileAnyViewHoldsItAndADroppedBaseIsReplaced()
        {
            var axes = new AnimationTimeAxes();
            Assert.True(axes.UpdateAxes(Axes("a", Every(0, 60, 15), "b", Every(0, 60, 20)), 1));
            // a is already held by view 1, so adding view 2 changes no file and returns false.
            Assert.False(axes.UpdateAxes(Axes("a", Every(0, 60, 15)), 2));
            axes.CreateSteps();
            Assert.Equal("a", axes.BaseTimeAxis);

            // View 2 still holds a, so dropping it from view 1 keeps both files and returns false.
            Assert.False(axes.UpdateAxes(Axes("b", Every(0, 60, 20)), 1));
            Assert.Equal(new[] { "a", "b" }, axes.AnimatedFiles);
            // Now no view holds a, so the file set changes, the base moves to b and b's 0, 20, 40
            // and 60 give 4 steps.
            Assert.True(axes.UpdateAxes(Axes("b", Every(0, 60, 20)), 2));

            Assert.Equal("b", axes.BaseTimeAxis);
            Assert.Equal(4, axes.CreateSteps());
        }

        [Fact]
        public void StepsPadTheBaseTimesToTheMergedSegmentEdges()
        {
            var axes = new AnimationTimeAxes();
            axes.UpdateAxes(Axes("a", Every(30, 60, 15), "b", Every(0, 90, 30)), 1);

            Assert.Equal(7, axes.CreateSteps());
            // The base times 30, 45 and 60 are padded at the same 15-minute spacing out to the
            // merged edges 0 and 90, giving seven steps.
            Assert.Equal(Every(0, 90, 15), Enumerable.Range(1, 7).Select(axes.GetBaseStepDatetime));
        }

        [Fact]
        public void DisjointFilesLieInTimeOrderAndUncoveredSegmentsAreEvenlySpaced()
        {
            var axes = new AnimationTimeAxes();
            axes.UpdateAxes(Axes("a", Every(120, 150, 15), "b", Every(0, 60, 20)), 1);

            Assert.Equal(7, axes.CreateSteps());
            // The segments 0 to 60 and 120 to 150 do not overlap, so they keep time order. The
            // first gets 15, 30, 45 and 60, and a's own times fill steps 5 to 7.
            Assert.Equal(Every(15, 60, 15).Concat(Every(120, 150, 15)), Enumerable.Range(1, 7).Select(axes.GetBaseStepDatetime));
            // Step 1 is minute 15, before a's first segment, and here the result is null; step 8
            // is past the end and gives null as well.
            Assert.Null(axes.GetStepNums("a", 1));
            Assert.Equal(new[] { T(120) }, axes.GetStepNums("a", 5).Keys);
            Assert.Null(axes.GetStepNums("a", 8));

            var single = new AnimationTimeAxes();
            // a has a one-time segment at 0 and a segment from 60 to 120, and b spans 200 to 260.
            // That makes 1 + 5 + 4 = 10 steps, with b's span starting at 215 at step 7.
            single.UpdateAxes(new Dictionary<string, TsTimeAxis> { { "a", new TsTimeAxis { new List<DateTime> { T(0) }, Every(60, 120, 15) } }, { "b", new TsTimeAxis { Every(200, 260, 20) } } }, 1);
            Assert.Equal(10, single.CreateSteps());
            Assert.Equal(T(215), single.GetBaseStepDatetime(7));
            Assert.Equal(new Dictionary<DateTime, double> { { T(0), 1 } }, single.GetStepNums("a", 1));
        }

        [Fact]
        public void SegmentsCompareAndMergeWithTouchingEndsAsOverlap()
        {
            var first = new TimeAxisSegment(Every(0, 30, 15), "a", 0);
            var later = new TimeAxisSegment(Every(45, 60, 15), "b", 0);
            // Disjoint segments compare by time without merging: the earlier one gives 1 against
            // the later one and -1 the other way round.
            Assert.Equal(1, first.MergeWithCompare(later));
            Assert.Equal(-1, later.MergeWithCompare(first));
            // An end at 30 meeting a start at 30 counts as overlap, so the result is 0. first
            // widens to 0 through 45 and records b's segment 1.
            Assert.Equal(0, first.MergeWithCompare(new TimeAxisSegment(Every(30, 45, 15), "b", 1)));
            Assert.Equal(T(0), first.Start);
            Assert.Equal(T(45), first.End);
            Assert.Equal(new[] { 1 }, first.RelatedFile["b"]);

            var chain = new ComplexTimeAxis
            {
                new TimeAxisSegment(Every(0, 15, 15), "a", 0),
                new TimeAxisSegment(Every(15, 30, 15), "b", 0),
                new TimeAxisSegment(Every(30, 45, 15), "a", 1),
                new TimeAxisSegment(Every(60, 75, 15), "c", 0)
            };
            // The touching chain 0 to 15, 15 to 30 and 30 to 45 collapses into one segment listing
            // a's segments 0 and 1, while 60 to 75 stays separate.
            chain.Merge();
            Assert.Equal(2, chain.Count);
            Assert.Equal(T(45), chain[0].End);
            Assert.Equal(new[] { 0, 1 }, chain[0].RelatedFile["a"]);
        }

        [Fact]
        public void TimeAxisFindsStepsByNumberAndByTime()
        {
            var axis = new TsTimeAxis { Every(0, 30, 15), Every(60, 80, 10), new List<DateTime> { T(100), T(150), T(155), T(160) } };
            int segNo;
            // Step numbers run across segments from 1: 0, 15, 30, 60, 70, so step 5 is minute 70
            // in the second segment, whose index is 1.
            Assert.Equal(T(70), axis.GetStep(5, out segNo));
            Assert.Equal(1, segNo);
            // The axis has 3 + 3 + 4 = 10 times, so step 11 is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => axis.GetStep(11, out segNo));

            Assert.Equal(new Dictionary<DateTime, double> { { T(60), 1 } }, axis.GetStep(T(60)));
            Assert.Equal(new Dictionary<DateTime, double> { { T(80), 1 } }, axis.GetStep(T(80)));
            var between = axis.GetStep(T(64));
            // 64 lies 4 minutes past 60 in a 10-minute gap, so 60 gets 0.6 and 70 gets 0.4.
            Assert.Equal(0.6, between[T(60)], 6);
            Assert.Equal(0.4, between[T(70)], 6);
            var estimatedPast = axis.GetStep(T(145));
            // 145 lies 45 minutes into the 100 to 150 gap, so 100 gets 5 / 50 = 0.1 and 150 gets
            // 0.9.
            Assert.Equal(0.1, estimatedPast[T(100)], 6);
            Assert.Equal(0.9, estimatedPast[T(150)], 6);
            // Minute 45 falls in the gap between the first and second segments, so no weights come
            // back.
            Assert.Empty(axis.GetStep(T(45)));
        }

        [Fact]
        public void SelectionIsRelayedButNullSelectionDataIsNot()
        {
            var shown = new List<SelectionData>();
            IList<string> ids = null;
            SelectionService.Instance.ShowSelection += (s, e) => shown.Add(e.Data);
            SelectionService.Instance.GetSelection += (s, e) => shown.Add(e.Data);
            SelectionService.Instance.GetSelectionIDs += (s, e) => ids = e.Data;

            SelectionService.Instance.OnShowSelection(new SelectionData("C:/results/a.res"));
            // Null data is not relayed, either for show or for get, so shown ends up with one
            // entry.
            SelectionService.Instance.OnShowSelection(null);
            SelectionService.Instance.OnGetSelection(null);
            SelectionService.Instance.OnGetSelectionIDs(new List<string> { "N1", "N2" });

            Assert.Equal("C:/results/a.res", Assert.Single(shown).ID);
            // SelectionData built from an ID alone carries an empty Data map.
            Assert.Empty(shown[0].Data);
            Assert.Equal(new[] { "N1", "N2" }, ids);
        }
    }
}
