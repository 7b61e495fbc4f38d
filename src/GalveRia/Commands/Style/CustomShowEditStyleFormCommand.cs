/*
 * Wraps the rich edit control's edit-style form command so that styles are captured before it runs
 * and processed after it ends. It is enabled only while the control sits in a visible Grid and is
 * not read-only. NotifyBeginCommandExecution stores a StylesSnapshot of the document.
 * NotifyEndCommandExecution passes that snapshot and the document to the injected processor.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Utils.Commands;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using EnsureThat;
using Services.Presentation.Contracts;

namespace GalveRia.Commands.Style
{
    internal sealed class CustomShowEditStyleFormCommand : ShowEditStyleFormCommand
    {
        private readonly IStylesSnapshotProcessor _stylesSnapshotProcessor;
        /// <summary>
        /// Set at the start of each execution and read at its end, so the two notifications must
        /// come in pairs.
        /// </summary>
        private StylesSnapshot _stylesSnapshot;

        public CustomShowEditStyleFormCommand(IRichEditControl control,
            IStylesSnapshotProcessor stylesSnapshotProcessor)
            : base(control)
        {
            Ensure.That(stylesSnapshotProcessor, "stylesSnapshotProcessor").IsNotNull();
            _stylesSnapshotProcessor = stylesSnapshotProcessor;
        }

        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);
            // If Control is not a RichEditControl, or its parent is not a Grid, the chain yields
            // null, which is not true, so the command is disabled. The cast on the right runs only
            // once the left side has proved Control is a RichEditControl.
            state.Enabled = ((Control as RichEditControl)?.Parent as Grid)?.IsVisible == true &&
                            !((RichEditControl) Control).ReadOnly;
        }

        protected override void NotifyBeginCommandExecution(ICommandUIState state)
        {
            // Taken before the base call so the snapshot holds the styles as they were before the
            // form opened.
            _stylesSnapshot = new StylesSnapshot(Control.Document);
            base.NotifyBeginCommandExecution(state);
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            _stylesSnapshotProcessor.Process(Control.Document, _stylesSnapshot);
            base.NotifyEndCommandExecution(state);
        }
    }
}
