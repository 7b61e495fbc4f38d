/*
 * Typed table cell value with its raw string and an expression-string form.
 */
using Validation.Taxonomy.FormulaParser;

namespace Validation.Taxonomy
{
    internal interface ITableCellValue
    {
        string Value { get; }
        TableCellValueType Type { get; }

        string ToExpresionString();
    }
}
