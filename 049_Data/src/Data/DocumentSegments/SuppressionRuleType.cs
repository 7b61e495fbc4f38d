namespace Data.DocumentSegments
{
    public enum SuppressionRuleType
    {
        /// <summary>
        /// Custom is zero, so the default rule type is Custom.
        /// </summary>
        Custom,
        SegmentItemSingleton,
        UserDefined,

        /// <summary>
        /// The built-in rule that suppresses an item when all its numeric values are zero.
        /// </summary>
        Default,
        PerformSuppressionIfAllValuesAreZeroRule = Default
    }
}
