/*
 * Splits the current segment at the caret: when the caret is in the main body of the segment's
 * editor document and is outside any table and strictly inside no anchor bookmark, Execute
 * activates the "OutlinePanel" panel and then publishes a split request with the segment id and
 * the caret position. The event is published only after the panel activation has completed.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using GalveRia.Commands.Contracts;
using Common.Commands;
using Common.DevExpressExtensions;
using Common.Navigation;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments.Contracts.Events;
using Services.Contracts.CurrentDocument;
using Prism.Events;

namespace GalveRia.Commands
{
    /// <summary>
    /// Implements a command that splits the current document segment into two segments into the current caret position.
    /// </summary>
    internal sealed class SplitDocumentSegmentCommand : AsyncRelayCommand, ISplitDocumentSegmentCommand, ICommand
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IPanelManager _panelManager;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Initializes the new instance of the <see cref="SplitDocumentSegmentCommand" /> class.
        /// </summary>
        /// <param name="currentDocumentService">The <see cref="ICurrentDocumentService" />.</param>
        /// <param name="panelManager">The <see cref="IPanelManager" />.</param>
        /// <param name="eventAggregator">The <see cref="IEventAggregator" />.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="currentDocumentService" /> or <paramref name="panelManager" /> or <paramref name="eventAggregator" /> is <c>null</c>.
        /// </exception>
        public SplitDocumentSegmentCommand(ICurrentDocumentService currentDocumentService, IPanelManager panelManager, IEventAggregator eventAggregator)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(panelManager, nameof(panelManager)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _panelManager = panelManager;
            _eventAggregator = eventAggregator;

            // Hands Execute and CanExecute to the async relay base, which calls them to run the
            // command and to decide whether it is enabled.
            InitializeAsyncDelegates(Execute, CanExecute);
        }

        /// <summary>
        /// Splits current document segment into the current caret position.
        /// </summary>
        private async Task Execute()
        {
            // Awaited, so the publish below runs only after the panel activation finishes.
            await _panelManager.ActivatePanelAsync("OutlinePanel");

            RaiseSplitRequestedEvent();
        }

        private void RaiseSplitRequestedEvent()
        {
            IRaSegmentContent currentSegment = ((IDocumentSegmentsContainer)_currentDocumentService.CurrentDocument).CurrentSegment;
            // Builds a new position from the caret's integer offset rather than passing
            // CaretPosition itself in the payload.
            DocumentPosition caretPosition = currentSegment.NewContent.CreatePosition(currentSegment.NewContent.CaretPosition.ToInt());
            _eventAggregator.GetEvent<SegmentSplitRequestedEvent>().Publish(new SegmentSplitRequestedEventPayload(currentSegment.SegmentId, caretPosition));
        }

        private bool CanExecute()
        {
            // Checked before the cast below, so having no open document disables the command
            // instead of failing.
            if (_currentDocumentService.CurrentDocument == null)
                return false;

            Document document = ((IDocumentSegmentsContainer)_currentDocumentService.CurrentDocument).CurrentSegment.NewContent;

            // All three conditions must hold: the active piece table is the main one rather than
            // another piece table, the caret is outside tables, and the caret is outside anchor
            // bookmarks.
            return document
                   .GetDocumentModel()
                   .ActivePieceTable
                   .IsMain && IsNotInsideTable(document) && IsNotInsideTag(document);
        }

        private static bool IsNotInsideTable(Document document)
        {
            return document.Tables.GetTableCell(document.CaretPosition) == null;
        }

        private static bool IsNotInsideTag(Document document)
        {
            // The comparisons are strict, so for an anchor bookmark spanning 10 to 20, a caret at
            // 10 or 20 is allowed, while a caret at 15 blocks the split.
            return !document.Bookmarks.Any(b => b.IsAnchorBookmark() && b.Range.Start < document.CaretPosition && document.CaretPosition < b.Range.End);
        }
    }
}
