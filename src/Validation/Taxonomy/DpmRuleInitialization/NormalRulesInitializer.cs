/*
 * Returns clones of the rules whose expression needs neither outer nor inner explosion; together
 * with the two explosive initializers, this covers every combination of the two flags exactly
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleInitialization
{
	internal sealed class NormalRulesInitializer : INormalRulesInitializer
	{
		private readonly IDpmValidationRuleFactory _dpmValidationRuleFactory;

		public NormalRulesInitializer(IDpmValidationRuleFactory dpmValidationRuleFactory)
		{
			Ensure.That(dpmValidationRuleFactory, "dpmValidationRuleFactory").IsNotNull();

			_dpmValidationRuleFactory = dpmValidationRuleFactory;
		}

		public IEnumerable<IDpmValidationRule> GetNormalRules(IEnumerable<IDpmValidationRule> rules)
		{
			Ensure.That(rules, "rules").IsNotNull();

			// The query is lazy, so each enumeration clones the matching rules again.
			return rules.Where(r => !r.Expression.DoesRequireExplosion && !r.Expression.DoesRequireInnerExplosion).Select(CloneRule);
		}

		private IDpmValidationRule CloneRule(IDpmValidationRule rule)
		{
			return _dpmValidationRuleFactory.Clone(rule);
		}
	}
}
