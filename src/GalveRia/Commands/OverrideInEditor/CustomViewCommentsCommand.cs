/*
 * Brackets the view-comments command with a report-options snapshot, which is captured from the
 * editor document when execution begins and given to the injected processor when it ends.
 */
using EnsureThat;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Presentation.Contracts;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomViewCommentsCommand : ViewCommentsCommand
    {
        private readonly IReportOptionsSnapshotProcessor _reportOptionsSnapshotProcessor;
        /// <summary>
        /// Shared between the begin and end overrides; the end notification passes the snapshot
        /// from the latest begin.
        /// </summary>
        private ReportOptionsSnapshot _reportOptionsSnapshot;

        public CustomViewCommentsCommand(
            IRichEditControl control,
            IReportOptionsSnapshotProcessor reportOptionsSnapshotProcessor)
            : base(control)
        {
            // A null processor is rejected here because the end notification calls it without a
            // null check.
            Ensure.That(reportOptionsSnapshotProcessor, nameof(reportOptionsSnapshotProcessor)).IsNotNull();

            _reportOptionsSnapshotProcessor = reportOptionsSnapshotProcessor;
        }

        protected override void NotifyBeginCommandExecution(ICommandUIState state)
        {
            _reportOptionsSnapshot = new ReportOptionsSnapshot(Control.Document);
            base.NotifyBeginCommandExecution(state);
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Only the snapshot is passed here; unlike the styles processors, this processor does
            // not receive the document.
            _reportOptionsSnapshotProcessor.Process(_reportOptionsSnapshot);
            base.NotifyEndCommandExecution(state);
        }
    }
}
