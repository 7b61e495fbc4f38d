/*
 * Creates the default table cell value for a given value type.
 */
using EnsureThat;

namespace Validation.Taxonomy
{
    internal interface ITableCellEmptyValueFactory
    {
        ITableCellValue CreateDefaultValue(TableCellValueType type);
    }
}
