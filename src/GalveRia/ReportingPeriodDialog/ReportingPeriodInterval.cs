namespace GalveRia.ReportingPeriodDialog
{
    /// <summary>
    /// The reporting frequencies the period dialog proposes periods for, by the enterprise
    /// service's frequency value: the number of periods in a year (12 for monthly reporting).
    /// Annual reporting has a half-year and a year-end period; a calendar year has one period.
    /// </summary>
    internal enum ReportingPeriodInterval
    {
        CalendarStandard = 1,
        Annually = 2,
        Quarterly = 4,
        Monthly = 12
    }
}
