/*
 * Represents an empty cell as a fallback value plus a value type, which expressions render as the
 * empty keyword wrapping that value.
 */
using EnsureThat;
using Data.Enums;

namespace Validation.Taxonomy
{
    internal sealed class TableCellEmptyValue : ITableCellValue
    {
        public const string EmptyValueString = "empty";

        public TableCellEmptyValue(string fallbackValue, TableCellValueType type)
        {
            Ensure.That(fallbackValue, "fallbackValue")
                .IsNotNull();

            Ensure.That(type, "type")
                .IsNotNull();

            Value = fallbackValue;
            Type = type;
        }

        public string Value  { get; }
        public TableCellValueType Type { get; }

        public string ToExpresionString()
        {
            // For MissingInDocument this produces "empty{0}".
            return EmptyValueString + "{" + Value + "}";
        }

        /// <summary>
        /// Shared instance whose fallback is the numeric value 0, typed as a monetary item.
        /// </summary>
        public static readonly TableCellEmptyValue MissingInDocument =
            new TableCellEmptyValue("0", new TableCellValueType(DataType.Numeric, "xbrli:monetaryItemType"));
    }
}
