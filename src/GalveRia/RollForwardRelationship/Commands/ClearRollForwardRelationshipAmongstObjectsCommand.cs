/*
 * Clears roll-forward relationships for the numeric tag anchors selected in the rich text editor.
 * Selection ranges are mapped to anchor bookmarks, then to the document's tag anchors, and
 * filtered to those whose tag data type is numeric. The command is enabled only when at least one
 * such anchor has a non-empty RollForwardDO. Executing it hands the anchors to the resolver,
 * reports the count recorded, publishes a content change for the current segment and marks the
 * document dirty.
 */
using DevExpress.XtraRichEdit.API.Native;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using Common.Commands;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Enums;
using Data.Events;
using Prism.Events;
using GalveRia.Properties;
using GalveRia.RollForwardRelationship.Data;
using GalveRia.RollForwardRelationship.Services;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;
using SuccincT.Options;

namespace GalveRia.RollForwardRelationship.Commands
{
    internal sealed class ClearRollForwardRelationshipAmongstObjectsCommand :
        IClearRollForwardRelationshipAmongstObjectsCommand
    {
        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
        private readonly IValidationService _validationService;
        private readonly IRollForwardRelationshipResolver _rollForwardRelationshipResolver;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IMessageService _messageService;
        private readonly IEventAggregator _eventAggregator;

        public ClearRollForwardRelationshipAmongstObjectsCommand(
            INewCurrentDocumentEditorService newCurrentDocumentEditorService,
            IValidationService validationService,
            IRollForwardRelationshipResolver rollForwardRelationshipResolver,
            ICurrentDocumentService currentDocumentService,
            IMessageService messageService,
            IEventAggregator eventAggregator)
        {
            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
            _validationService = validationService;
            _rollForwardRelationshipResolver = rollForwardRelationshipResolver;
            _currentDocumentService = currentDocumentService;
            _messageService = messageService;
            _eventAggregator = eventAggregator;

            // CanExecute recomputes the selected anchors from the editor each time it is queried.
            Command = new AsyncRelayCommand(Execute, CanExecute);
        }

        public ICommand Command { get; }

        private void Execute()
        {
            // The resolver fills this progress object, and its Progress count is formatted into
            // the message.
            var result = new RollForwardRelationshipProgress();

            // Unlike the enable check, all selected numeric anchors are passed here, including
            // ones without RollForwardDO; the resolver decides what to clear.
            _rollForwardRelationshipResolver.ClearRelationships(
                GetSelectedNumericTagAnchors(_currentDocumentService.CurrentDocument), result);

            // The information message is shown even when Progress is zero, and the change notice
            // and dirty flag follow in every case.
            _messageService.ShowInformation(
                string.Format(Resources.ClearRollForwardSetRelationshipAmongstObjects, result.Progress),
                Resources.RollForwardSetRelationshipAmongstObjectsMessageTitle);

            _eventAggregator.GetEvent<SegmentContentChangedEvent>().Publish(
                _currentDocumentService.CurrentDocument.CurrentSegment.SegmentId);

            _currentDocumentService.CurrentDocument.IsDirty = true;
        }

        private IReadOnlyList<ITagAnchor> GetSelectedNumericTagAnchors(IRatDocument document)
        {
            // Each bookmark's tag anchor id is looked up in the document's anchor collection;
            // ToList runs the query once per call.
            return GetSelectedAnchorBookmarks(_newCurrentDocumentEditorService.CurrentDocumentEditor.Document)
                .Select(ab => document.TagAnchors.Find(ab.GetTagAnchorId()))
                .Where(IsNumericAnchor)
                .ToList();
        }

        private static IEnumerable<Bookmark> GetSelectedAnchorBookmarks(Document document)
        {
            // Bookmarks are read from the sub-document holding each range's start and kept only
            // when they are anchor bookmarks.
            return document.GetMergedSelectionRanges()
                .SelectMany(sr => sr.Start.GetFromSubDocument(sd => sd.Bookmarks.Get(sr).Where(b => b.IsAnchorBookmark())));
        }

        private bool IsNumericAnchor(ITagAnchor tagAnchor)
            => _validationService.GetTagDataType(tagAnchor.Data.Type, TryGetTaxonomyId(tagAnchor)) == DataType.Numeric;

        /// <summary>
        /// Uses only the anchor's first tag to find its taxonomy id; an anchor with no tags gives
        /// null, and the data type check then runs without a taxonomy.
        /// </summary>
        private string TryGetTaxonomyId(ITagAnchor tagAnchor) => tagAnchor.Tags.TryFirst().FastMap(ti => _currentDocumentService.CurrentDocument.XbrlTags.Find(ti).TaxonomyId).OrValue((string)null);

        private bool CanExecute() => GetSelectedNumericTagAnchors(_currentDocumentService.CurrentDocument).Any(a => !string.IsNullOrEmpty(a.RollForwardDO));
    }
}
