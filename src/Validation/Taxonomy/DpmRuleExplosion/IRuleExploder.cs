/*
 * Explodes one DPM rule into a sequence of rules, with a settable table that limits the explosion.
 */
using System.Collections.Generic;
using Data.Interfaces;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal interface IRuleExploder
    {
        ITableReference ExplosionLimitationTable { get; set; }
        IEnumerable<IDpmValidationRule> Explode(IDpmValidationRule rule);
    }
}
