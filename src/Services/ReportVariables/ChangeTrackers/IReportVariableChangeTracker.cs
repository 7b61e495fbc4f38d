using Data;

namespace Services.ReportVariables.ChangeTrackers
{
    /// <summary>
    /// Raises a change event for each property change of a report variable.
    /// </summary>
    internal interface IReportVariableChangeTracker : IGenericChangeTracker<IReportVariable>
    {
    }
}
