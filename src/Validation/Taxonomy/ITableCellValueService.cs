/*
 * Gets a cell value by anchor ID and type from a document, or a default value for a type.
 */
using Data;

namespace Validation.Taxonomy
{
    internal interface ITableCellValueService
    {
        ITableCellValue GetCellValue(string anchorId, TableCellValueType type, IRatDocument document);
        ITableCellValue GetDefaultValue(TableCellValueType type);
    }
}
