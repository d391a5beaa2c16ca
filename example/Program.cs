/*
 * Builds a small result tree, an animation over two time axes, a selection and a pick request,
 * then drives each through its public calls and prints what comes back. The tree part adds a
 * folder and files under a root, reorders one file and switches the base path that file paths are
 * kept relative to. The animation part registers axes for two views, runs, steps through every
 * merged step, stops, then re-registers so one file drops out. The step handler prints per-file
 * weights through Times. The last two parts raise a selection and invoke a pick callback directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;
using LANNOLOR.ResultPresenter.ResultTocControl.Interface;
using LANNOLOR.ResultPresenter.ResultTocControl.Interface.TreeNodeData;

namespace Example
{
    /// <summary>
    /// Runs each job of the library once on small input built here and prints what it returns.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Formats a weight map as "HH:mm x weight" entries in time order. It keeps null, which the
        /// tests show for a step outside the range, apart from an empty map, which they show for a
        /// file with no time at that step.
        /// </summary>
        private static string Times(IDictionary<DateTime, double> weights)
        {
            if (weights == null) return "null";
            if (weights.Count == 0) return "(empty)";
            return string.Join(", ", weights.OrderBy(w => w.Key).Select(w => w.Key.ToString("HH:mm") + " x " + w.Value.ToString("0.##")));
        }

        /// <summary>
        /// Returns minute offsets on one fixed day, both ends included and a positive spacing
        /// expected; Every(0, 60, 15) gives 00:00, 00:15, 00:30, 00:45 and 01:00.
        /// </summary>
        private static List<DateTime> Every(int fromMinute, int toMinute, int spacing)
        {
            var day = new DateTime(2026, 1, 1);
            var times = new List<DateTime>();
            for (var m = fromMinute; m <= toMinute; m += spacing) times.Add(day.AddMinutes(m));
            return times;
        }

        public static void Main()
        {
            // Table of contents, reorder, file paths.
            var root = new TsTocRootNode();
            var folder = new TsFolderNode("run1");
            var a = new TsFileNode("C:/results/run1/a.res");
            var b = new TsFileNode("C:/results/run1/b.res", "second file");
            var c = new TsFileNode("C:/results/c.res");
            root.Add(folder);
            folder.Add(a);
            folder.Add(b);
            root.Add(c);
            // The listing goes depth first in child order, so this prints a.res, b.res, c.res.
            Console.WriteLine("files: " + string.Join(", ", root.GetAllTsFileNodes().Select(n => n.Name)));
            // The operands are evaluated left to right, so b moves to the front of its folder
            // first and reports -1; the listing after it already shows b.res, a.res, c.res.
            Console.WriteLine("b moved by " + b.Move2End(true) + ": " + string.Join(", ", root.GetAllTsFileNodes().Select(n => n.Name)));
            try
            {
                // A folder only takes files, so this throws and nothing is added.
                folder.Add(new TsFolderNode("inner"));
            }
            catch (InvalidOperationException)
            {
                Console.WriteLine("a folder in a folder is refused");
            }
            // With the base set, FilePath becomes the part below it, here run1/a.res.
            a.FilePathBase = @"C:\results";
            Console.WriteLine("a under C:\\results: " + a.FilePath);
            // The relative part is kept and only the base is swapped, so Description now starts
            // with D:\archive.
            a.FilePathBase = @"D:\archive";
            Console.WriteLine("a under D:\\archive: " + a.Description + ", source id is node id: " + (a.FileProperties.SourceId == a.Id));

            // Animation over two files, view 1 shows both, view 2 shows b.
            var service = new AnimateService();
            service.AnimationAxesChanged += (s, e) => Console.WriteLine("axes changed, steps: " + service.StepsCount);
            service.AnimationStateChanged += (s, e) => Console.WriteLine("state: " + e.Data);
            service.TimeStepMoved += (s, e) =>
            {
                Console.WriteLine("step " + e.Data.StepNo1 + " at " + e.Data.Axes.GetBaseStepDatetime(e.Data.StepNo1).ToString("HH:mm")
                    + ": a.res " + Times(e.Data.GetCurrentStepTime("a.res")) + "; b.res " + Times(e.Data.GetCurrentStepTime("b.res")));
                // OnStepMoved returns true only when a handler sets Succeeded; without this line
                // every step would report false.
                e.Data.Succeeded = true;
            };
            var axisA = new TsTimeAxis { Every(0, 60, 15) };
            var axisB = new TsTimeAxis { Every(30, 90, 20) };
            // Axis a spans minutes 0 to 60 and b spans 30 to 90; they overlap, so the merged range
            // 0 to 90 gets the a times plus 75 and 90, which announces 7 steps.
            service.OnUpdateAxes(new Dictionary<string, TsTimeAxis> { { "a.res", axisA }, { "b.res", axisB } }, 1);
            // b is already held by view 1, so this adds no file and announces nothing.
            service.OnUpdateAxes(new Dictionary<string, TsTimeAxis> { { "b.res", axisB } }, 2);
            service.OnAnimationStateChanged(AnimateState.Run);
            // At step 4 (00:45), a.res gets 00:45 x 1 and b.res gets 00:30 x 0.25 and 00:50 x
            // 0.75. At step 6 (01:15), a.res is empty and b.res gets 01:10 x 0.75 and 01:30 x
            // 0.25.
            for (var step = 1; step <= service.StepsCount; step++) service.OnStepMoved(step);
            // Step 8 lies past the 7 steps, so no handler runs and the call returns false.
            Console.WriteLine("step " + (service.StepsCount + 1) + " accepted: " + service.OnStepMoved(service.StepsCount + 1));
            service.OnAnimationStateChanged(AnimateState.Stop);
            Console.WriteLine("animated after stop: " + service.IsAnimated);
            // View 1 now drops a.res, and no other view holds it, so the steps fall to b's 4 times
            // and a change is announced.
            service.OnUpdateAxes(new Dictionary<string, TsTimeAxis> { { "b.res", axisB } }, 1);
            Console.WriteLine("animated files: " + string.Join(", ", service.AnimatedFiles));

            // Selection relay.
            SelectionService.Instance.ShowSelection += (s, e) => Console.WriteLine("show selection of " + e.Data.ID + ": "
                + string.Join("; ", e.Data.Data.Select(p => p.Key + " = " + string.Join(", ", p.Value))));
            // a.FilePath is the relative form at this point, so that is the ID the handler prints.
            SelectionService.Instance.OnShowSelection(new SelectionData(a.FilePath,
                new Dictionary<NetElementType, IList<string>> { { default(NetElementType), new List<string> { "N1", "N7" } } }));

            // A pick request whose callback receives the picked ids.
            var pick = new PickTsIdFromMapArg { TsFile = a.FileProperties };
            pick.PickedCallback = ids =>
            {
                Console.WriteLine("picked " + ids.Count + " ids from " + pick.TsFile.FilePath);
                return true;
            };
            // The callback is invoked directly here with two empty ids, so it prints a count of 2,
            // and its true result is discarded.
            pick.PickedCallback(new List<TsDataId> { new TsDataId(), new TsDataId() });
        }
    }
}
