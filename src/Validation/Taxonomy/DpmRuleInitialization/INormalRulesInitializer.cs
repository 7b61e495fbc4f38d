/*
 * Returns the DPM rules treated as normal from a sequence; inner and outer explosive rules have
 * initializers of their own.
 */
using EnsureThat;
using System.Collections.Generic;
using Data.Interfaces;
using Validation.Taxonomy.DpmRuleExplosion;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleInitialization
{
    internal interface INormalRulesInitializer
    {
        IEnumerable<IDpmValidationRule> GetNormalRules(IEnumerable<IDpmValidationRule> rules);
    }
}
