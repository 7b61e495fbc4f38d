/*
 * Binds IVersionSynchronizationService to the custom validation rules repository and rule view
 * model as one named type.
 */
using Data.Interfaces;

namespace RefreshLinks.Services
{
    internal interface ICustomValidationRuleVersionSynchronizationService : IVersionSynchronizationService<ICustomValidationRulesRepository, ICustomValidationRuleViewModel>
    {
    }
}
