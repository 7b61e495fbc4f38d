/*
 * Extends the editor's page colour command so that a ReportOptionsSnapshot of the document is
 * taken when execution begins and passed to the injected processor when it ends. The two notify
 * overrides share the _reportOptionsSnapshot field, so the end step depends on the begin step
 * having run first on the same instance.
 */
using DevExpress.XtraRichEdit;
using EnsureThat;
using Services.Presentation.Contracts;
using DevExpress.XtraRichEdit.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomChangePageColorCommand : ChangePageColorCommand
    {
        private readonly IReportOptionsSnapshotProcessor _reportOptionsSnapshotProcessor;
        private ReportOptionsSnapshot _reportOptionsSnapshot;

        public CustomChangePageColorCommand(IRichEditControl control, IReportOptionsSnapshotProcessor reportOptionsSnapshotProcessor)
            : base(control)
        {
            Ensure.That(reportOptionsSnapshotProcessor).IsNotNull();

            _reportOptionsSnapshotProcessor = reportOptionsSnapshotProcessor;
        }

        protected override void NotifyBeginCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            // Taken before the base notification and before the command runs, so it records the
            // document as it was before the colour change.
            _reportOptionsSnapshot = new ReportOptionsSnapshot(Control.Document);
            base.NotifyBeginCommandExecution(state);
        }

        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            _reportOptionsSnapshotProcessor.Process(_reportOptionsSnapshot);
            base.NotifyEndCommandExecution(state);
        }
    }
}
