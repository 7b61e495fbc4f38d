/*
 * Keeps facts whose unit is a single measure with no denominator and equal to the string the test
 * expression yields, or keeps the others when complemented. Coverage marks the unit aspect.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Validation.FormulaLinkbase.Services.ExpressionEvaluator;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class SingleMeasureFilterWithTestExpression : AspectCoveringFilterBase
	{
		private readonly bool _isComplement;

		private readonly ExpressionWithCurrentValueVariableEvaluator _evaluator;

		public SingleMeasureFilterWithTestExpression(string testExpression, IReadOnlyCollection<string> referencedVariables, bool isComplement, bool shouldCoverAspect)
			: base(shouldCoverAspect, referencedVariables.Any())
		{
			_isComplement = isComplement;
			_evaluator = new ExpressionWithCurrentValueVariableEvaluator(testExpression, referencedVariables);
		}

		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
		{
			// Evaluated once per Filter call rather than once per fact; the cast throws if the
			// result isn't a string.
			var measurerName = (string)_evaluator.EvaluateWithUnknownResultType(context);
			return facts.Where(f => DoesSatisfyFilter(f, context, measurerName).Into(InvertIfComplement));
		}

		protected override void CoverAspect(AspectCoveringContext aspectCoveringContext)
		{
			aspectCoveringContext.CoverAspect(Aspect.Unit);
		}

		private static bool DoesSatisfyFilter(IXbrlFact fact, FactFilteringContext context, string measureName)
		{
			var unit = context.Document.GetUnit(fact.UnitRef);
			// Example: a unit whose numerator equals the expression's string and that has no
			// denominator passes; any unit with a denominator fails, whatever its numerator.
			return unit.Denominator == null && unit.Numerator.Value == measureName;
		}

		private bool InvertIfComplement(bool value)
			=> _isComplement ? !value : value;
	}
}
