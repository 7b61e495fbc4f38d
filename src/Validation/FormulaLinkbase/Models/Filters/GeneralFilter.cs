/*
 * Keeps facts for which a test expression, evaluated with the fact's value, returns true, or
 * returns false when complemented. It is externally dependent when the expression references any
 * variables, and it never touches aspect coverage.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Validation.FormulaLinkbase.Models.Values;
using Validation.FormulaLinkbase.Services.ExpressionEvaluator;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal class GeneralFilter : FactFilterBase
	{
		private readonly bool _isComplement;

		private readonly ExpressionWithCurrentValueVariableEvaluator _evaluator;

		public GeneralFilter(string testExpression, IReadOnlyCollection<string> referencedVariables, bool isComplement = false)
			: base(referencedVariables.Any())
		{
			_isComplement = isComplement;
			_evaluator = new ExpressionWithCurrentValueVariableEvaluator(testExpression, referencedVariables, typeof(FactValueBase));
		}

		public override IEnumerable<IXbrlFact> Filter(
			IEnumerable<IXbrlFact> facts,
			AspectCoveringContext c,
			FactFilteringContext context)
		{
			// The expression runs once per fact, as the result is enumerated.
			return facts.Where(f => DoesFactSatisfyFilter(f, context).Into(InvertIfComplement));
		}

		private bool DoesFactSatisfyFilter(IXbrlFact fact, FactFilteringContext context)
		{
			// The fact's value, looked up in the document, is passed to the evaluator together
			// with the filtering context.
			return _evaluator.Evaluate(context.Document.GetValueForFact(fact), context);
		}

		private bool InvertIfComplement(bool value)
			=> _isComplement ? !value : value;
	}
}
