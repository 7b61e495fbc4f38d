/*
 * Extends the table style delete command so it takes a StylesSnapshot of the document before
 * execution. After execution it passes that snapshot, together with the document as it then
 * stands, to the injected processor. The begin and end overrides share the _stylesSnapshot field,
 * so the end step relies on the begin step having run first.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using EnsureThat;
using Services.Presentation.Contracts;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomDeleteTableStyleCommand : DeleteTableStyleCommand
    {
        private StylesSnapshot _stylesSnapshot;
        private readonly IStylesSnapshotProcessor _stylesSnapshotProcessor;

        public CustomDeleteTableStyleCommand(IRichEditControl control, IStylesSnapshotProcessor stylesSnapshotProcessor) : base(control)
        {
            Ensure.That(stylesSnapshotProcessor).IsNotNull();

            _stylesSnapshotProcessor = stylesSnapshotProcessor;
        }

        protected override void NotifyBeginCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            _stylesSnapshot = new StylesSnapshot(Control.Document);
            base.NotifyBeginCommandExecution(state);
        }

        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            // Receives both the document after deletion and the snapshot taken before it.
            _stylesSnapshotProcessor.Process(Control.Document, _stylesSnapshot);
            base.NotifyEndCommandExecution(state);
        }
    }
}
