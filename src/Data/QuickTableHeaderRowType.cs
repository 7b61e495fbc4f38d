namespace Data
{
    public enum QuickTableHeaderRowType : byte
    {
        /// <summary>
        /// NotSet is zero, so a default header row has no type.
        /// </summary>
        NotSet,

        Period,

        Currency,

        Scale,

        CurrencyAndScale,

        // Other versions' files (032's formatted tables dialog) name this member.
        PeriodStartDate
    }
}
