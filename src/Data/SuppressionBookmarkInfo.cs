/*
 * Holds what is known about one suppression bookmark: its name, the condition and content
 * suppression types, and an optional rule id. The condition type and rule id can be reassigned
 * later; the name and content type are fixed.
 */
using Common.Enums;
using SuccincT.Options;
using System;

namespace Data
{
    public sealed class SuppressionBookmarkInfo
    {
        public SuppressionBookmarkInfo(string name, SuppressionConditionType suppressionConditionType, ContentSuppressionType contentSuppressionType, Option<Guid> ruleId)
        {
            BookmarkName = name;
            SuppressionConditionType = suppressionConditionType;
            ContentSuppressionType = contentSuppressionType;
            RuleId = ruleId;
        }
        public string BookmarkName { get; }

        public SuppressionConditionType SuppressionConditionType { get; set; }

        public ContentSuppressionType ContentSuppressionType { get; }

        public Option<Guid> RuleId { get; set; }
    }
}
