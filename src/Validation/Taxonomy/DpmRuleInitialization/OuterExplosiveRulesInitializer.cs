/*
 * Takes the rules whose expression needs outer explosion, clones them, and hands each clone to the
 * rule exploder, optionally limited to one table. Every rule the exploder yields is then checked
 * for inner explosion, and those needing it are cloned with their inner parts exploded. The
 * exploding runs in parallel and collects into a ConcurrentBag, so the result order does not
 * follow the input order.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EnsureThat;
using Common.Extensions;
using Data.Interfaces;
using Validation.Taxonomy.DpmRuleExplosion;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleInitialization
{
	internal sealed class OuterExplosiveRulesInitializer : IOuterExplosiveRulesInitializer
	{
		private readonly IDpmValidationRuleFactory _dpmValidationRuleFactory;
		private readonly IRuleExploder _ruleExploder;
		private readonly IExpressionInnerPartsExploder _expressionInnerPartsExploder;

		public OuterExplosiveRulesInitializer(IDpmValidationRuleFactory dpmValidationRuleFactory, IRuleExploder ruleExploder, IExpressionInnerPartsExploder expressionInnerPartsExploder)
		{
			Ensure.That(dpmValidationRuleFactory, "dpmValidationRuleFactory").IsNotNull();
			Ensure.That(ruleExploder, "ruleExploder").IsNotNull();
			Ensure.That(expressionInnerPartsExploder, "expressionInnerPartsExploder").IsNotNull();

			_dpmValidationRuleFactory = dpmValidationRuleFactory;
			_ruleExploder = ruleExploder;
			_expressionInnerPartsExploder = expressionInnerPartsExploder;
		}

		public IEnumerable<IDpmValidationRule> GetExplodedRules(IEnumerable<IDpmValidationRule> rules, ITableReference singleTableToValidate)
		{
			Ensure.That(rules, "rules").IsNotNull();

			// Cloning first means the exploder works on copies rather than the caller's rule
			// objects; the query stays lazy until the parallel loop in ExplodeRules enumerates it.
			IEnumerable<IDpmValidationRule> explodeRules = rules.Where(r => r.Expression.DoesRequireExplosion).Select(CloneRule);

			return ExplodeRules(explodeRules, singleTableToValidate);
		}

		private IEnumerable<IDpmValidationRule> ExplodeRules(IEnumerable<IDpmValidationRule> explodeRules, ITableReference table)
		{
			var result = new ConcurrentBag<IDpmValidationRule>();

			// The limiting table is set on the shared exploder before the parallel loop starts, so
			// every concurrent Explode call uses the same value; null passes through when no
			// single table is given.
			_ruleExploder.ExplosionLimitationTable = table;

			Parallel.ForEach(explodeRules, ruleToExplode =>
			{
				result.AddRange(_ruleExploder.Explode(ruleToExplode).Select(ProcessRuleForInnerExplosion));
			});

			return result;
		}

		private IDpmValidationRule ProcessRuleForInnerExplosion(IDpmValidationRule rule)
		{
			return rule.Expression.DoesRequireInnerExplosion ? CloneRule(rule, _expressionInnerPartsExploder.Explode(rule.Expression)) : rule;
		}

		private IDpmValidationRule CloneRule(IDpmValidationRule rule)
		{
			return _dpmValidationRuleFactory.Clone(rule);
		}

		private IDpmValidationRule CloneRule(IDpmValidationRule rule, FormulaExpression expression)
		{
			return _dpmValidationRuleFactory.Clone(rule, expression);
		}
	}
}
