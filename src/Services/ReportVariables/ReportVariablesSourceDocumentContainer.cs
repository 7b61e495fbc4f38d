/*
 * Holds the current source document in a settable property, which
 * ReportVariableService.LoadDocument replaces.
 */
using Data;

namespace Services.ReportVariables
{
    internal sealed class ReportVariablesSourceDocumentContainer : IReportVariablesSourceDocumentContainer
    {
        public IRatDocument Document { get; set; }
    }
}
