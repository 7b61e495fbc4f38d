/*
 * Processes a snapshot of a document's comment and page background options.
 */
namespace Services.Presentation.Contracts
{
    public interface IReportOptionsSnapshotProcessor
    {
        void Process(ReportOptionsSnapshot reportOptionsSnapshot);
    }
}
