/*
 * Two rule kinds stored in a byte: ValidationRule is 0 and so the default, ContentSuppression is
 * 1, and each names a localized description key.
 */
namespace Data
{
    using Common.Extensions;
    using Common.Helpers;

    public enum CustomValidationRuleType : byte
    {
        [LocalizableDescription(nameof(Properties.Resources.EnumsCustomValidationRuleTypeValidationRule))]
        ValidationRule,

        [LocalizableDescription(nameof(Properties.Resources.EnumsCustomValidationRuleTypeContentSuppression))]
        ContentSuppression
    }
}
