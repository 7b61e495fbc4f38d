using Data;

namespace Services.ReportVariables.Factories
{
    /// <summary>
    /// Abstract factory for report variables
    /// </summary>
    internal interface IReportVariableFactory
    {
        /// <summary>
        /// Report variable type for the factory
        /// </summary>
        ReportVariableType ReportVariableType { get; }

        /// <summary>
        /// Creates a report variable
        /// </summary>
        IReportVariable Create();
    }
}
