/*
 * Filters facts by evaluating a test expression against each fact's value for one dimension. The
 * evaluator is built once and runs for every fact as the result is enumerated. When covering is
 * requested, the base Filter covers the dimension first. The filter counts as externally dependent
 * whenever the expression references any variables.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Validation.FormulaLinkbase.Services.ExpressionEvaluator;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
	/// <summary>
	/// Keeps facts whose typed dimension value, passed as a string, makes the test expression true.
	/// </summary>
	internal sealed class TypedDimensionFilterWithTestExpression : AspectCoveringFilterBase
	{
		private readonly string _dimensionName;

		private readonly bool _isComplement;

		private readonly ExpressionWithCurrentValueVariableEvaluator _evaluator;

		public TypedDimensionFilterWithTestExpression(
			string dimensionName,
			string expression,
			IReadOnlyCollection<string> referencedVariables,
			bool isComplement = false,
			bool shouldCoverAspect = false)
			: base(shouldCoverAspect, referencedVariables.Any())
		{
			_dimensionName = dimensionName;
			_isComplement = isComplement;
			// Passing typeof(string) fixes the current value's type as string, which matches the
			// dimension value that TryGetDimensionValueForFact yields.
			_evaluator = new ExpressionWithCurrentValueVariableEvaluator(
				expression,
				referencedVariables,
				typeof(string));
		}

		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
		{
			// Unlike the single-measure filter, this expression is evaluated once per fact.
			return facts
				.Where(f => DoesFactSatisfyFilter(f, context).Into(InvertIfComplement));
		}

		protected override void CoverAspect(AspectCoveringContext context)
		{
			context.CoverDimension(_dimensionName);
		}

		private bool DoesFactSatisfyFilter(IXbrlFact fact, FactFilteringContext context)
		{
			var dimensionValue = context.Document.TryGetDimensionValueForFact(fact, _dimensionName);
			// A fact lacking the dimension fails, so with a complement it is kept.
			return dimensionValue != null && _evaluator.Evaluate(dimensionValue, context);
		}

		private bool InvertIfComplement(bool value)
			=> _isComplement ? !value : value;
	}
}
