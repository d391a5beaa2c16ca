using System.Collections.Generic;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    /// <summary>
    /// Ordered segments of the merged timeline.
    /// </summary>
    public class ComplexTimeAxis : List<TimeAxisSegment>
    {
        /// <summary>
        /// Collapses neighbours that overlap; pose stays put after a removal because the widened
        /// segment may now overlap the next one.
        /// </summary>
        public void Merge()
        {
            int pose = 0;
            while (pose< Count-1)
            {
                if (this[pose].MergeWithCompare(this[pose + 1]) == 0)
                {
                    RemoveAt(pose + 1);
                    continue;
                }
                pose ++;
            }
        }
    }
}
