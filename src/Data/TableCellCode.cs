/*
 * Pairs a table id with a cell code whose first and last parts, split on a space, are read as the
 * row and column codes.
 */
using EnsureThat;
using Common.Helpers;
using System.Linq;
namespace Data
{
    public class TableCellCode
    {
        public TableCellCode(string tableId, string cellCode)
        {
            Ensure.That(tableId, "tableId").IsNotNullOrWhiteSpace();
            Ensure.That(cellCode, "cellCode").IsNotNullOrWhiteSpace();

            TableId = tableId;
            CellCode = cellCode;
        }
        public string TableId { get; }
        public string CellCode { get; }
        /// <summary>
        /// Re-splits CellCode on every access; nothing is cached.
        /// </summary>
        public string RowCode => StringHelper.Split(CellCode, " ").First();
        public string ColumnCode => StringHelper.Split(CellCode, " ").Last();
    }
}
