/*
 * Resolves table aliases inside DPM rules, which works in place since it returns nothing, and
 * selects the rules for the loaded entry point.
 */
using System.Collections.Generic;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    internal interface ITableAliasResolver
    {
        void ResolveTableAliasesInValidationRules(IEnumerable<IDpmValidationRule> rulesToProcess);
        IEnumerable<IDpmValidationRule> GetRulesForLoadedEntryPoint(IEnumerable<IDpmValidationRule> dpmValidationRules);
    }
}
