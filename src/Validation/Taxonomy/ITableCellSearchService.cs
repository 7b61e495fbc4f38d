/*
 * Finds the table cell that a cell reference points to within a document.
 */
using Data;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    internal interface ITableCellSearchService
    {
        TableCell FindCellByTableCellCode(ITableCellReference cellReference, IRatDocument document);
    }
}
