/*
 * Presents one SQL result row as an IVariableRowContext. The row key is split into dimension
 * values, and these are followed by the data cell values. Column indexes are measured from the
 * start column, dimensions first and cells after them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Data;
using GalveRia.Properties;

namespace GalveRia.DpmServices.Models
{
    public sealed class SqlContext : IVariableRowContext
    {
        private readonly int _startColumn;
        private readonly IReadOnlyList<string> _cellValues;
        private readonly IReadOnlyList<string> _dimensionValues;
        /// <summary>
        /// Splits only on commas followed by a non-whitespace character. For example, "a,b, c"
        /// yields "a" and "b, c".
        /// </summary>
        private static readonly Regex SplitRegex = new Regex(",(?=\\S)", RegexOptions.Compiled);

        public SqlContext(string row, IReadOnlyList<string> cellValues, int startColumn)
        {
            _startColumn = startColumn;
            _cellValues = cellValues;
            _dimensionValues = SplitRegex.Split(row);
        }

        public bool ShouldUseDimensionNames { get; }

        /// <summary>
        /// For example, with startColumn 2 and two dimension values, column 3 gives offset 1 and
        /// returns the second dimension. Column 5 gives offset 3, which is index 1 into the cell
        /// values.
        /// </summary>
        public string TryGetCellValue(int columnIndex)
        {
            if (columnIndex - _startColumn < _dimensionValues.Count)
            {
                return _dimensionValues[columnIndex - _startColumn];
            }

            var index = columnIndex - _startColumn - _dimensionValues.Count;
            return _cellValues[index];
        }

        /// <summary>
        /// The index range is ignored, and all cell values are returned.
        /// </summary>
        public IReadOnlyList<string> GetAllRowCells(int startColumnIndex, int endColumnIndex) => _cellValues;

        /// <summary>
        /// The optional index part uses columnIndex plus one, not the offset from the start column,
        /// and the value part comes from TryGetCellValue.
        /// </summary>
        public string GetCellName(int columnIndex) =>
            string.Format(
                Resources.SqlContextDimensionCellName,
                _dimensionValues.Any()
                    ? string.Format(Resources.SqlContextDimensionIndexName, ToOneBased(columnIndex))
                    : string.Empty,
                TryGetCellValue(columnIndex));

        public TablesImportRowValidationData CreateDimensionValidationData(string cellReference, string validationMessage) =>
            new TablesImportRowSqlDimensionValidationData(cellReference, validationMessage);

        private static int ToOneBased(int i) => i + 1;
    }
}
