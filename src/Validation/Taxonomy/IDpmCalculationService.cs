/*
 * Computes a DPM validation result for one rule against a document, using a table cell search
 * cache.
 */
using Validation.Taxonomy.DpmValidationRule;
using Data;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;

namespace Validation.Taxonomy
{
    internal interface IDpmCalculationService
    {
        DpmValidationResult GetValidationResult(IDpmValidationRule rule, IRatDocument document,ITableCellSearchCache cache);
    }
}
