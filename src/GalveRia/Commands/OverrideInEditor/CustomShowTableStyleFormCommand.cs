/*
 * Takes a styles snapshot of the document as the table-style dialog command begins and passes it,
 * with the document, to the snapshot processor when the command ends, if a processor was supplied.
 */
using EnsureThat;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Model;
using Services.Presentation.Contracts;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomShowTableStyleFormCommand : ShowTableStyleFormCommand
    {
        private readonly IStylesSnapshotProcessor _stylesSnapshotProcessor;
        /// <summary>
        /// Shared between the begin and end overrides; it holds the snapshot from the latest begin.
        /// </summary>
        private StylesSnapshot _stylesSnapshot;

        public CustomShowTableStyleFormCommand(IRichEditControl control, IStylesSnapshotProcessor stylesSnapshotProcessor)
            : base(control)
        {
            // A processor is required on this construction path; the other constructor leaves it
            // null.
            Ensure.That(stylesSnapshotProcessor, nameof(stylesSnapshotProcessor)).IsNotNull();

            _stylesSnapshotProcessor = stylesSnapshotProcessor;
        }

        /// <summary>
        /// This overload sets no snapshot processor, so ending a command built through it skips
        /// processing the snapshot.
        /// </summary>
        public CustomShowTableStyleFormCommand(IRichEditControl control, TableStyle style)
            : base(control, style)
        {
        }

        protected override void NotifyBeginCommandExecution(ICommandUIState state)
        {
            // A snapshot is taken on every begin, whichever constructor built the command.
            _stylesSnapshot = new StylesSnapshot(Control.Document);
            base.NotifyBeginCommandExecution(state);
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // The null-conditional call lets a command built with a table style skip processing
            // while still running the base notification.
            _stylesSnapshotProcessor?.Process(Control.Document, _stylesSnapshot);
            base.NotifyEndCommandExecution(state);
        }
    }
}
