namespace Data.Enums
{
    public enum DataType : byte
    {
        /// <summary>
        /// NotSet is zero, so a default value carries no data type.
        /// </summary>
        NotSet,
        Date,
        Numeric, // monetary shares pure
        Enumeration, // eg aud usd
        Text,
        QName,
        Boolean,
        Event,
        // Other versions' files (028's Excel adaptors) name these members.
        FilingIndicator,
        AbsolutePercent,
        // Other versions' files (032's legacy roll-forward resolver and tags pane) name these members.
        FixedFormat,
        MonetaryEnumeration,
        // Another version's member, which 032's ImportValuesCommand names.
        Scaled,
        // Other versions' files (032's tables document editor) name this member.
        Custom,
        // Other versions' files (032's DPM tables exporter, variable row import and tags pane) name these members.
        Metric,
        MultipleChoice,
        SingleChoiceDimensions,
        EnumSetItem,
        List,
        Value
    }
}
