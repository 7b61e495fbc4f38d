/*
 * Reference to a table cell through row, column and sheet codes. It also holds the cell's value
 * and tracks whether its table alias has been resolved.
 */
using Data;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal interface ITableCellReference : ITableElementReference, ITableCellReferenceContainer
    {
        string TableCellCode { get; }

        TableCellReferenceCode Row { get; set; }

        TableCellReferenceCode Column { get; set; }

        TableCellReferenceCode Sheet { get; set; }

        /// <summary>
        /// Reads or writes a cell code chosen by axis rather than by a named property.
        /// </summary>
        TableCellReferenceCode GetCellCode(Axis axis);

        void SetCellCode(TableCellReferenceCode code, Axis axis);

        ITableCellValue Value { get; set; }

        /// <summary>
        /// Resolving sets the alias from a full table code, and the next member marks the alias as
        /// unresolved.
        /// </summary>
        void ResolveTableAlias(string fullTableCode);

        void MarkTableAliasAsNotResolved();
    }
}
