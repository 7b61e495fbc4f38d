/*
 * Subclasses of DevExpress rich edit commands that keep the editor's built-in behaviour and hook
 * the command lifecycle to tell the rest of the application what changed. Most of them only raise
 * a tags-synchronization domain event in NotifyEndCommandExecution, before the base end
 * notification runs. A few also raise paired executing/executed bookmark-reposition events and
 * wrap the command in Document.BeginUpdate/EndUpdate, opened in the begin override and closed in
 * the end override. The paste and redo commands capture styles snapshots (and, for redo, a report
 * options snapshot) when execution begins and hand them to injected processors when it ends, so
 * those overrides rely on running in that order on the same instance. Three commands also narrow
 * or replace the enabled state computed by the base class.
 */
using System.Linq;
using System.Windows.Controls;
using DevExpress.Utils.Commands;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using EnsureThat;
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Events;
using Data.DocumentSegments;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Presentation.Contracts;

namespace GalveRia.Commands.OverrideInEditor
{
    #region Commands before

    /// <summary>
    /// Adds only the post-execution tags-synchronization event to the table caption insert; enabled
    /// state and execution stay as in the base command.
    /// </summary>
    internal sealed class CustomInsertTablesCaptionCommand : InsertTablesCaptionCommand
    {
        public CustomInsertTablesCaptionCommand(IRichEditControl control)
            : base(control){}

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised before the base end notification, so subscribers run while the command is
            // still finishing; every end override in this group raises its events before calling
            // the base.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Inserts a table row above while keeping table bookmarks and tags in step; the whole
    /// execution runs inside one document update block.
    /// </summary>
    internal sealed class CustomInsertTableRowAboveCommand : InsertTableRowAboveCommand
    {
        public CustomInsertTableRowAboveCommand(IRichEditControl control)
            : base(control) { }

        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);
            // The &= can only turn the base result off, never on. If the base disables the command
            // it stays disabled, and when Control is not the WPF RichEditControl the pattern match
            // fails and the command is disabled whatever the selection. For example, base Enabled
            // true with an unsuitable selection gives false.
            state.Enabled &= Control is RichEditControl richEditControl && richEditControl.IsSelectionSuitableForTableOperations();
        }

