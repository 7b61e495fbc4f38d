/*
 * Checks whether a filter expression holds for one cell code on a given axis within a document.
 */
using Data;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    internal interface IFormulaFilterProcessor
    {
        bool IsFilterSatisfied(FormulaExpression filter, TableCellCodeInfo cellCodeToCheck, Axis cellCodeAxis, IRatDocument document);
    }
}
