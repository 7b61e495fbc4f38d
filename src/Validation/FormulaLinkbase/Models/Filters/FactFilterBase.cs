/*
 * Defines the common contract for fact filters: a Filter method that narrows a fact sequence using
 * the variable's aspect covering context and a filtering context, plus an IsExternallyDependent
 * flag fixed at construction.
 */
using System.Collections.Generic;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal abstract class FactFilterBase
    {
        public bool IsExternallyDependent { get; }

        public abstract IEnumerable<IXbrlFact> Filter(IEnumerable<IXbrlFact> facts, AspectCoveringContext variableAspectCoveringContext, FactFilteringContext context);

        protected FactFilterBase(bool isExternallyDependent)
        {
            IsExternallyDependent = isExternallyDependent;
        }
    }
}
