/*
 * Decides whether a rule applies to a document's tables. A rule scoped to all tables always
 * applies. Otherwise, when a single table is being validated, the rule must name that table. A
 * rule without a precondition is then checked against every table code in the document, while a
 * rule with one is judged only by evaluating it against the non-empty table codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;
using Validation.Taxonomy.DpmValidationRule;
using Validation.Taxonomy.XPath;

namespace Validation.Taxonomy.DpmRuleInitialization
{
	internal sealed class RuleScopeVerificator : IRuleScopeVerificator
	{
		private readonly IExpressionEvaluator _evaluator;
		private readonly Func<IContext> _contextFactory;

		public RuleScopeVerificator(IExpressionEvaluator evaluator, Func<IContext> contextFactory)
		{
			Ensure.That(evaluator, "evaluator").IsNotNull();
			Ensure.That(contextFactory, "contextFactory").IsNotNull();

			_evaluator = evaluator;
			_contextFactory = contextFactory;
		}

		public bool IsRuleValidForTables(IDpmValidationRule rule, IReadOnlyCollection<string> allTableCodes, IReadOnlyCollection<string> nonEmptyTableCodes, ITableReference singleTableToValidate)
		{
			Ensure.That(rule, "rule").IsNotNull();
			Ensure.That(allTableCodes, "allTableCodes").IsNotNull();
			Ensure.That(nonEmptyTableCodes, "nonEmptyTableCodes").IsNotNull();

			if (rule.Expression.Scope.TableAlias == @"All Tables")
			{
				return true;
			}

			if (singleTableToValidate != null && !IsTableFromRule(singleTableToValidate, rule))
			{
				return false;
			}

			if (string.IsNullOrWhiteSpace(rule.Precondition))
			{
				return rule.Tables.All(ruleTable => IsRuleTableConstraintSatisfied(ruleTable, allTableCodes));
			}

			return IsPreconditionSatisfied(rule.Precondition, nonEmptyTableCodes);
		}

		private bool IsTableFromRule(ITableReference table, IDpmValidationRule rule)
		{
			return rule.Tables.Any(ruleTable => IsRuleTableConstraintSatisfied(ruleTable, EnumerableExtensions.Yield(table.TableCode)));
		}

		/// <summary>
		/// Plain entries match by prefix, so "C_01" matches "C_01.00". An entry starting with "!"
		/// has every "!" removed and holds only when no document table contains the rest, so
		/// "!C_02" fails if "C_02.00" is present.
		/// </summary>
		private bool IsRuleTableConstraintSatisfied(string ruleTable, IEnumerable<string> documentTables)
		{
			if (!ruleTable.StartsWith(@"!"))
			{
				return documentTables.Any(table => table.StartsWith(ruleTable));
			}

			string ruleTableCode = ruleTable.Replace(@"!", string.Empty);
			return !documentTables.Any(table => table.Contains(ruleTableCode));
		}

		private bool IsPreconditionSatisfied(string precondition, IEnumerable<string> tableCodes)
		{
			IContext context = _contextFactory();
			// The precondition expression sees the codes under the parameter name tableCodes.
			context.AddParameter("tableCodes", tableCodes);

			return _evaluator.Evaluate<bool>(precondition, context);
		}
	}
}
