/*
 * Lists the tags attached to one segment item in the current document and lets the user remove
 * them, but holds the actual removal back until ApplyChanges. Initialize must run first: it
 * records the item id and loads the tag rows. The remove command takes a row off the visible list
 * and notes its id. ApplyChanges then hands all noted ids, together with the item's tag anchor, to
 * the removal service in a single call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using Common.Extensions;
using EnsureThat;
using GalaSoft.MvvmLight.Command;
using Tagging.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels
{
    internal sealed class SegmentItemTagContainerViewModel
    {
        private string _segmentItemId;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITaxonomyTagNameService _taxonomyTagNameService;
        private readonly ISegmentItemTagRemovalService _segmentItemTagRemovalService;
        private readonly IDocumentEditorState _documentEditorState;
        /// <summary>
        /// Ids of tags removed from the list but not yet removed from the repositories.
        /// ApplyChanges reads this list.
        /// </summary>
        private readonly IList<string> _removedSegmentItemTagIds = new List<string>();

        public SegmentItemTagContainerViewModel(ICurrentDocumentService currentDocumentService, ITaxonomyTagNameService taxonomyTagNameService, ISegmentItemTagRemovalService segmentItemTagRemovalService, IDocumentEditorState documentEditorState)
        {
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(taxonomyTagNameService, "taxonomyTagNameService").IsNotNull();
            Ensure.That(segmentItemTagRemovalService, "segmentItemTagRemovalService").IsNotNull();
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();

            _currentDocumentService = currentDocumentService;
            _taxonomyTagNameService = taxonomyTagNameService;
            _segmentItemTagRemovalService = segmentItemTagRemovalService;
            _documentEditorState = documentEditorState;

            InitializeCommands();
        }

        private void InitializeCommands()
        {
            RemoveSegmentItemTagCommand = new RelayCommand<SegmentItemTagViewModel>(DoRemoveSegmentItemTagCommand, CanRemoveSegmentItemTagCommand);
        }

        public void Initialize(string segmentItemId)
        {
            // The id is stored before the lookup, so ApplyChanges uses this id even when no anchor
            // was found.
            _segmentItemId = segmentItemId;

            var segmentItem = _currentDocumentService.CurrentDocument.TagAnchors.TryFind(segmentItemId);

            // When the item has no tag anchor, SegmentItemTags is not assigned. It stays null if
            // Initialize has not filled it before.
            if (segmentItem == null)
            {
                return;
            }

            var tags = _currentDocumentService.CurrentDocument.XbrlTags.GetTags(segmentItem.Tags);
            // The ObservableCollection constructor enumerates the lazy Select at once, so a tag
            // row whose name or type is blank makes Initialize throw here.
            SegmentItemTags = new ObservableCollection<SegmentItemTagViewModel>(CreateSegmentItemTagViewModels(tags));
        }

        public void ApplyChanges()
        {
            // With nothing removed, the repositories are not touched and the anchor lookup is
            // skipped.
            if (_removedSegmentItemTagIds.Any() == false)
            {
                return;
            }

            // Find is used here where Initialize used TryFind, and the removed ids are passed as a
            // read-only list in one call.
            _segmentItemTagRemovalService.RemoveFromRepositories(_currentDocumentService.CurrentDocument,
                _currentDocumentService.CurrentDocument.TagAnchors.Find(_segmentItemId),
                _removedSegmentItemTagIds.ToReadOnly());
        }

        public ICommand RemoveSegmentItemTagCommand { get; private set; }

        public ObservableCollection<SegmentItemTagViewModel> SegmentItemTags { get; private set; }

        private IEnumerable<SegmentItemTagViewModel> CreateSegmentItemTagViewModels(IEnumerable<Data.IXbrlTag> tags)
        {
            // Each row's full name is resolved by the taxonomy name service against the current
            // document. For example, three tags give three rows, and each row keeps its tag's Id
            // and XbrlType.
            return tags.Select(t => new SegmentItemTagViewModel(t.Id, _taxonomyTagNameService.GetTagFullName(t, _currentDocumentService.CurrentDocument),
                t.XbrlType));
        }

        private bool CanRemoveSegmentItemTagCommand(SegmentItemTagViewModel segmentItemTag)
        {
            // Removal is allowed only when the current document is not linked to a template. The
            // tag argument is not consulted.
            return _documentEditorState.IsCurrentDocumentLinkedToTemplate == false;
        }

        private void DoRemoveSegmentItemTagCommand(SegmentItemTagViewModel segmentItemTag)
        {
            // The row disappears from the view at once, but the tag itself stays in the
            // repositories until ApplyChanges.
            SegmentItemTags.Remove(segmentItemTag);
            _removedSegmentItemTagIds.Add(segmentItemTag.Id);
        }
    }
}
