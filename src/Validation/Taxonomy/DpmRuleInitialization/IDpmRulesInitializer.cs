/*
 * Produces initialized DPM rules for a document, narrowed by a single table to validate. The using
 * alias picks the taxonomy rule interface, since Data declares its own.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;

namespace Validation.Taxonomy.DpmRuleInitialization
{
    internal interface IDpmRulesInitializer
    {
        IEnumerable<IDpmValidationRule> GetInitializedRules(IRatDocument document, ITableReference singleTableToValidate);
    }
}
