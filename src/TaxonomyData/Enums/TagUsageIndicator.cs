/*
 * Tracks whether a concept's tag is used, unused or used only through a child node.
 * IsTagOrChildNodeUsed returns true for Used and ChildNodeUsed, and false for NotSet and NotUsed.
 */
namespace TaxonomyData.Enums
{
    /// <summary>
    /// Tag usage indicator used in concept model
    /// </summary>
    public enum TagUsageIndicator
    {
        NotSet,
        Used,
        NotUsed,
        ChildNodeUsed
    }

    public static class TagUsageIndicatorExtensions
    {
        public static bool IsTagOrChildNodeUsed(this TagUsageIndicator tagUsageIndicator)
        {
            return tagUsageIndicator == TagUsageIndicator.Used || tagUsageIndicator == TagUsageIndicator.ChildNodeUsed;
        }
    }
}
