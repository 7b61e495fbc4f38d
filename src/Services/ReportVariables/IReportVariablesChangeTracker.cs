/*
 * Declares attaching and detaching report variable change tracking for a document.
 */
using Data;

namespace Services.ReportVariables
{
    internal interface IReportVariablesChangeTracker
    {
        void AttachDocument(IRatDocument document);

        void DetachDocument(IRatDocument document);
    }
}
