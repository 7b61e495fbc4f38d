/*
 * Defines two sealed authority rules that set themselves up entirely in their constructors. Each
 * sets a condition type, targets the tag's actual value, and picks a category and pass message
 * from resources. Both also carry the free-format rule marker interface, so they fit where
 * free-format rules are expected.
 */
using Data;
using Validation.Properties;

namespace Validation.Authority.Rules
{
    internal sealed class EmptyTagValidationRule : AuthorityValidationRule, IFreeFormatAuthorityValidationRule
    {
        public EmptyTagValidationRule()
        {
            ConditionType = ValidationConditionType.TextTagLength;
            XbrlItemTypeAndField = ValidationXbrlItemTypeAndField.Tag_ActualValue;
            // The empty-tag rule records its field data type as the full name of string, while the
            // paragraph rule leaves that property unset.
            XbrlFieldDataType = typeof(string).FullName;

            Category = Resources.EmptyTagValidationCategory;
            PassMessage = Resources.TextTagLengthAuthorityValidationRulePassMessage;
        }
    }

    internal sealed class ParagraphValidationRule : AuthorityValidationRule, IFreeFormatAuthorityValidationRule
    {
        public ParagraphValidationRule()
        {
            ConditionType = ValidationConditionType.Paragraph;
            XbrlItemTypeAndField = ValidationXbrlItemTypeAndField.Tag_ActualValue;
            Category = Resources.TagPositioningValidationCategory;
            PassMessage = Resources.ParagraphAuthorityValidationRulePassMessage;
        }
    }
}
