/*
 * Orders tables by integer index and, for equal indexes, by the ZAxisIndex string. TableCellOrder
 * builds its cell ordering on this comparison.
 */
using System;

namespace GalveRia.TaggingInfrastructure
{
    public class TableOrder : IComparable<TableOrder>, IComparable
    {
        public TableOrder(int tableIndex, string zAxisIndex)
        {
            TableIndex = tableIndex;
            ZAxisIndex = zAxisIndex;
        }

        public int TableIndex { get; private set; }

        public string ZAxisIndex { get; private set; }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo((TableOrder)obj);
        }

        public int CompareTo(TableOrder other)
        {
            int tableIndexComparison = TableIndex.CompareTo(other.TableIndex);
            if (tableIndexComparison != 0)
            {
                return tableIndexComparison;
            }

            // string.Compare is culture-sensitive and ranks null before any string. For example,
            // index 3 with z-axis "a" sorts before index 3 with "b".
            return string.Compare(ZAxisIndex, other.ZAxisIndex);
        }
    }
}
