namespace Data
{
    /// <summary>
    /// When an automatic include applies; None, the default, when it always does.
    /// </summary>
    public enum AutomaticIncludeConditionType
    {
        None,
        FilingIndicator,
        TableCode,
        AutomaticInclusion,
        PlaceholderTag
    }
}
