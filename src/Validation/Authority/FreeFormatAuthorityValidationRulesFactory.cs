/*
 * Supplies the free-format rule set for an authority. It calls the injected delegate and, when the
 * authority's inline XBRL flag is set, removes paragraph rules from what the delegate returns.
 */
namespace Validation.Authority
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using EnsureThat;
    using Rules;

    internal sealed class FreeFormatAuthorityValidationRulesFactory : IFreeFormatAuthorityValidationRulesFactory
    {
        private readonly Func<ValidationConfigurationDisplayItem, IEnumerable<IFreeFormatAuthorityValidationRule>> _freeFormatAuthorityRulesFactory;

        public FreeFormatAuthorityValidationRulesFactory(Func<ValidationConfigurationDisplayItem, IEnumerable<IFreeFormatAuthorityValidationRule>> freeFormatAuthorityRulesFactory)
        {
            Ensure.That(freeFormatAuthorityRulesFactory, nameof(freeFormatAuthorityRulesFactory)).IsNotNull();
            _freeFormatAuthorityRulesFactory = freeFormatAuthorityRulesFactory;
        }

        public IEnumerable<IFreeFormatAuthorityValidationRule> GetValidationRules(ValidationConfigurationDisplayItem authority)
        {
            var rules = _freeFormatAuthorityRulesFactory(authority);
            // The is test matches ParagraphValidationRule and any subclass of it. The filter is
            // lazy, so it runs again each time the result is enumerated, and when the flag is
            // false the delegate's sequence is passed through untouched.
            return !authority.DoesSupportInlineXbrlAboveThanFirstVersion
                ? rules
                : rules.Where(r => !(r is ParagraphValidationRule));
        }
    }
}
