/*
 * These sealed subclasses of the DevExpress rich-edit commands keep each base command's edit or
 * insert behavior and add domain event notifications around it. Every class overrides
 * NotifyEndCommandExecution to raise CommandThatRequiresTagsSynchronizationExecutedEvent before
 * calling the base end notification. The floating picture, line break, table and table column
 * commands also override NotifyBeginCommandExecution. There they open a document update with
 * BeginUpdate and raise an "executing" event. At the end they raise the matching "executed" event
 * and close the update with EndUpdate. The two column-insert commands also narrow when the command
 * is enabled.
 */
using Common.DevExpressExtensions;
using Common.Events;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Commands.Internal;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    // COMMANDS THAT MODIFY THE SOURCE DOCUMENT CONTENT UPON EXECUTION OR UNDO
    //----------------------------------------------------------------------------

    // EDIT
    internal sealed class CustomImeUndoCommand : ImeUndoCommand
    {
        /// <summary>
        /// The control is passed straight to the base command; no state of its own is kept, so each
        /// instance depends only on the base class and the static DomainEvents raiser.
        /// </summary>
        public CustomImeUndoCommand(IRichEditControl control) : base(control) { }
        /// <summary>
        /// The event is raised before the base end notification, so listeners hear about the undo
        /// before the base class finishes its own end-of-execution handling.
        /// </summary>
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Wraps the inner replace command with the same single end hook as the undo override, so a
    /// replace also triggers tags synchronization.
    /// </summary>
    internal sealed class CustomInnerReplaceCommand : ReplaceInnerCommand
    {
        public CustomInnerReplaceCommand(IRichEditControl control) : base(control) { }
        /// <summary>
        /// No begin hook is overridden here, so the replace runs without an extra document update
        /// around it.
        /// </summary>
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    //INSERT
    internal sealed class CustomInsertBreakCommand : InsertBreakCommand
    {
        /// <summary>
        /// From here on each insert command keeps its base insert logic untouched. Overriding
        /// NotifyEndCommandExecution is the only hook used to tell listeners that tags need
        /// synchronizing.
        /// </summary>
        public CustomInsertBreakCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// A column break gets only the end hook, so no BeginUpdate/EndUpdate pair is opened around it.
    /// </summary>
    internal sealed class CustomInsertColumnBreakCommand : InsertColumnBreakCommand
    {
        public CustomInsertColumnBreakCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertCopyrightSymbolCommand : InsertCopyrightSymbolCommand
    {
        public CustomInsertCopyrightSymbolCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertEllipsisCommand : InsertEllipsisCommand
    {
        public CustomInsertEllipsisCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertEmDashCommand : InsertEmDashCommand
    {
        public CustomInsertEmDashCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertEnDashCommand : InsertEnDashCommand
    {
        public CustomInsertEnDashCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Endnote insertion carries only the end hook; no anchor or table bookmark events are raised
    /// for it.
    /// </summary>
    internal sealed class CustomInsertEndnoteCommand : InsertEndnoteCommand
    {
        public CustomInsertEndnoteCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Caption inserts for equations and figures follow the plain end-hook pattern.
    /// </summary>
    internal sealed class CustomInsertEquationsCaptionCommand : InsertEquationsCaptionCommand
    {
        public CustomInsertEquationsCaptionCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertFiguresCaptionCommand : InsertFiguresCaptionCommand
    {
        public CustomInsertFiguresCaptionCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    // floating objects
    internal sealed class CustomInsertFloatingObjectPictureCommand : InsertFloatingObjectPictureCommand
    {
        /// <summary>
        /// Unlike the plain inserts, this command brackets its execution with a document update and
        /// anchor bookmark reposition events.
        /// </summary>
        public CustomInsertFloatingObjectPictureCommand(IRichEditControl control) : base(control) { }

        /// <summary>
        /// The base begin notification runs first, then BeginUpdate opens the batch, and only then
        /// is the executing event raised. Listeners to that event therefore run inside the same
        /// update as the insert.
        /// </summary>
        protected override void NotifyBeginCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            base.NotifyBeginCommandExecution(state);
            // This BeginUpdate is balanced only by the EndUpdate at the end of
            // NotifyEndCommandExecution. Both notifications must run for the document's update
            // count to return to where it was.
            Control.Document.BeginUpdate();
            DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutingEvent());
        }

        /// <summary>
        /// The tags event is raised before the anchor executed event, and both run while the update
        /// is still open. The base end notification comes next, and EndUpdate is last. The document
        /// therefore leaves the batched state only after the listeners and the base class are done.
        /// </summary>
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutedEvent());
            base.NotifyEndCommandExecution(state);
            // EndUpdate closes the batch opened in NotifyBeginCommandExecution and must stay the
            // final step; moving it earlier would let listeners or the base end logic run outside
            // the batch.
            Control.Document.EndUpdate();
        }
    }

    internal sealed class CustomInsertFootnoteCommand : InsertFootnoteCommand
    {
        /// <summary>
        /// Footnote insertion, like the endnote one above, raises only the tags synchronization
        /// event.
        /// </summary>
        public CustomInsertFootnoteCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertHyphenCommand : InsertHyphenCommand
    {
        /// <summary>
        /// Plain and non-breaking hyphens are wrapped as separate classes, each with its own
        /// identical end hook.
        /// </summary>
        public CustomInsertHyphenCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// A line break uses the same bracketed pattern as the floating picture command. It opens an
    /// update at begin and raises the anchor executing and executed events around execution, with
    /// tags synchronization at the end.
    /// </summary>
    internal sealed class CustomInsertLineBreakCommand : InsertLineBreakCommand
    {
        public CustomInsertLineBreakCommand(IRichEditControl control) : base(control) { }

        /// <summary>
        /// The order matches the floating picture command: base notification, then BeginUpdate,
        /// then the executing event.
        /// </summary>
        protected override void NotifyBeginCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            base.NotifyBeginCommandExecution(state);
            Control.Document.BeginUpdate();
            DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutingEvent());
        }

        /// <summary>
        /// Tags synchronization comes before the anchor executed event, and EndUpdate stays last to
        /// balance the BeginUpdate from the begin hook.
        /// </summary>
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutedEvent());
            base.NotifyEndCommandExecution(state);
            Control.Document.EndUpdate();
        }
    }

    internal sealed class CustomInsertNonBreakingHyphenCommand : InsertNonBreakingHyphenCommand
    {
        public CustomInsertNonBreakingHyphenCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertNonBreakingSpaceCommand : InsertNonBreakingSpaceCommand
    {
        public CustomInsertNonBreakingSpaceCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// Page and section breaks get only the end hook, unlike the line break above, so they raise no
    /// anchor events and open no update.
    /// </summary>
    internal sealed class CustomInsertPageBreakCommand : InsertPageBreakCommand
    {
        public CustomInsertPageBreakCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// The page count field insert is announced like any other content change, through the single
    /// tags synchronization event.
    /// </summary>
    internal sealed class CustomInsertPageCountFieldCommand : InsertPageCountFieldCommand
    {
        public CustomInsertPageCountFieldCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    /// <summary>
    /// The page number field insert mirrors the page count field command.
    /// </summary>
    internal sealed class CustomInsertPageNumberFieldCommand : InsertPageNumberFieldCommand
    {
        public CustomInsertPageNumberFieldCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertParagraphCommand : InsertParagraphCommand
    {
        /// <summary>
        /// Paragraph insertion raises only the tags event; no anchor reposition events are raised
        /// for it.
        /// </summary>
        public CustomInsertParagraphCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    //picture objects
    internal sealed class CustomInsertPictureCommand : InsertPictureCommand
    {
        public CustomInsertPictureCommand(IRichEditControl control) : base(control) { }

        /// <summary>
        /// Inline picture insertion raises only tags synchronization. The anchor events are raised
        /// only by the floating picture variant above.
        /// </summary>
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertPictureInnerCommand : InsertPictureInnerCommand
    {
        /// <summary>
        /// The inner picture command is wrapped on its own. It raises its own tags event whenever
        /// it ends, independently of CustomInsertPictureCommand.
        /// </summary>
        public CustomInsertPictureInnerCommand(IRichEditControl control) : base(control) { }

        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertRegisteredTrademarkSymbolCommand : InsertRegisteredTrademarkSymbolCommand
    {
        public CustomInsertRegisteredTrademarkSymbolCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertSectionBreakContinuousCommand : InsertSectionBreakContinuousCommand
    {
        /// <summary>
        /// The continuous, even-page, next-page and odd-page section break commands are four
        /// separate wrappers with identical end hooks.
        /// </summary>
        public CustomInsertSectionBreakContinuousCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertSectionBreakEvenPageCommand : InsertSectionBreakEvenPageCommand
    {
        public CustomInsertSectionBreakEvenPageCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertSectionBreakNextPageCommand : InsertSectionBreakNextPageCommand
    {
        public CustomInsertSectionBreakNextPageCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertSectionBreakOddPageCommand : InsertSectionBreakOddPageCommand
    {
        public CustomInsertSectionBreakOddPageCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertSymbolCommand : InsertSymbolCommand
    {
        /// <summary>
        /// The generic symbol insert gets the same end hook as the specific symbol commands above.
        /// </summary>
        public CustomInsertSymbolCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertTabCommand : InsertTabCommand
    {
        /// <summary>
        /// Tab insertion is treated as a content change and raises the tags event like the other
        /// inserts.
        /// </summary>
        public CustomInsertTabCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    // tables
    internal sealed class CustomInsertTableColumnToTheLeftCommand : InsertTableColumnToTheLeftCommand
    {
        /// <summary>
        /// Inserting a column to the left adds three things to the base command: a stricter enabled
        /// check, a document update around execution, and table-specific bookmark events tagged
        /// with the column side.
        /// </summary>
        public CustomInsertTableColumnToTheLeftCommand(IRichEditControl control) : base(control) { }

        /// <summary>
        /// The base state is computed first, and this override can only turn Enabled off, never on.
        /// </summary>
        protected override void UpdateUIStateCore(DevExpress.Utils.Commands.ICommandUIState state)
        {
            base.UpdateUIStateCore(state);
            // The && chain short-circuits: if the base already disabled the command, the extension
            // method is not called. If Control is not the WPF RichEditControl, the as cast yields
            // null, the pattern fails and Enabled becomes false.
            state.Enabled = state.Enabled && (Control as RichEditControl) is RichEditControl control && control.IsSelectionSuitableForTableOperations();
        }

        /// <summary>
        /// The executing event carries EditTableCommandType.InsertColumnToLeft so listeners can
        /// tell which side the column goes to. It is raised after BeginUpdate, inside the batch.
        /// </summary>
        protected override void NotifyBeginCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            base.NotifyBeginCommandExecution(state);
            Control.Document.BeginUpdate();
            DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutingEvent(Common.Enums.EditTableCommandType.InsertColumnToLeft));
        }

        /// <summary>
        /// The table bookmark executed event is raised before tags synchronization. This is the
        /// reverse of the anchor commands, where tags synchronization comes first. EndUpdate again
        /// closes the batch last.
        /// </summary>
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutedEvent(Common.Enums.EditTableCommandType.InsertColumnToLeft));
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
            Control.Document.EndUpdate();
        }
    }

    internal sealed class CustomInsertTableColumnToTheRightCommand : InsertTableColumnToTheRightCommand
    {
        /// <summary>
        /// This mirrors the left-column command, differing only in passing
        /// EditTableCommandType.InsertColumnToRight to both table events.
        /// </summary>
        public CustomInsertTableColumnToTheRightCommand(IRichEditControl control) : base(control) { }

        /// <summary>
        /// The enabled rule is the same as for the left insert: base state, a WPF RichEditControl,
        /// and the selection check from the extension method must all hold.
        /// </summary>
        protected override void UpdateUIStateCore(DevExpress.Utils.Commands.ICommandUIState state)
        {
            base.UpdateUIStateCore(state);
            state.Enabled = state.Enabled && (Control as RichEditControl) is RichEditControl control && control.IsSelectionSuitableForTableOperations();
        }

        /// <summary>
        /// Begin order: base notification, BeginUpdate, then the executing event tagged
        /// InsertColumnToRight.
        /// </summary>
        protected override void NotifyBeginCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            base.NotifyBeginCommandExecution(state);
            Control.Document.BeginUpdate();
            DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutingEvent(Common.Enums.EditTableCommandType.InsertColumnToRight));
        }

        /// <summary>
        /// End order: the table executed event, then tags synchronization, then the base end
        /// notification, then EndUpdate.
        /// </summary>
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutedEvent(Common.Enums.EditTableCommandType.InsertColumnToRight));
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
            Control.Document.EndUpdate();
        }
    }

    internal sealed class CustomInsertTableCommand : InsertTableCommand
    {
        /// <summary>
        /// Whole-table insertion uses the anchor bookmark events rather than the table bookmark
        /// events used by the column inserts.
        /// </summary>
        public CustomInsertTableCommand(IRichEditControl control) : base(control) { }

        /// <summary>
        /// This follows the floating picture command's begin sequence, so anchor listeners run
        /// inside the document update.
        /// </summary>
        protected override void NotifyBeginCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            base.NotifyBeginCommandExecution(state);
            Control.Document.BeginUpdate();
            DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutingEvent());
        }

        /// <summary>
        /// Tags synchronization precedes the anchor executed event, and EndUpdate balances the
        /// BeginUpdate from the begin hook.
        /// </summary>
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutedEvent());
            base.NotifyEndCommandExecution(state);
            Control.Document.EndUpdate();
        }
    }

    internal sealed class CustomInsertTableInnerCommand : InsertTableInnerCommand
    {
        /// <summary>
        /// The inner table command has only the end hook. It opens no update of its own and raises
        /// no anchor events, unlike CustomInsertTableCommand.
        /// </summary>
        public CustomInsertTableInnerCommand(IRichEditControl control) : base(control) { }

        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertTableOfContentsCommand : InsertTableOfContentsCommand
    {
        /// <summary>
        /// The table of contents insert raises only the tags synchronization event.
        /// </summary>
        public CustomInsertTableOfContentsCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertTableOfEquationsCommand : InsertTableOfEquationsCommand
    {
        /// <summary>
        /// Tables of equations, figures and tables mirror the table of contents command with the
        /// same single end hook.
        /// </summary>
        public CustomInsertTableOfEquationsCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertTableOfFiguresCommand : InsertTableOfFiguresCommand
    {
        public CustomInsertTableOfFiguresCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

    internal sealed class CustomInsertTableOfTablesCommand : InsertTableOfTablesCommand
    {
        public CustomInsertTableOfTablesCommand(IRichEditControl control) : base(control) { }
        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }

}
