/*
 * Extends the paste-special dialog so a styles snapshot taken before the paste is handed to a
 * processor afterwards. The document stays in one update batch between begin and end notification.
 * At the end, anchor bookmarks are stripped from a non-main sub-document and the
 * tag-synchronization event is raised, all before EndUpdate.
 */
using System.Linq;
using Common.DevExpressExtensions;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using EnsureThat;
using Services.Contracts.Events;
using Services.Presentation.Contracts;
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomShowPasteSpecialFormCommand : ShowPasteSpecialFormCommand
    {
        private readonly IStylesSnapshotProcessor _stylesSnapshotProcessor;
        /// <summary>
        /// Captured at the start of each execution and consumed by the processor at its end, so it
        /// always describes the document as it was before the paste.
        /// </summary>
        private StylesSnapshot _stylesSnapshot;

        public CustomShowPasteSpecialFormCommand(IRichEditControl control, IStylesSnapshotProcessor stylesSnapshotProcessor)
            : base(control)
        {
            // Rejects a null processor at construction, since NotifyEndCommandExecution calls it
            // unconditionally.
            Ensure.That(stylesSnapshotProcessor, nameof(stylesSnapshotProcessor)).IsNotNull();

            _stylesSnapshotProcessor = stylesSnapshotProcessor;
        }


        protected override void NotifyBeginCommandExecution(ICommandUIState state)
        {
            // Taken before the base begin notification and before BeginUpdate, so the snapshot
            // reflects the styles before any paste changes.
            _stylesSnapshot = new StylesSnapshot(Control.Document);
            base.NotifyBeginCommandExecution(state);

            // Paired with EndUpdate as the last step of NotifyEndCommandExecution, so the style
            // processing, bookmark removal and event all run inside the batch.
            Control.Document.BeginUpdate();
        }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Must run before the bookmark cleanup and the event, because it works from the
            // snapshot taken in NotifyBeginCommandExecution.
            _stylesSnapshotProcessor.Process(Control.Document, _stylesSnapshot);
            RemoveAnchorBookmarksFromNonMainSubDocument();
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);

            Control.Document.EndUpdate();
        }


        private void RemoveAnchorBookmarksFromNonMainSubDocument()
        {
            // Skips the cleanup for a non-WPF control or when IsSuitableSelection returns true.
            if (!(Control is RichEditControl control)
                || control.IsSuitableSelection())
            {
                return;
            }

            // Opens the sub-document at the caret for editing. It must be closed with
            // EndUpdateDocument on the same object.
            var subDoc = control.Document.CaretPosition.BeginUpdateDocument();

            // Copied to a list first, because removing items while enumerating the live Bookmarks
            // collection would modify it during iteration.
            var bookmarksToRemove = subDoc.Bookmarks.Where(b => b.IsAnchorBookmark()).ToList();

            foreach (Bookmark bookmark in bookmarksToRemove)
            {
                subDoc.Bookmarks.Remove(bookmark);
            }

            control.Document.CaretPosition.EndUpdateDocument(subDoc);
        }
    }
}
