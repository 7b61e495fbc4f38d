/*
 * Holds one chunk's index, its item span (start included, end excluded) and a settable connection,
 * and splits that span into consecutive groups.
 */
using HFM.DataConnections;
using System;
using System.Collections.Generic;

namespace HFM.HFM_11._1._2._3
{
    internal sealed class HfmChunkInfo
    {
        public HfmChunkInfo(int index, int startItemIndex, int endItemIndex)
        {
            Index = index;
            StartItemIndex = startItemIndex;
            EndItemIndex = endItemIndex;
        }

        public int Index { get; }

        public int StartItemIndex { get; }

        public int EndItemIndex { get; }

        public HFMConnectionBase Connection { get; set; }

        public IEnumerable<Range> GetGroupRanges(int groupSize)
        {
            var itemIndex = StartItemIndex;

            while (itemIndex < EndItemIndex)
            {
                // Example: start 0, end 10, groupSize 4 yields groups at 0, 4 and 8 with counts 4,
                // 4 and 2, so the last group is trimmed to what remains.
                var count = Math.Min(groupSize, EndItemIndex - itemIndex);
                yield return new Range(itemIndex, count);
                itemIndex = itemIndex + groupSize;
            }
        }
    }
}
