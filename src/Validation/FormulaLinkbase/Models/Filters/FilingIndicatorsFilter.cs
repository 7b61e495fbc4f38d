/*
 * Selects the document's filing indicators whose value equals the configured condition and whose
 * negative flag matches the configured one. The incoming facts and covering context are ignored.
 */
using System.Collections.Generic;
using System.Linq;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class FilingIndicatorsFilter : FactFilterBase
    {
        private readonly string _conditionValue;
        private readonly bool _isNegative;

        public FilingIndicatorsFilter(string conditionValue, bool isNegative = false)
            : base(false)
        {
            _conditionValue = conditionValue;
            _isNegative = isNegative;
        }

        public override IEnumerable<Data.IXbrlFact> Filter(IEnumerable<Data.IXbrlFact> c, AspectCoveringContext __, FactFilteringContext context)
        {
            // Both conditions must hold, so with the default isNegative of false only indicators
            // whose IsNegative is false can match.
            return
                from fi in context.Document.FilingIndicators
                where fi.XbrlValue == _conditionValue && fi.IsNegative == _isNegative
                select fi;
        }
    }
}
