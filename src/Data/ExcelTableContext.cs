using System.Linq;
using EnsureThat;
using Common;
using Common.Helpers;
using Data.Interfaces;
using Data.Extensions;

namespace Data
{
    public sealed class ExcelTableContext
    {
        private readonly bool _isReport;
        private readonly int _columnCountPerDimensionItem;

        /// <summary>
        /// One dimension item takes 2 columns when dimension names are shown, or 1 when they are
        /// not.
        /// </summary>
        public ExcelTableContext(ITableEditor table, string sheetName, bool isReport, bool shouldUseDimensionNames)
        {
            Ensure.That(table, nameof(table)).IsNotNull();
            Ensure.That(sheetName, nameof(sheetName)).IsNotNullOrWhiteSpace();

            Reference = table.Reference;
            Definition = table.Definition;
            SheetName = sheetName;
            TableNameForToc = table.Reference.Name;
            _columnCountPerDimensionItem = shouldUseDimensionNames ? 2 : 1;
            _isReport = isReport;
            // Both start indexes are fixed at construction, so later changes to the table are not
            // reflected.
            ColumnStartIndex = CalculateColumnStartIndex(table);
            RowStartIndex = CalculateRowStartIndex(table, isReport);
        }

        public ITableReference Reference { get; }

        public ITableLayoutDefinition Definition { get; }

        public string SheetName { get; }

        /// <summary>
        /// This may not be the same as the table's Reference.Name when we're dealing with a sub-table
        /// and ListTablesOnlyOnce is false, in which case we need to use the whole title.
        /// </summary>
        public string TableNameForToc { get; }

        /// <summary>
        /// 0-based index
        /// </summary>
        public int ColumnStartIndex { get; }

        /// <summary>
        /// 0-based index
        /// </summary>
        public int RowStartIndex { get; }

        /// <summary>
        /// Gets named range name or data cell address.
        /// </summary>
        public string GetExcelCellCode(ITableDataCellItem cell)
        {
            // When producing a document, data cells are represented by a colon-separated start+end address such as "C24:C24".
            // For named ranges, it is just the name.
            return _isReport
                ? ExcelHelper.GetCellName(RowStartIndex + cell.CellData.Y, ColumnStartIndex + cell.CellData.X)
                : cell.GetNamedRangeValue();
        }
        /// <summary>
        /// Column positions are the actual start values used in the table configuration.
        /// There is always an extra 2 columns because no matter the table layout, all tables
        /// Have the first column of column dimension headers above the first column of row header
        /// and second column of actual data.
        /// </summary>
        private int CalculateColumnStartIndex(ITableEditor table)
        {
            // All tables have 2 columns, therefore we start with the addition of the 2 first columns.
            var columnStartIndex = 2;

            // Example: typed rows with 3 dimension headers, names shown, and 1 Y constraint gives
            // 3*2-1+1 = 5, so the start index is 7. Untyped tables always start at 2.
            columnStartIndex += GetTableExtraColumnCount(table);

            return columnStartIndex;
        }

        private int GetTableExtraColumnCount(ITableEditor table)
        {
            return !table.Definition.IsTypedRows
                ? 0
                : GetVariableRowTableExtraColumnCount(table);
        }

        private int GetVariableRowTableExtraColumnCount(ITableEditor table)
        {
            // The -1 is applied before the Y constraint count is added. With no header ids this
            // gives -1.
            return table.TypedDimensionHeaderIds.Count * _columnCountPerDimensionItem - 1
                   + table.Definition.GetExplicitDimensionConstraintValuesByType(Axis.Y).Keys.Count();
        }

        /// <summary>
        /// Results: typed report 4+2=6, typed non-report 5+2=7, untyped report or non-report 5+1=6.
        /// </summary>
        private static int CalculateRowStartIndex(ITableEditor table, bool isReport)
        {
            //Rows positions are the actual start values used in the table configuration.
            //Have FOUR row at the top that is used for rowCodeRow,  RowNameRow, ColumnCodeRow, ColumnNameRow, using 0-based indexing in ToC.
            //in Gen document, there is an extra TableNumberRow, so 5 rows.
            //also in Variable-Row Layout, there is an extra row that defines Dimension 3 and others, so 5 or 6 rows.
            //do all calculations in regard to 1 based indexing with that started value
            var rowStartIndex = table.Definition.IsTypedRows & isReport
                ? 4
                : 5;

            // Typed rows add one more row than untyped ones, on top of the base set above.
            rowStartIndex += (!table.Definition.IsTypedRows)
                    ? 1
                    : 2;

            return rowStartIndex;
        }
    }
}
