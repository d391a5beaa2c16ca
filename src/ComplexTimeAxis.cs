using System.Collections.Generic;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    /// <summary>
    /// Ordered segments of the merged timeline.
    /// </summary>
    public class ComplexTimeAxis : List<TimeAxisSegment>
    {
        /// <summary>
        /// Collapses neighbours that overlap; index stays put after a removal because the widened
        /// segment may now overlap the next one.
        /// </summary>
        public void Merge()
        {
            int index = 0;
            while (index< Count-1)
            {
                if (this[index].MergeWithCompare(this[index + 1]) == 0)
                {
                    RemoveAt(index + 1);
                    continue;
                }
                index ++;
            }
        }
    }
}
