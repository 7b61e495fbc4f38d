namespace DocumentSegments.Repositories
{
    using Data.DocumentSegments;
    using Data.Interfaces;
    using System;

    /// <summary>
    /// Represents suppression rule mapper.
    /// </summary>
    /// <seealso cref="DocumentSegments.Repositories.ISuppressionRuleMapper" />
    public class SuppressionRuleMapper : ISuppressionRuleMapper
    {
        /// <summary>
        /// Maps the specified suppression rule.
        /// </summary>
        /// <param name="rule">The suppression rule.</param>
        /// <returns>Mapped suppression rule.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="rule"/> is <c>null</c>.</exception>
        public SuppressionRule Map(ICustomValidationRuleViewModel rule)
        {
            // Every mapped rule becomes Custom; only the repository's built-in rule is
            // SegmentItemSingleton. Only the id, name and order carry over.
            return new SuppressionRule(rule.Id, SuppressionRuleType.Custom)
            {
                Name = rule.Name,
                Order = rule.Order
            };
        }
    }
}
