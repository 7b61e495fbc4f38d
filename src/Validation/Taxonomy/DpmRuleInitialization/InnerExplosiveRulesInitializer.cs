/*
 * Selects the rules whose expression needs inner explosion but not outer explosion, and returns a
 * copy of each with its expression's inner parts exploded. The factory clones each rule with the
 * new expression, so the input rules are left as they were. Rules needing outer explosion are left
 * to the outer initializer, which applies inner explosion itself after exploding.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Validation.Taxonomy.DpmRuleExplosion;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleInitialization
{
	internal sealed class InnerExplosiveRulesInitializer : IInnerExplosiveRulesInitializer
	{
		private readonly IDpmValidationRuleFactory _dpmValidationRuleFactory;
		private readonly IExpressionInnerPartsExploder _expressionInnerPartsExploder;

		public InnerExplosiveRulesInitializer(IDpmValidationRuleFactory dpmValidationRuleFactory, IExpressionInnerPartsExploder expressionInnerPartsExploder)
		{
			Ensure.That(dpmValidationRuleFactory, "dpmValidationRuleFactory").IsNotNull();
			Ensure.That(expressionInnerPartsExploder, "expressionInnerPartsExploder").IsNotNull();

			_dpmValidationRuleFactory = dpmValidationRuleFactory;
			_expressionInnerPartsExploder = expressionInnerPartsExploder;
		}

		public IEnumerable<IDpmValidationRule> GetExplodedRules(IEnumerable<IDpmValidationRule> rules)
		{
			Ensure.That(rules, "rules").IsNotNull();

			// The query is deferred: filtering, exploding and cloning run each time the result is
			// enumerated, so enumerating it twice makes fresh clones.
			return rules.Where(ShouldExplodeRule).Select(ExplodeRule);
		}

		private bool ShouldExplodeRule(IDpmValidationRule rule)
		{
			return !rule.Expression.DoesRequireExplosion && rule.Expression.DoesRequireInnerExplosion;
		}

		private IDpmValidationRule ExplodeRule(IDpmValidationRule rule)
		{
			return CloneRule(rule, _expressionInnerPartsExploder.Explode(rule.Expression));
		}

		private IDpmValidationRule CloneRule(IDpmValidationRule rule, FormulaExpression expression)
		{
			return _dpmValidationRuleFactory.Clone(rule, expression);
		}
	}
}
