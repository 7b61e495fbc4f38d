/*
 * Filters a sequence of DPM rules against a document. The using alias picks the taxonomy rule
 * interface over the one in Data.
 */
using Data;
using System.Collections.Generic;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;

namespace Validation.Taxonomy.DpmRuleInitialization
{
    internal interface IExcludedRulesFilter
    {
        IEnumerable<IDpmValidationRule> Filter(IEnumerable<IDpmValidationRule> rules, IRatDocument document);
    }
}
