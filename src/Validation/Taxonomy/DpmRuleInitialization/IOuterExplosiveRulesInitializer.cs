/*
 * Explodes DPM rules at the outer level, given a single table to validate. The using alias picks
 * the taxonomy rule interface over the one in Data.
 */
using Data;
using Data.Interfaces;
using System.Collections.Generic;
using Validation.Taxonomy.DpmRuleExplosion;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;

namespace Validation.Taxonomy.DpmRuleInitialization
{
    internal interface IOuterExplosiveRulesInitializer
    {
        IEnumerable<IDpmValidationRule> GetExplodedRules(IEnumerable<IDpmValidationRule> rules, ITableReference singleTableToValidate);
    }
}
