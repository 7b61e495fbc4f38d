using System.Linq;
using Bookmarks.Contracts;
using Common.DevExpressExtensions;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Interfaces;
using global::Services.Contracts.CurrentDocument;

namespace Bookmarks.Services;

/// <summary>
/// Keeps editor bookmarks and the document's ContentBookmarks repository in step.
/// </summary>
internal sealed class ManageReferencesService : IManageReferencesService
{
    private readonly ICurrentDocumentService _currentDocumentService;

    public ManageReferencesService(ICurrentDocumentService currentDocumentService)
    {
        _currentDocumentService = currentDocumentService;
    }

    public void InsertBookmarkInCurrentSelection(string name)
    {
        var document = _currentDocumentService.CurrentDocument;
        // Duplicate names are ignored, so an existing bookmark is never created twice.
        if (document.ContentBookmarks.Contains(name))
        {
            return;
        }

        InsertBookmarkInCurrentSelection(document, name);

        document.ContentBookmarks.Add(name, document.CurrentSegment.SegmentId);
    }

    public void RemoveBookmark(string name)
    {
        var document = _currentDocumentService.CurrentDocument;
        if (!document.ContentBookmarks.Contains(name))
        {
            return;
        }

        // The repository entry is removed even when the bookmark is not found in the current
        // segment content.
        document.ContentBookmarks.Remove(name, document.CurrentSegment.SegmentId);

        if (!document.CurrentSegment.NewContent.TryFindBookmark(name).Match(out var bookmarkToDelete))
        {
            return;
        }

        document.CurrentSegment.NewContent.UpdateCurrentSubDocument(sd => sd.Bookmarks.Remove(bookmarkToDelete));
    }

    public void MoveBookmark(string name)
    {
        var document = _currentDocumentService.CurrentDocument;
        if (!document.ContentBookmarks.Contains(name))
        {
            return;
        }

        // The repository is updated first, then the old editor bookmark is removed before a new
        // one is created at the selection, so only one bookmark by this name remains in the
        // current segment.
        document.ContentBookmarks.MoveBookmark(name, document.CurrentSegment.SegmentId);

        if (document.CurrentSegment.NewContent.TryFindBookmark(name).Match(out var bookmarkToDelete))
        {
            document.CurrentSegment.NewContent.UpdateCurrentSubDocument(sd => sd.Bookmarks.Remove(bookmarkToDelete));
        }

        InsertBookmarkInCurrentSelection(document, name);
    }

    public void InsertNoteNumber(string noteName)
    {
        var document = _currentDocumentService.CurrentDocument;

        var documentContent = document.CurrentSegment.NewContent;
        // The name is trimmed before the note prefix is added, so surrounding spaces never reach
        // the bookmark name.
        var noteNameToAdd = NoteNameHelper.ToAnnotationRangeName(noteName.Trim());

        documentContent.UpdateCurrentSubDocument(sd =>
        {
            // Find paragraph which caret is located in right now to get range that contains it
            var paragraph = sd.Paragraphs.Get(sd.CreatePosition(documentContent.Selections.First().Start.ToInt()));

            // Create sequence field for note numbering
            var field = sd.Fields.Create(paragraph.Range.Start, "SEQ NoteNumber");
            // Updating the field fills its result with the next sequence number, which the
            // bookmark below points at.
            field.Update();

            // Insert text and tabulator after Note Number
            sd.InsertText(field.Range.End, ".\t");

            // Create bookmark that points exactly at field result not at text and tabulator after it
            sd.Bookmarks.Create(field.ResultRange, noteNameToAdd);

            // Assign 'Note' style to current paragraph
            paragraph.Style = documentContent.ParagraphStyles["Note"];
        });

        // Add bookmark to Bookmark Repository
        document.ContentBookmarks.Add(noteNameToAdd, document.CurrentSegment.SegmentId);
    }

    public void InsertCrossReference(string bookmarkName, string fieldType)
    {
        var documentContent = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
        var firstSelection = documentContent.Selections.First();
        documentContent.UpdateCurrentSubDocument(sd =>
        {
            var insertPosition = sd.CreatePosition(firstSelection.Start.ToInt());
            // Any selected text is replaced by the field.
            sd.Delete(sd.CreateRange(insertPosition, firstSelection.Length));
            var field = sd.Fields.Create(insertPosition, $"{fieldType} {bookmarkName}");
            // Updating here gives the field its result before the emptiness check below.
            field.Update();
            // If there is no value of a field insert placeholder that can be edited after reference update
            if (string.IsNullOrEmpty(sd.GetText(field.ResultRange)))
            {
                // "@!" only marks an empty result so it stays visible and editable.
                sd.InsertText(field.ResultRange.Start, "@!");
            }
        });
    }

    public void InsertHyperlink(string displayText, string address, string targetFrame, int startPositionIndex, int selectionLength, HyperlinkAddressType addressType)
    {
        var documentContent = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
        documentContent.UpdateCurrentSubDocument(sd =>
        {
            var insertPosition = sd.CreatePosition(startPositionIndex);
            // Selected text from startPositionIndex over selectionLength is replaced by
            // displayText.
            sd.Delete(sd.CreateRange(insertPosition, selectionLength));
            var insertRange = sd.InsertText(insertPosition, displayText);
            var hyperlink = sd.Hyperlinks.Create(insertRange);
            hyperlink.Target = targetFrame;
            // A place in the document links to a bookmark through Anchor; any other type goes to
            // NavigateUri.
            if (addressType == HyperlinkAddressType.PlaceInDocument)
            {
                hyperlink.Anchor = address;
            }
            else
            {
                hyperlink.NavigateUri = address;
            }
        });
    }

    private static void InsertBookmarkInCurrentSelection(IRatDocument document, string name)
    {
        var documentContent = document.CurrentSegment.NewContent;
        var rangeCollection = documentContent.GetOrderedSelectionRanges();
        // With selections the bookmark spans from the first range start to the last range end, for
        // example 10 to 25 gives length 15; without any it is an empty bookmark at the caret.
        var startPosition = documentContent.Selections.Any() ? rangeCollection.First().NormalizedStart : documentContent.CaretPosition;
        var length = documentContent.Selections.Any() ? rangeCollection.Last().NormalizedEnd.ToInt() - startPosition.ToInt() : 0;

        // Here we need an access to bookmarks collection and there is no other way but to use document
        // in order to open collection for edit and then close it
        var subdocument = documentContent.CaretPosition.BeginUpdateDocument();
        subdocument.Bookmarks.Create(subdocument.CreatePosition(startPosition.ToInt()), length, name);
        // EndUpdate must follow BeginUpdateDocument or the document stays open for editing.
        subdocument.EndUpdate();
    }
}
