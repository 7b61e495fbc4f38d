/*
 * Fills cell reference values into a formula expression, optionally treating missing cell
 * references as zero and using a search cache. It then calculates the expression's value.
 */
using System.Collections.Generic;
using Data;
using Validation.Taxonomy.DpmValidationRule;
using Validation.Taxonomy.FormulaParser;

namespace Validation.Taxonomy
{
    internal interface IFormulaExpressionCalculationService
    {
        IReadOnlyCollection<string> SetCellReferencesValues(FormulaExpression expression,
            bool shouldTreatMissingCellReferenceAsZero, IRatDocument document, ITableCellSearchCache cache);
        IValueElement CalculateExpressionResult(FormulaExpression expression);
    }
}
