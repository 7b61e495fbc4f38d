/*
 * Builds bookmark models for the current document's bookmarks, one model per name from its
 * ContentBookmarks. Each model is derived from the bookmark name: a display name with any note
 * prefix removed, the full name of the segment the bookmark is tied to, its start position in the
 * current segment's edited content, and a visibility flag and reference type taken from the name's
 * prefix. Every lookup re-reads CurrentDocument, so the results reflect whichever document is
 * current at call time.
 */
using System.Collections.Generic;
using System.Linq;
using Bookmarks.Contracts;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Common.Helpers;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using Data;
using EnsureThat;
using global::Services.Contracts.CurrentDocument;

namespace Bookmarks.Services;

internal class BookmarkModelGenerationService : IBookmarkModelGenerationService
{
    private readonly ICurrentDocumentService _currentDocumentService;
    private readonly IRaSegmentHierarchyService _raSegmentHierarchyService;

    public BookmarkModelGenerationService(ICurrentDocumentService currentDocumentService, IRaSegmentHierarchyService raSegmentHierarchyService)
    {
        Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
        Ensure.That(raSegmentHierarchyService, "raSegmentHierarchyService").IsNotNull();

        _currentDocumentService = currentDocumentService;
        _raSegmentHierarchyService = raSegmentHierarchyService;
    }

    public IEnumerable<BookmarkModel> GenerateBookmarkModelsFromDocumentBookmarks()
    {
        // Do not look through read-only group but rather use document difference to handle changes in segments
        // That is necessary to not display bookmarks from segments that were removed duting editing
        return _currentDocumentService.CurrentDocument.ContentBookmarks.GetAllBookmarks().Select(GenerateBookmarkModel);
    }

    public BookmarkModel GenerateBookmarkModel(string name)
    {
        // Each part is computed separately from the same name, so a single model costs one segment
        // hierarchy query and one bookmark search in the content.
        return new BookmarkModel(GetBookmarkDisplayName(name), name, GetSegmentName(name), GetBookmarkLocation(name), IsBookmarkVisible(name), GetReferenceType(name));
    }

    public int GetBookmarkLocation(string name)
    {
        // A bookmark not found in the current segment's new content gets int.MaxValue instead of
        // failing, so it compares greater than any real start position.
        return _currentDocumentService.CurrentDocument.CurrentSegment.NewContent.TryFindBookmark(name).MatchResult(b => b.Range.Start.ToInt(), int.MaxValue);
    }

    private static string GetBookmarkDisplayName(string name)
    {
        // Only the leading note prefix is cut, so NotePrefix followed by "Intro" displays as
        // "Intro"; other names pass through unchanged.
        return name.StartsWith(NoteNameHelper.NotePrefix) ? name.Substring(NoteNameHelper.NotePrefix.Length) : name;
    }

    private string GetSegmentName(string name)
    {
        // The segment id comes from the association stored in ContentBookmarks; it is passed
        // together with the document id to get the segment's full name.
        return _raSegmentHierarchyService.Execute(
            new GetSegmentItemFullNameQuery(_currentDocumentService.CurrentDocument.Id,
                _currentDocumentService.CurrentDocument.ContentBookmarks.GetAssociatedSegmentId(name)));
    }

    private static bool IsBookmarkVisible(string name)
    {
        // Note bookmarks and names starting with an underscore, such as "_abc", are hidden; all
        // other names are visible.
        return !(name.StartsWith(NoteNameHelper.NotePrefix) || name.StartsWith("_"));
    }

    private static ReferenceType GetReferenceType(string name)
    {
        return name.StartsWith(NoteNameHelper.NotePrefix) ? ReferenceType.Note : ReferenceType.Bookmark;
    }
}
