using System.Threading;
using Data.Interfaces;

namespace Data
{
    /// <remarks>
    /// In a standard rendered table (e.g. built from RTS templates) the table cell data is always supposed to
    /// have a data tag as its tagging mechanism is used by type and instance toggling. On the other
    /// hand, in a fixed format table the table cell data needs a data tag only if it can be tagged
    /// and untagged (i.e. if it contains a tag name) unlike the standard rendered case. To keep things simple and uniform on
    /// the absence of data tags in case of table cell data, ITableCellData.UniqueId property is used instead of
    /// the ITableCellData.DataTag. However, when a fixed format table is supposed to toggle types and instances on table cell
    /// data which has UniqueId but no DataTag then the UniqueId (which is of type long) of the table cell data is converted
    /// to a string and assigned to the DataTag property. This operation can be done safely without worrying about
    /// collision with data tags of other table cell data within a single document as the resulting DataTag string comes
    /// from the UniqueId of type Long. There cannot be two different UniqueId which, when converted to strings, they can
    /// be the same
    /// </remarks>
    public static class FixedFormatIdGenerator
    {
        /// <summary>
        /// Shared by all documents in the process; ids start at 1 and only grow.
        /// </summary>
        private static long _idSeed;

        /// <summary>
        /// Interlocked keeps ids unique when cells are created from several threads at once.
        /// </summary>
        public static long GenerateTableCellDataId()
        {
            return Interlocked.Increment(ref _idSeed);
        }

        /// <summary>
        /// Multi-dimensional tables get a fresh id because the cell's UniqueId alone is not used
        /// there, unless the Z axis is a single fixed header cell.
        /// </summary>
        public static string GenerateTagId(ITableCellData cellData, ITableLayoutDefinition tableDefinition)
        {
            if (tableDefinition.IsMultiDimensional && !HasSingleFixedZDimenionsWithOneHeaderCell(tableDefinition))
                return GenerateTableCellDataId().ToString();

            return cellData.UniqueId.ToString();
        }

        /// <summary>
        /// True only for a non-typed sheet whose Z axis has exactly one entry holding one cell.
        /// </summary>
        private static bool HasSingleFixedZDimenionsWithOneHeaderCell(ITableLayoutDefinition tableDefinition)
        {
            return !tableDefinition.IsTypedSheet && tableDefinition.ZAxis.Count == 1 && tableDefinition.ZAxis[0].CellCount == 1;
        }
    }
}
