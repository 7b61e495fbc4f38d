namespace Common.Constants
{
    /// <summary>
    /// Qualified type names with the xbrli prefix; Shares is a type, not a measure.
    /// </summary>
    public static class XbrliTypeNames
    {
        public const string Item = "xbrli:item";
        public const string Tuple = "xbrli:tuple";
        public const string Shares = "xbrli:shares";
    }
}
