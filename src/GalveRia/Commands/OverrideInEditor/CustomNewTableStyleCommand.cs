/*
 * Captures a styles snapshot of the editor document just before the new-table-style command runs.
 * When the command ends, it hands that snapshot, together with the current document, to the
 * injected snapshot processor.
 */
using EnsureThat;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Presentation.Contracts;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomNewTableStyleCommand : NewTableStyleCommand
    {
        private readonly IStylesSnapshotProcessor _stylesSnapshotProcessor;
        /// <summary>
        /// Set in NotifyBeginCommandExecution and read in NotifyEndCommandExecution, so it holds
        /// the snapshot from the most recent begin.
        /// </summary>
        private StylesSnapshot _stylesSnapshot;

        public CustomNewTableStyleCommand(IRichEditControl control, IStylesSnapshotProcessor stylesSnapshotProcessor)
            : base(control)
        {
            // A null processor is rejected here because the end notification calls it without a
            // null check.
            Ensure.That(stylesSnapshotProcessor, nameof(stylesSnapshotProcessor)).IsNotNull();

            _stylesSnapshotProcessor = stylesSnapshotProcessor;
        }

        protected override void NotifyBeginCommandExecution(ICommandUIState state)
        {
            _stylesSnapshot = new StylesSnapshot(Control.Document);
            base.NotifyBeginCommandExecution(state);
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // The processor runs before the base end notification, while the snapshot still
            // reflects the state from before execution.
            _stylesSnapshotProcessor.Process(Control.Document, _stylesSnapshot);
            base.NotifyEndCommandExecution(state);
        }
    }
}
