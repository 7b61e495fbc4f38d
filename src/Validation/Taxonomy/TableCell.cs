/*
 * Immutable pairing of a cell id with its value type and value, built by the table cell search;
 * the constructor rejects a blank id and a null type or value.
 */
using EnsureThat;

namespace Validation.Taxonomy
{
    internal sealed class TableCell
    {
        public string Id { get; }
        public TableCellValueType Type { get; }
        public ITableCellValue Value { get; }

        public TableCell(string id, TableCellValueType type, ITableCellValue value)
        {
            Ensure.That(id).IsNotNullOrWhiteSpace();
            Ensure.That(type).IsNotNull();
            Ensure.That(value).IsNotNull();

            Id = id;
            Type = type;
            Value = value;
        }
    }
}
