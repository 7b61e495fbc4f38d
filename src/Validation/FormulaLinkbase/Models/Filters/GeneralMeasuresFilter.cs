/*
 * Tests each fact's unit against an expression and keeps the facts for which it evaluates true, or
 * false for a complement filter. The evaluator is built once in the constructor from the
 * expression, its referenced variables and XbrlUnit as the current-value type. It is then reused
 * for every fact. CoverAspect covers the unit aspect.
 */
using System.Collections.Generic;
using System.Linq;
using Validation.FormulaLinkbase.Services.ExpressionEvaluator;
using Data;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class GeneralMeasuresFilter : AspectCoveringFilterBase
    {
        private readonly bool _isComplement;

        private readonly ExpressionWithCurrentValueVariableEvaluator _evaluator;

        public GeneralMeasuresFilter(string testExpression, IReadOnlyCollection<string> referencedVariables, bool isComplement, bool shouldCoverAspect)
            : base(shouldCoverAspect, referencedVariables.Any())
        {
            _isComplement = isComplement;
            _evaluator = new ExpressionWithCurrentValueVariableEvaluator(testExpression, referencedVariables, typeof(XbrlUnit));
        }

        protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
        {
            return facts.Where(f => DoesFactSatisfyFilter(f, context).Into(InvertIfComplement));
        }

        protected override void CoverAspect(AspectCoveringContext aspectCoveringContext)
        {
            aspectCoveringContext.CoverAspect(Aspect.Unit);
        }

        private bool DoesFactSatisfyFilter(IXbrlFact fact, FactFilteringContext context)
        {
            var unit = TryGetUnit(fact, context);
            return _evaluator.Evaluate(unit, context);
        }

        private static XbrlUnit TryGetUnit(IXbrlFact fact, FactFilteringContext context)
        {
            // A fact with a null or empty unit reference is evaluated with a null unit instead of
            // a document lookup.
            return string.IsNullOrEmpty(fact.UnitRef)
                ? null
                : context.Document.GetUnit(fact.UnitRef);
        }

        private bool InvertIfComplement(bool value)
        {
            return !_isComplement ? value : !value;
        }
    }
}
