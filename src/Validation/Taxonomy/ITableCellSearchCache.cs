using Data;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    /// <summary>
    /// Finds the table cell a cell reference points to, remembering cells already found.
    /// </summary>
    internal interface ITableCellSearchCache
    {
        TableCell FindCellByTableCellCode(ITableCellReference cellReference, IRatDocument document);
    }
}
