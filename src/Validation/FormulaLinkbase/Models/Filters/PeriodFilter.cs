/*
 * Evaluates an expression against each fact's period and keeps the facts for which it is true, or
 * false for a complement filter. CoverAspect covers the period aspect. The evaluator is built
 * inside the per-fact test because the resolved parameter names come from the filtering context.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Validation.FormulaLinkbase.Models.Parameters;
using Validation.FormulaLinkbase.Services.ExpressionEvaluator;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class PeriodFilter : AspectCoveringFilterBase
    {
        private readonly string _expression;
        private readonly bool _isComplement;

        public PeriodFilter(string expression, bool shouldCoverAspect, bool isComplement)
            : base(shouldCoverAspect,false)
        {
            _expression = expression;
            _isComplement = isComplement;
        }

        protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
        {
            return facts.Where(f => DoesFactSatisfyFilter(f, context).Into(InvertIfComplement));
        }

        private bool DoesFactSatisfyFilter(IXbrlFact fact, FactFilteringContext context)
        {
            // Rebuilt for every fact, so the parameter names always come from the context passed
            // to this call.
            var evaluator = CreateExpressionEvaluator(context.Parameters);
            return evaluator.Evaluate(fact.PeriodReference, context);
        }

        private ExpressionWithCurrentValueVariableEvaluator CreateExpressionEvaluator(IEnumerable<ResolvedParameter> parameters)
        {
            // No referenced variable names are passed; the context's parameter names fill the
            // third argument.
            return new ExpressionWithCurrentValueVariableEvaluator(_expression,
                Enumerable.Empty<string>(),
                parameters.Select(x => x.Name),
                typeof(XbrlPeriod));
        }

        protected override void CoverAspect(AspectCoveringContext aspectCoveringContext)
        {
            aspectCoveringContext.CoverAspect(Aspect.Period);
        }

        private bool InvertIfComplement(bool value)
        {
            return !_isComplement ? value : !value;
        }
    }
}
