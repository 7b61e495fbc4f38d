/*
 * Drops validation rules that a document's table-rule exclusion list marks as excluded. A factory
 * turns the list string into a resolver, and each rule is kept or skipped by asking that resolver
 * about its ValidationId.
 */
using EnsureThat;
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;
using Validation.Contracts;

namespace Validation.Taxonomy.DpmRuleInitialization
{
	internal sealed class ExcludedRulesFilter : IExcludedRulesFilter
	{
		/// <summary>
		/// Turns an exclusion list string into a resolver; the constructor rejects a null factory.
		/// </summary>
		private readonly Func<string, IExcludedRuleResolver> _excludedRuleResolverFactory;

		public ExcludedRulesFilter(Func<string, IExcludedRuleResolver> excludedRuleResolverFactory)
		{
			Ensure.That(excludedRuleResolverFactory, "excludedRuleResolverFactory").IsNotNull();

			_excludedRuleResolverFactory = excludedRuleResolverFactory;
		}

		/// <summary>
		/// Rules are filtered lazily; the resolver is built once per call from the document's
		/// exclusion list.
		/// </summary>
		public IEnumerable<IDpmValidationRule> Filter(IEnumerable<IDpmValidationRule> rules, IRatDocument document)
		{
			// Filter is not an iterator method, so a null argument fails at the call itself, not
			// when results are enumerated.
			Ensure.That(rules, "rules").IsNotNull();
			Ensure.That(document, "document").IsNotNull();

			IExcludedRuleResolver excludedRuleResolver = _excludedRuleResolverFactory(document.TableRulesExclusionList);

			// The lambda captures this one resolver, so enumerating the result again reuses it
			// without calling the factory again.
			return rules.Where(r => !excludedRuleResolver.IsExcludedRule(r.ValidationId));
		}
	}
}
