/*
 * Orders table cells first by their table's order and then by OrderXY. The non-generic CompareTo
 * casts its argument, so only TableCellOrder instances can be compared.
 */
using System;

namespace GalveRia.TaggingInfrastructure
{
    public class TableCellOrder : IComparable<TableCellOrder>, IComparable
    {
        public TableCellOrder(TableOrder tableIndex, int orderXY)
        {
            TableOrder = tableIndex;
            OrderXY = orderXY;
        }

        public TableOrder TableOrder { get; private set; }

        public int OrderXY { get; private set; }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo((TableCellOrder)obj);
        }

        public int CompareTo(TableCellOrder other)
        {
            // Example: cells in tables with indexes 1 and 2 compare by table alone, whatever their
            // OrderXY; only within the same table does OrderXY decide.
            int tableOrderComparison = TableOrder.CompareTo(other.TableOrder);
            if (tableOrderComparison != 0)
            {
                return tableOrderComparison;
            }

            return OrderXY.CompareTo(other.OrderXY);
        }
    }
}
