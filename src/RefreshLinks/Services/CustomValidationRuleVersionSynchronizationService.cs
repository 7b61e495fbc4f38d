/*
 * Provides version synchronization for custom validation rules by closing the generic base over
 * the rules repository and view-model types, then passing it the rule factory.
 */
using Data.Interfaces;

namespace RefreshLinks.Services
{
    internal sealed class CustomValidationRuleVersionSynchronizationService
        : VersionSynchronizationServiceBase<ICustomValidationRulesRepository, ICustomValidationRuleViewModel>,
                                                        ICustomValidationRuleVersionSynchronizationService
    {
        public CustomValidationRuleVersionSynchronizationService(ICustomValidationRuleFactory ruleFactory)
            : base(ruleFactory)
        {
        }
    }
}