        protected override void NotifyBeginCommandExecution(ICommandUIState state)
        {
            base.NotifyBeginCommandExecution(state);
            // Each BeginUpdate here is balanced only by the EndUpdate in
            // NotifyEndCommandExecution, so these two overrides must run as a pair. The block is
            // opened after the base begin notification.
            Control.Document.BeginUpdate();
            // Handlers learn the kind of table edit from InsertRowAbove; the executed event at the
            // end carries the same value, so the two can be matched.
            DomainEvents.Raise(
                new CommandThatRequiresBookmarkRepositionInTableExecutingEvent(EditTableCommandType.InsertRowAbove));
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised while the update block from the begin override is still open, and ahead of
            // the tags-synchronization event.
            DomainEvents.Raise(
                new CommandThatRequiresBookmarkRepositionInTableExecutedEvent(EditTableCommandType.InsertRowAbove));
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
            // EndUpdate comes last, after both events and the base end notification, so any
            // document changes they make fall inside the block opened at the start.
            Control.Document.EndUpdate();
        }
    }

    /// <summary>
    /// Unlike the row-above variant, this one opens no update block and raises no bookmark events;
    /// it shares only the selection check and the tags event.
    /// </summary>
    internal sealed class CustomInsertTableRowBelowCommand : InsertTableRowBelowCommand
    {

        public CustomInsertTableRowBelowCommand(IRichEditControl control)
            : base(control) { }

        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);
            // Same narrowing as the row-above command: disabled when the base disables it, when
            // Control is not a RichEditControl, or when IsSelectionSuitableForTableOperations
            // returns false.
            state.Enabled &= Control is RichEditControl richEditControl && richEditControl.IsSelectionSuitableForTableOperations();
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Typed text runs inside one document update and is bracketed by anchor-bookmark reposition
    /// events.
    /// </summary>
    internal sealed class CustomInsertTextCommand : InsertTextCommand
    {
        public CustomInsertTextCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyBeginCommandExecution(ICommandUIState state)
        {
            base.NotifyBeginCommandExecution(state);
            // Opened after the base begin notification and balanced by EndUpdate in the end
            // override; the executing event below is raised inside this block.
            Control.Document.BeginUpdate();
            DomainEvents.Raise(
                new CommandThatRequiresAnchorBookmarkRepositionExecutingEvent());
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Here the tags event comes before the anchor-bookmark executed event, the reverse of
            // the row-above command's order of bookmark event then tags event.
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            DomainEvents.Raise(
                new CommandThatRequiresAnchorBookmarkRepositionExecutedEvent());
            base.NotifyEndCommandExecution(state);
            // Closing the update last keeps changes made by the event handlers and the base end
            // notification in the block opened at the start.
            Control.Document.EndUpdate();
        }
    }

    /// <summary>
    /// Text box insertion raises only the tags event when it ends.
    /// </summary>
    internal sealed class CustomInsertTextBoxCommand : InsertTextBoxCommand
    {
        public CustomInsertTextBoxCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Trademark symbol insertion raises only the tags event, before the base end notification.
    /// </summary>
    internal sealed class CustomInsertTrademarkSymbolCommand : InsertTrademarkSymbolCommand
    {
        public CustomInsertTrademarkSymbolCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
    #endregion

    #region Commands after

    /// <summary>
    /// Moving to the last data record raises the tags event when the command finishes.
    /// </summary>
    internal sealed class CustomLastDataRecordCommand : LastDataRecordCommand
    {
        public CustomLastDataRecordCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Merging table cells raises the tags event after the merge.
    /// </summary>
    internal sealed class CustomMergeTableCellsCommand : MergeTableCellsCommand
    {
        public CustomMergeTableCellsCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Menu variant of the merge command, with the same tags event.
    /// </summary>
    internal sealed class CustomMergeTableElementMenuCommand : MergeTableElementMenuCommand
    {
        public CustomMergeTableElementMenuCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Creating a comment raises the tags event when it ends.
    /// </summary>
    internal sealed class CustomNewCommentCommand : NewCommentCommand
    {
        public CustomNewCommentCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Context-menu variant of new comment, with the same tags event.
    /// </summary>
    internal sealed class CustomNewCommentContentMenuCommand : NewCommentContentMenuCommand
    {
        public CustomNewCommentContentMenuCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Moving to the next tracked change raises the tags event.
    /// </summary>
    internal sealed class CustomNextChangeCommand : NextChangeCommand
    {
        public CustomNextChangeCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Overtyped text raises only the tags event; unlike inserted text there is no update block or
    /// anchor-bookmark event here.
    /// </summary>
    internal sealed class CustomOvertypeTextCommand : OvertypeTextCommand
    {
        public CustomOvertypeTextCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Paste snapshots styles before execution, processes them afterwards, and removes anchor
    /// bookmarks from the caret's sub-document when the selection fails IsSuitableSelection, all
    /// inside one document update.
    /// </summary>
    internal sealed class CustomPasteSelectionCommand : PasteSelectionCommand
    {
        /// <summary>
        /// Set once in the constructor; Ensure.That throws for null, so it is never null
        /// afterwards.
        /// </summary>
        private readonly IStylesSnapshotProcessor _stylesSnapshotProcessor;

        #region 將類型為IStylesSnapshotProcessor的參數注入

        public CustomPasteSelectionCommand(IRichEditControl control, IStylesSnapshotProcessor stylesSnapshotProcessor)
            : base(control)
        {
            Ensure.That(stylesSnapshotProcessor, nameof(stylesSnapshotProcessor)).IsNotNull();
            _stylesSnapshotProcessor = stylesSnapshotProcessor;
        }
        #endregion

        #region 執行時期的變數
        /// <summary>
        /// Per-execution state: written in NotifyBeginCommandExecution and read in
        /// NotifyEndCommandExecution, so it holds the snapshot of the latest execution on this
        /// instance.
        /// </summary>
        private StylesSnapshot _stylesSnapshot;
        #endregion

        protected override void NotifyBeginCommandExecution(ICommandUIState state)
        {
            // Taken before the base begin notification and before BeginUpdate, so it records the
            // document's styles as they were before anything was pasted.
            _stylesSnapshot = new StylesSnapshot(Control.Document);
            base.NotifyBeginCommandExecution(state);
            Control.Document.BeginUpdate();
            // Raised inside the update block, as in the insert-text command.
            DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutingEvent());
        }

        #region 改寫Command.NotifyEndCommandExecution
        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // The processor gets the document as it is after the paste together with the snapshot
            // taken before it. Bookmark cleanup follows, and both happen before any event is
            // raised, so subscribers see the processed document.
            _stylesSnapshotProcessor.Process(Control.Document, _stylesSnapshot);
            RemoveAnchorBookmarksFromNonMainSubDocument();

            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutedEvent());
            base.NotifyEndCommandExecution(state);
            Control.Document.EndUpdate();
        }
        /// <summary>
        /// Returns without changes when Control is not a RichEditControl or when
        /// IsSuitableSelection() is true. Otherwise it opens the sub-document at the caret for
        /// editing and removes every bookmark in it for which IsAnchorBookmark() is true.
        /// </summary>
        private void RemoveAnchorBookmarksFromNonMainSubDocument()
        {
            if (!(Control is RichEditControl control) || control.IsSuitableSelection())
            {
                return;
            }
            var subDocuemtn = control.Document.CaretPosition.BeginUpdateDocument();
            // ToList copies the matches first, because removing from Bookmarks while lazily
            // enumerating Where over it would change the collection being iterated.
            foreach (var bookmark in subDocuemtn.Bookmarks.Where(b => b.IsAnchorBookmark()).ToList())
            {
                subDocuemtn.Bookmarks.Remove(bookmark);
            }
            // Must receive the same sub-document instance that BeginUpdateDocument returned, so
            // that the edit session opened above is closed.
            control.Document.CaretPosition.EndUpdateDocument(subDocuemtn);
        }
        #endregion
    }

    /// <summary>
    /// Moving to the previous tracked change raises the tags event, like its next-change
    /// counterpart.
    /// </summary>
    internal sealed class CustomPreviousChangeCommand : PrevChangeCommand
    {
        public CustomPreviousChangeCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomRedoCommand : RedoCommand
    {
        /// <summary>
        /// Injected services; the constructor checks each with Ensure.That, which throws on null.
        /// </summary>
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IStylesSnapshotProcessor _stylesSnapshotProcessor;
        private readonly IReportOptionsSnapshotProcessor _reportOptionsSnapshotProcessor;

        #region 將類型為ICurrentDocumentService, IRaSegmentHierarchyService, IStylesSnapshotProcessor, IReportOptionsSnapshotProcessor的參數注入
        public CustomRedoCommand(IRichEditControl control, ICurrentDocumentService currentDocumentService, IRaSegmentHierarchyService segmentHierarchyService, IStylesSnapshotProcessor stylesSnapshotProcessor, IReportOptionsSnapshotProcessor reportOptionsSnapshotProcessor)
            : base(control)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(stylesSnapshotProcessor, nameof(stylesSnapshotProcessor)).IsNotNull();
            Ensure.That(reportOptionsSnapshotProcessor, nameof(reportOptionsSnapshotProcessor)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _segmentHierarchyService = segmentHierarchyService;
            _stylesSnapshotProcessor = stylesSnapshotProcessor;
            _reportOptionsSnapshotProcessor = reportOptionsSnapshotProcessor;
        }
        #endregion

        #region 執行時期的變數
        /// <summary>
        /// Both snapshots are written in the begin override and consumed in the end override of the
        /// same execution.
        /// </summary>
        private StylesSnapshot _stylesSnapshot;
        private ReportOptionsSnapshot _reportOptionsSnapshot;
        #endregion

        /// <summary>
        /// Unlike the table-row commands, the base result is overwritten, not narrowed: the command
        /// is enabled only when the history allows the operation and the control passes the
        /// visibility and read-only checks below.
        /// </summary>
        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);
            // Passes when Control is a RichEditControl whose Parent is a visible Grid, and the
            // control is either editable or read-only with a current segment of type
            // EditableTable. A Parent that is not a Grid yields null, and null == true is false,
            // so the command is disabled; a read-only control with no current document gets null
            // from TryGetCurrentSegmentType, which also fails the comparison.
            if (Control is RichEditControl richEditControl &&
                (richEditControl.Parent as Grid)?.IsVisible == true &&
                (!richEditControl.ReadOnly || richEditControl.ReadOnly && TryGetCurrentSegmentType() == SegmentType.EditableTable))
                state.Enabled = CanPerformHistoryOperation(DocumentModel.History);
            else
                state.Enabled = false;
        }

        protected override void NotifyBeginCommandExecution(ICommandUIState state)
        {
            // Snapshots are taken before the base begin notification, so they describe the
            // document before the redone actions are applied. Unlike paste, no update block or
            // bookmark events are used here.
            _stylesSnapshot = new StylesSnapshot(Control.Document);
            _reportOptionsSnapshot = new ReportOptionsSnapshot(Control.Document);
            base.NotifyBeginCommandExecution(state);
        }

        #region 改寫Command.NotifyEndCommandExecution

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Styles are processed against the current document and the pre-redo snapshot, while
            // the report options processor takes only its snapshot; both run before the tags
            // event.
            _stylesSnapshotProcessor.Process(Control.Document, _stylesSnapshot);
            _reportOptionsSnapshotProcessor.Process(_reportOptionsSnapshot);
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
        #endregion

        #region 幫助方法
        /// <summary>
        /// Returns null when no document is open, which UpdateUIStateCore treats as not an editable
        /// table. Otherwise it queries the segment hierarchy with the document's Id and its
        /// CurrentSegment's SegmentId; CurrentSegment is dereferenced without a check, so an open
        /// document is expected to have a current segment.
        /// </summary>
        private SegmentType? TryGetCurrentSegmentType()
        {
            var document = _currentDocumentService.CurrentDocument;
            if (document is null)
                return null;
            return _segmentHierarchyService.Execute(
                new GetSegmentTypeQuery(document.Id, document.CurrentSegment.SegmentId));
        }
        #endregion
    }

    /// <summary>
    /// Rejecting all changes and stopping tracking raises the tags event afterwards.
    /// </summary>
    internal sealed class CustomRejectAllChangesAndStopTrackingCommand : RejectAllChangesAndStopTracking
    {
        public CustomRejectAllChangesAndStopTrackingCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Rejecting all changes raises the tags event afterwards.
    /// </summary>
    internal sealed class CustomRejectAllChangesCommand : RejectAllChangesCommand
    {
        public CustomRejectAllChangesCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Variant that rejects the changes currently shown, with the same tags event.
    /// </summary>
    internal sealed class CustomRejectAllChangesShownCommand : RejectAllChangesShownCommand
    {
        public CustomRejectAllChangesShownCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Rejecting a change and moving on to the next raises the tags event once the command ends.
    /// </summary>
    internal sealed class CustomRejectAndMoveToNextChangeCommand : RejectAndMoveToNextChangeCommand
    {
        public CustomRejectAndMoveToNextChangeCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {

            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Derives from RejectBarItemCommand; like the other reject commands it adds only the tags
    /// event.
    /// </summary>
    internal sealed class CustomRejectChangeCommand : RejectBarItemCommand
    {
        public CustomRejectChangeCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Rejecting the current change raises the tags event.
    /// </summary>
    internal sealed class CustomRejectCurrentChangeCommand : RejectCurrentChangeCommand
    {
        public CustomRejectCurrentChangeCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Removing a hyperlink field raises the tags event afterwards.
    /// </summary>
    internal sealed class CustomRemoveHyperlinkCommand : RemoveHyperlinkFieldCommand
    {
        public CustomRemoveHyperlinkCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Replace-all raises a single tags event when the whole command ends.
    /// </summary>
    internal sealed class CustomReplaceAllForwardCommand : ReplaceAllForwardCommand
    {
        public CustomReplaceAllForwardCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Single replace raises the tags event when it ends.
    /// </summary>
    internal sealed class CustomReplaceCommand : ReplaceCommand
    {
        public CustomReplaceCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Forward replace raises the tags event when it ends.
    /// </summary>
    internal sealed class CustomReplaceForwardCommand : ReplaceForwardCommand
    {
        public CustomReplaceForwardCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Replacing a misspelled word raises the tags event.
    /// </summary>
    internal sealed class CustomReplaceMisspellingCommand : ReplaceMisspellingCommand
    {
        public CustomReplaceMisspellingCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Resetting merging raises the tags event.
    /// </summary>
    internal sealed class CustomResetMergingCommand : ResetMergingCommand
    {
        public CustomResetMergingCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Switching the display to field codes raises the tags event.
    /// </summary>
    internal sealed class CustomShowAllFieldCodesCommand : DevExpress.XtraRichEdit.Commands.ShowAllFieldCodesCommand
    {
        public CustomShowAllFieldCodesCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Switching the display to field results raises the tags event.
    /// </summary>
    internal sealed class CustomShowAllFieldResultsCommand : ShowAllFieldResultsCommand
    {
        public CustomShowAllFieldResultsCommand(IRichEditControl control)
            : base(control) { }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(
                new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
    #endregion
}
