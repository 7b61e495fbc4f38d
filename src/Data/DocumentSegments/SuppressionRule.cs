using System;

namespace Data.DocumentSegments
{
    /// <summary>
    /// The rule that decides whether a segment item is left out of the assembled document.
    /// </summary>
    public sealed class SuppressionRule
    {
        public SuppressionRule(Guid id, SuppressionRuleType suppressionRuleType)
        {
            Id = id;
            SuppressionRuleType = suppressionRuleType;
        }

        public Guid Id { get; }

        public SuppressionRuleType SuppressionRuleType { get; }

        public string Name { get; set; }

        public int Order { get; set; }
    }
}
