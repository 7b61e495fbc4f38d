using Data;

namespace Services.ReportVariables.ChangeTrackers
{
    /// <summary>
    /// Tracks a period's start and end dates.
    /// </summary>
    internal interface IPeriodChangeTracker : IGenericChangeTracker<XbrlPeriod>
    {
    }
}
