/*
 * Maps a sequence of DPM rules to the rules produced by inner explosion.
 */
using System.Collections.Generic;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleInitialization
{
    internal interface IInnerExplosiveRulesInitializer
    {
        IEnumerable<IDpmValidationRule> GetExplodedRules(IEnumerable<IDpmValidationRule> rules);
    }
}
