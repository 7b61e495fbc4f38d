/*
 * Contract that tells whether the rule with a given id is excluded.
 */
namespace Validation.Contracts
{
    public interface IExcludedRuleResolver
    {
        bool IsExcludedRule(string ruleId);
    }
}
