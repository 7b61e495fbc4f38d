/*
 * Removes hyperlinks, in every segment of the current document, whose target equals one of the
 * given names. Although the parameter speaks of URIs, the caller passes bookmark names, and a
 * hyperlink matches only when its NavigateUri is exactly such a name.
 */
using EnsureThat;
using Services.Contracts.CurrentDocument;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Model;

namespace Bookmarks.Services.RemoveOrphanedBookmarks
{
    internal sealed class BookmarkHyperlinksService : IBookmarkHyperlinksService
    {
        private readonly ICurrentDocumentService _currentDocumentService;

        public BookmarkHyperlinksService(ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            _currentDocumentService = currentDocumentService;
        }

        public void RemoveHyperlinks(IEnumerable<string> hyperlinkUrisToRemove)
        {
            // The HashSet drops the duplicate names the orphan service produces when several
            // fields point to the same missing bookmark. It also gives fast, exact, case-sensitive
            // matching.
            var orphanedBookmarkNames = new HashSet<string>(hyperlinkUrisToRemove);
            foreach (var segment in _currentDocumentService.CurrentDocument.DocumentSegments.GetAllSegments())
            {
                var editor = new RadDocumentEditor(segment.Content);
                foreach (var hyperlink in GetHyperlinksToRemove(segment, orphanedBookmarkNames))
                {
                    editor.DeleteHyperlink(hyperlink);
                }
            }
        }

        private IEnumerable<HyperlinkRangeStart> GetHyperlinksToRemove(
            Data.DocumentSegments.IRaSegmentContent segment,
            ISet<string> orphanedBookmarkNames)
        {
            return segment.Content
                .EnumerateChildrenOfType<HyperlinkRangeStart>()
                .Where(h => orphanedBookmarkNames.Contains(h.HyperlinkInfo.NavigateUri));
        }
    }
}
