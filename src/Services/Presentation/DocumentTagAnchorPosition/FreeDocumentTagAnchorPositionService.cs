/*
 * Selects tag anchors by id in the current rich edit editor and can also scroll to them. The
 * anchors are first resolved in the current document's tag anchor model, and if none are found
 * nothing changes. Otherwise the segment of the first anchor is made active and awaited. Only then
 * are the bookmarks for the ids read from the editor's document and turned into start and end
 * positions. A non-empty result is selected between the selection-changing and selection-changed
 * events, with an optional scroll to the first range. An empty result clears the editor selection.
 */
namespace Services.Presentation.DocumentTagAnchorPosition
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Common.Extensions;
    using Data;
    using DevExpress.XtraRichEdit.API.Native;
    using EnsureThat;
    using global::Services.Contracts.CurrentDocument;
    using global::Services.Contracts.Tagging;
    using global::Services.Presentation.Contracts;

    internal sealed class FreeDocumentTagAnchorPositionService : IFreeDocumentTagAnchorPositionService
    {
        private readonly ITagAnchorLocationService _tagAnchorLocationService;
        private readonly ITagAnchorSelectionService _tagAnchorSelectionService;
        private readonly IAnchorEnumerationService _anchorEnumerationService;
        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
        private readonly ICurrentDocumentService _currentDocumentService;

        public FreeDocumentTagAnchorPositionService(
            ITagAnchorLocationService tagAnchorLocationService,
            ITagAnchorSelectionService tagAnchorSelectionService,
            IAnchorEnumerationService anchorEnumerationService,
            INewCurrentDocumentEditorService newCurrentDocumentEditorService,
            ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(tagAnchorLocationService, nameof(tagAnchorLocationService)).IsNotNull();
            Ensure.That(tagAnchorSelectionService, nameof(tagAnchorSelectionService)).IsNotNull();
            Ensure.That(anchorEnumerationService, nameof(anchorEnumerationService)).IsNotNull();
            Ensure.That(newCurrentDocumentEditorService, nameof(newCurrentDocumentEditorService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _tagAnchorLocationService = tagAnchorLocationService;
            _tagAnchorSelectionService = tagAnchorSelectionService;
            _anchorEnumerationService = anchorEnumerationService;
            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
            _currentDocumentService = currentDocumentService;
        }

        public Task SelectAsync(IReadOnlyCollection<string> tagAnchorIds)
        {
            return SelectTagAnchorsAsync(tagAnchorIds, shouldScroll: false);
        }

        public Task SelectAndLocateAsync(IReadOnlyCollection<string> tagAnchorIds)
        {
            return SelectTagAnchorsAsync(tagAnchorIds, shouldScroll: true);
        }

        public Task SelectAndLocateAsync(string anchorId)
        {
            // Wraps the single id in a one-item read-only collection and always scrolls.
            return SelectAndLocateAsync(anchorId.Yield().ToReadOnly());
        }

        private async Task SelectTagAnchorsAsync(IReadOnlyCollection<string> tagAnchorIds, bool shouldScroll)
        {
            var tagAnchors = GetTagAnchors(tagAnchorIds);

            // Ids unknown to the document model leave the current selection and the active segment
            // untouched.
            if (tagAnchors.Any())
            {
                // This is awaited before the bookmark lookup, which reads whatever document the
                // editor holds after the segment switch.
                await SetActiveSegmentAsync(tagAnchors);

                var selectionData = GetSelectionData(tagAnchorIds);

                // Anchors that the model knows but that have no bookmark in the editor document
                // end in a cleared selection rather than a stale one.
                if (selectionData.Any())
                {
                    StartEditorSelectionChanging();

                    // Scrolling puts the caret at the first anchor's start before the selection
                    // ranges are added.
                    if (shouldScroll)
                    {
                        LocateTagAnchor(selectionData);
                    }

                    SelectTagAnchor(selectionData);
                    // The changed event closes the bracket opened before locating and selecting,
                    // and it is published whether or not scrolling took place.
                    EndEditorSelectionChanging();
                }
                else
                {
                    _tagAnchorSelectionService.ClearSelection();
                }
            }
        }

        private IReadOnlyCollection<ITagAnchor> GetTagAnchors(IEnumerable<string> tagAnchorIds)
        {
            return _currentDocumentService.CurrentDocument.TagAnchors.GetAnchors(tagAnchorIds);
        }

        private async Task SetActiveSegmentAsync(IEnumerable<ITagAnchor> tagAnchors)
        {
            // Only the first anchor's segment is activated. First is safe here because the caller
            // checked Any.
            await _currentDocumentService.SetActiveSegmentAsync(tagAnchors.First().DocumentSegmentId);
        }

        private IReadOnlyCollection<ScrollSelectionData> GetSelectionData(IReadOnlyCollection<string> tagAnchorIds)
        {
            var document = _newCurrentDocumentEditorService.CurrentDocumentEditor.Document;

            // Bookmarks are matched against the editor's document, not against the model used in
            // GetTagAnchors.
            return _anchorEnumerationService.GetAnchors(document, tagAnchorIds)
                                            .Select(CreateScrollSelectionData)
                                            .ToReadOnly();
        }

        private static ScrollSelectionData CreateScrollSelectionData(Bookmark tagAnchorBookmark)
        {
            return new ScrollSelectionData
            {
                StartPosition = tagAnchorBookmark.Range.Start,
                EndPosition = tagAnchorBookmark.Range.End,
            };
        }

        private void StartEditorSelectionChanging()
        {
            _tagAnchorSelectionService.StartEditorSelectionChanging();
        }

        private void LocateTagAnchor(IEnumerable<ScrollSelectionData> selectionData)
        {
            // Only the first range is scrolled to. The caller has already checked that the list is
            // non-empty.
            _tagAnchorLocationService.Locate(selectionData.First());
        }

        private void SelectTagAnchor(IReadOnlyCollection<ScrollSelectionData> selectionData)
        {
            _tagAnchorSelectionService.Select(selectionData);
        }

        private void EndEditorSelectionChanging()
        {
            _tagAnchorSelectionService.EndEditorSelectionChanging();
        }
    }
}
