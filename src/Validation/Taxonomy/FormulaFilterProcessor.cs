/*
 * Checks whether a filter formula holds for one cell code. It clones the filter and fills each
 * cell reference left empty on the given axis with the matching code from cellCodeToCheck. It then
 * loads cell values from the document using a fresh search cache and evaluates the expression.
 * Only a true boolean result counts as satisfied. Variables must be resolved before values are
 * loaded, so the values are read for the filled-in cells.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    internal sealed class FormulaFilterProcessor : IFormulaFilterProcessor
    {
        private readonly IFormulaExpressionCalculationService _formulaExpressionCalculationService;
        private readonly System.Func<ITableCellSearchCache> _cacheFactory;

        public FormulaFilterProcessor(IFormulaExpressionCalculationService formulaExpressionCalculationService, System.Func<ITableCellSearchCache> cacheFactory)
        {
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(formulaExpressionCalculationService, nameof(formulaExpressionCalculationService)), null);
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(cacheFactory, nameof(cacheFactory)), null);

            _formulaExpressionCalculationService  = formulaExpressionCalculationService;
            _cacheFactory                         = cacheFactory;
        }

        public bool IsFilterSatisfied(FormulaExpression filter, TableCellCodeInfo cellCodeToCheck, Data.Axis cellCodeAxis, Data.IRatDocument document)
        {
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(cellCodeToCheck, nameof(cellCodeToCheck)), null);
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(filter, nameof(filter)), null);
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(document, nameof(document)), null);

            // Resolving variables writes cell codes into the references. Without the clone, the
            // shared filter would keep those codes, and later calls would find no empty references
            // to fill.
            FormulaExpression filterExpression = CloneableExtensions.Clone<FormulaExpression>(filter);

            ResolveVariablesInFilter(filterExpression, cellCodeToCheck, cellCodeAxis);
            SetCellReferencesValues(filterExpression, document);

            var result = _formulaExpressionCalculationService.CalculateExpressionResult(filterExpression) as FormulaParser.BooleanValue;

            // A null or non-boolean result counts as not satisfied.
            return result?.Value ?? false;
        }

        private void ResolveVariablesInFilter(FormulaExpression filterExpression, TableCellCodeInfo code, Data.Axis axis)
        {
            var variableCellReferences = GetVariableCellReferences(filterExpression, axis);
            foreach (var reference in variableCellReferences)
            {
                // On the sheet axis the code is looked up by table alias alone; other axes also
                // use the reference's sheet code.
                TableCode codeToGet = axis == Data.Axis.Sheet ?
                                                new TableCode(reference.TableAlias) :
                        new TableCode(reference.TableAlias, reference.Sheet.Code);

                var cellCode = code.GetCellCode(codeToGet);
                reference.SetCellCode(TableCellReferenceCode.Create(cellCode), axis);
            }
        }

        private IEnumerable<ITableCellReference> GetVariableCellReferences(FormulaExpression expression, Data.Axis axis)
        {
            // Only references whose code on this axis is Empty are variables, and references that
            // already have a code stay unchanged.
            return expression.GetCellReferences().Where(c => c.GetCellCode(axis) == TableCellReferenceCode.Empty);
        }

        private void SetCellReferencesValues(FormulaExpression filterExpression, Data.IRatDocument document)
        {
            // Each evaluation gets a new cache from the factory, so cached cell searches are not
            // shared between filter checks.
            _formulaExpressionCalculationService.SetCellReferencesValues(filterExpression, true, document, _cacheFactory());
        }
    }
}
