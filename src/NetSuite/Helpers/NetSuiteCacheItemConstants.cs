namespace NetSuite.Helpers
{
    /// <summary>
    /// The parts of the names of a multi-adaptor row's dynamic columns: a dimension's path column
    /// (AccountPath, ...) and the helper columns that carry its collection, display type, display
    /// text and validity.
    /// </summary>
    internal static class NetSuiteCacheItemConstants
    {
        public const string AccountPath = nameof(AccountPath);
        public const string Collection = nameof(Collection);
        public const string DisplayItemType = nameof(DisplayItemType);
        public const string DisplayText = nameof(DisplayText);
        public const string IsValid = nameof(IsValid);
    }
}
