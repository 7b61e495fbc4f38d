using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using Common;
using Common.DevExpressExtensions;
using Common.Events;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;

namespace GalveRia.Handlers
{
    /// <summary>
    /// Handles <see cref="CommandThatRequiresAnchorBookmarkRepositionExecutingEvent"/> and
    /// <see cref="CommandThatRequiresAnchorBookmarkRepositionExecutedEvent"/> to reposition anchor bookmarks if necessary.
    /// </summary>
    internal sealed class AnchorBookmarkRepositionHandler
        : IHandles<CommandThatRequiresAnchorBookmarkRepositionExecutingEvent>,
        IHandles<CommandThatRequiresAnchorBookmarkRepositionExecutedEvent>
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        /// <summary>
        /// Filled by the executing handler and read by the executed handler, so the two events must
        /// arrive in that order for the same command.
        /// </summary>
        private IDictionary<string, DocumentRange> _bookmarkToRepositionRangesByName = new Dictionary<string, DocumentRange>();

        public AnchorBookmarkRepositionHandler(ICurrentDocumentService currentDocumentService)
        {
            _currentDocumentService = currentDocumentService;
        }

        /// <summary>
        /// Gathers all anchor bookmarks whose ranges should be changed based on the specified event message.
        /// </summary>
        /// <param name="event">
        /// An event containing information for establishing the range that will be used to compute whether anchors
        /// should have their ranges modified.
        /// </param>
        public void Handle(CommandThatRequiresAnchorBookmarkRepositionExecutingEvent @event)
        {
            // Clearing first means ranges from a previous command are never applied to this one.
            _bookmarkToRepositionRangesByName.Clear();
            // When the event names no document, the new content of the current segment is used,
            // matching the executed handler so both look at the same document.
            var document = @event.Document ?? _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
            // Without an explicit range, the current selection is treated as the range being
            // updated.
            var updatingAnchorBookmarkRange = (NativeDocumentRange)@event.UpdatingAnchorBookmarkRange 
                ?? (NativeDocumentRange)document.Selection;

            // Collects the other tag anchors that start exactly where the updated range ends, for
            // example a bookmark starting at 120 when the range ends at 120; these would otherwise
            // be stretched by text inserted at that boundary.
            _bookmarkToRepositionRangesByName = document.Bookmarks
                .Where(bookmark =>
                {
                    string bookmarkAnchorId;
                    return bookmark.TryGetTagAnchorId(out bookmarkAnchorId)
                           && bookmarkAnchorId != @event.UpdatingAnchorBookmarkId
                           && bookmark.Range.Start == updatingAnchorBookmarkRange.NormalizedEnd;
                })
                .ToDictionary(bookmark => bookmark.Name, bookmark => bookmark.Range);
        }

        /// <summary>
        /// Updates any necessary anchor bookmarks based on the specified event message.
        /// </summary>
        /// <param name="event">
        /// An event indicating the source document that has been changed.
        /// </param>
        public void Handle(CommandThatRequiresAnchorBookmarkRepositionExecutedEvent @event)
        {
            if (!_bookmarkToRepositionRangesByName.Any())
            {
                return;
            }

            var document = @event.Document ?? _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
            // The list is copied because bookmarks are removed and created while looping.
            foreach (var bookmark in document.Bookmarks.ToList())
            {
                DocumentRange repositionRange;

                // A bookmark whose length has not changed was not stretched, so it keeps its
                // current range.
                if (!_bookmarkToRepositionRangesByName.TryGetValue(bookmark.Name, out repositionRange)
                    || repositionRange.Length == bookmark.Range.Length)
                {
                    continue;
                }

                string bookmarkName = bookmark.Name;
                // A bookmark range cannot be changed in place, so it is removed and recreated
                // under the same name with its range from before the command.
                document.Bookmarks.Remove(bookmark);
                document.Bookmarks.Create(repositionRange, bookmarkName);
            }
        }
    }
}
