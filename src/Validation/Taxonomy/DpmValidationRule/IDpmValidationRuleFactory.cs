/*
 * Extends the contracts rule factory with cloning, either copying a rule as it is or copying it
 * with a replacement expression.
 */
using Validation.Contracts.DpmValidation;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal interface IDpmValidationRuleFactory : Validation.Contracts.DpmValidation.IDpmValidationRuleFactory
    {
        IDpmValidationRule Clone(IDpmValidationRule rule);

        IDpmValidationRule Clone(IDpmValidationRule rule, FormulaExpression expression);
    }
}
