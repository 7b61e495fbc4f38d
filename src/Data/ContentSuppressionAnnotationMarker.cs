using Common.Enums;
using SuccincT.Options;
using System;
using Telerik.Windows.Documents.Model;

namespace Data
{
    /// <summary>
    /// A point in a legacy document's paragraph that marks suppressed content: its condition, its
    /// suppression type and the rule it belongs to, if any.
    /// </summary>
    public class ContentSuppressionAnnotationMarker : AnnotationMarkerBase
    {
        public SuppressionConditionType ConditionType { get; set; }

        public ContentSuppressionType SuppressionType { get; set; }

        public Guid? RuleId { get; set; }

        public Option<Guid> GetRuleId() => RuleId.HasValue ? Option<Guid>.Some(RuleId.Value) : Option<Guid>.None();
    }
}
