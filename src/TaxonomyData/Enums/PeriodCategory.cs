namespace TaxonomyData.Enums
{
    /// <summary>
    /// A period's category id (XbrlPeriod.CategoryId): the document creation service gives the
    /// current period 2 and the previous period 1.
    /// </summary>
    public enum PeriodCategory
    {
        NotSet = 0,
        PreviousPeriod = 1,
        CurrentPeriod = 2
    }
}
