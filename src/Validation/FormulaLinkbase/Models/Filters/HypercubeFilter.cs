/*
 * Returns the input facts unchanged and passes false as the base constructor's
 * IsExternallyDependent flag.
 */
using System.Collections.Generic;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class HypercubeFilter : FactFilterBase
    {
        private readonly string _role;

        public HypercubeFilter(string role)
            : base(false)
        {
            _role = role;
        }

        public override IEnumerable<Data.IXbrlFact> Filter(IEnumerable<Data.IXbrlFact> facts, AspectCoveringContext c, FactFilteringContext context)
        {
            // The sequence is returned exactly as given, without enumerating or copying it.
            return facts;
        }
    }
}
