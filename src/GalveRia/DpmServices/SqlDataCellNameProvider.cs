/*
 * Turns a pair of row and column positions into a readable cell label by indexing two name lists
 * fixed at construction, e.g. positions 0 and 2 over rows ["r1"] and columns ["a","b","c"] give
 * "Row = r1, Column = c".
 */
using System.Collections.Generic;

namespace GalveRia.DpmServices
{
    internal sealed class SqlDataCellNameProvider : IDataCellNameProvider
    {
        private readonly IReadOnlyList<string> _rowNames;
        private readonly IReadOnlyList<string> _columnNames;

        public SqlDataCellNameProvider(IReadOnlyList<string> rowNames, IReadOnlyList<string> columnNames)
        {
            _rowNames = rowNames;
            _columnNames = columnNames;
        }

        public string GetName(int yIndex, int xIndex)
        {
            var rowName = _rowNames[yIndex];
            var columnName = _columnNames[xIndex];

            return $"Row = {rowName}, Column = {columnName}";
        }
    }
}
