/*
 * A start index and count selecting a slice of a connection's item list.
 */
namespace HFM.HFM_11._1._2._3
{
    internal sealed class Range
    {
        public Range(int startIndex, int count)
        {
            StartIndex = startIndex;
            Count = count;
        }

        public int StartIndex { get; }

        public int Count { get; }
    }
}
