/*
 * Selects facts linked through one explicit dimension to the facts bound to another variable. For
 * each fact that variable resolved to, it reads the fact's member for the dimension and expands it
 * along the configured axis inside the hypercube role. It then gathers the facts that carry any of
 * those members, keeps only concepts valid for that role, and reports them as related to the
 * source fact. Results from all source facts are merged without duplicates, and covering the
 * aspect covers just this dimension.
 */
using System;
using Common.Enums;
using Common.Extensions;
using Data;
using SuccincT.Functional;
using System.Collections.Generic;
using System.Linq;
using SuccincT.Options;
using Validation.FormulaLinkbase.Models.Values;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class ExplicitDimensionFilterWithVariable : AspectCoveringFilterBase
	{
		private readonly string		_dimensionName;
		private readonly string		_variableName;
		private readonly string		_hypercubeRole;
		private readonly XPathAxis	_axis;

		public ExplicitDimensionFilterWithVariable(string dimensionName, 
												   string variableName, 
												   string hypercubeRole, 
												   XPathAxis axis, 
												   bool shouldCoverAspect)
			: base(shouldCoverAspect, true)
		{
			_dimensionName = dimensionName;
			_variableName = variableName;
			_hypercubeRole = hypercubeRole;
			_axis = axis;
		}

		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
		{
			var result				= new HashSet<IXbrlFact>();
			// Caches facts per member name across all source facts, so a member shared by many
			// sources is looked up only once.
			var factsForMemberPath	= new Dictionary<string, IReadOnlyCollection<IXbrlFact>>();
			var validConceptNames	= context.Document.GetElementNamesByHypercubeRole(_hypercubeRole);

			foreach (var fact in GetFactsFromReferencedVariable(context))
			{
				var explicitDomainMember = TryFindExplicitDimensionMember(fact);
				// A source fact that lacks the dimension, or whose member expands to nothing, is
				// still reported, with no related ids.
				if (!explicitDomainMember.HasValue)
				{
					context.AddRelatedFactsToFact(fact.Id, Enumerable.Empty<string>());
					continue;
				}

				var domainMemberNames = GetDomainMemberNames(context, explicitDomainMember.Value.Member).ToReadOnly();
				if (!domainMemberNames.Any())
				{
					context.AddRelatedFactsToFact(fact.Id, Enumerable.Empty<string>());
					continue;
				}

				foreach (var memberName in domainMemberNames)
				{
					if (!factsForMemberPath.TryGetValue(memberName, out var factsByDimensionValue))
					{
						factsForMemberPath.Add(memberName, factsByDimensionValue = GetFactsByExplicitDimensionValue(context, memberName));
					}

					// Example: member facts for concepts A and B, with only A among the role's
					// element names, leave just the A fact.
					var resultFacts = factsByDimensionValue.Where(f => validConceptNames.Contains(f.FactName)).ToReadOnly();

					// This is called once per member name, so a source that expands to three
					// members is reported three times with separate id lists.
					context.AddRelatedFactsToFact(fact.Id, resultFacts.Select(f => f.Id));
					result.AddRange(resultFacts);
				}
			}

			return result;
		}

		private IEnumerable<IXbrlFact> GetFactsFromReferencedVariable(FactFilteringContext context) 
			=> context.GetValueForResolvedVariable(_variableName).GetInvolvedFactIds().Into(context.Document.GetFacts);

		private Option<ExplicitDomainMemberReference> TryFindExplicitDimensionMember(IXbrlFact fact)
			=> fact.ScenarioContent.OfType<ExplicitDomainMemberReference>().TryFirst(d => d.Dimension == _dimensionName);

		private IEnumerable<string> GetDomainMemberNames(FactFilteringContext context, string memberName)
			=> context.Document.GetDomainMemberNames(_hypercubeRole, _dimensionName, memberName, _axis);

		private IReadOnlyCollection<IXbrlFact> GetFactsByExplicitDimensionValue(FactFilteringContext context, string memberName)
			=> context.Document.GetFactsByExplicitDimensionValue(_dimensionName, memberName).ToReadOnly();

		protected override void CoverAspect(AspectCoveringContext aspectCoveringContext)
		{
			aspectCoveringContext.CoverDimension(_dimensionName);
		}
	}
}
