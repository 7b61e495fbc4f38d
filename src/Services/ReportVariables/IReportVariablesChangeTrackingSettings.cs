namespace Services.ReportVariables
{
    /// <summary>
    /// Report variables change tracking setting provider (exists mainly for testing purposes)
    /// </summary>
    internal interface IReportVariablesChangeTrackingSettings
    {
        /// <summary>
        /// When true, report variable changes are not tracked.
        /// </summary>
        bool IsChangeTrackingSuppressed { get; set; }
    }
}
