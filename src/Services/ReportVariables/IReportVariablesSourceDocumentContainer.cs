/*
 * Declares a settable holder for the document report variables come from.
 */
using Data;

namespace Services.ReportVariables
{
    internal interface IReportVariablesSourceDocumentContainer
    {
        IRatDocument Document { get; set; }
    }
}
