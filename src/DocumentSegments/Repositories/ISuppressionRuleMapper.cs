/*
 * Turns a custom validation rule view model into a suppression rule.
 */
using Data.DocumentSegments;
using Data.Interfaces;

namespace DocumentSegments.Repositories
{
    public interface ISuppressionRuleMapper
    {
        SuppressionRule Map(ICustomValidationRuleViewModel rule);
    }
}
