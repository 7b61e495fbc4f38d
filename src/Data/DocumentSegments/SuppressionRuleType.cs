/*
 * Suppression rule kinds; Custom is 0, SegmentItemSingleton is 1.
 */
namespace Data.DocumentSegments
{
    public enum SuppressionRuleType
    {
        Custom,
        SegmentItemSingleton
    }
}
