/*
 * Recalculates calculation adaptors and then refreshes the visible tag values in a segment's
 * content. UpdateDisplayValues combines the caller's tag container ids with the ids returned by
 * the calculation update, removes duplicates, and passes them to the visible values service.
 * Unless the call comes from a tag command, this work is wrapped in BeginUpdate/EndUpdate on the
 * content. Calculations receive the segment id only when the content is the one loaded in the UI
 * for that segment; otherwise they receive null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Tagging;

namespace Services.Tagging
{
    internal sealed class TagsUpdateService : ITagsUpdateService
    {
        private readonly ICalculationsUpdateService _calculationsUpdateService;
        private readonly ITagVisibleValuesUpdateService _visibleValuesUpdateService;
        private readonly ICurrentDocumentService _currentDocumentService;

        public TagsUpdateService(ICalculationsUpdateService calculationsUpdateService,
            ITagVisibleValuesUpdateService visibleValuesUpdateService,
            ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(calculationsUpdateService, nameof(calculationsUpdateService)).IsNotNull();
            Ensure.That(visibleValuesUpdateService, nameof(visibleValuesUpdateService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _calculationsUpdateService = calculationsUpdateService;
            _visibleValuesUpdateService = visibleValuesUpdateService;
            _currentDocumentService = currentDocumentService;
        }

        public void UpdateDisplayValues(IRatDocument document, Document content, Guid segmentId, IEnumerable<string> tagContainerIds, bool isFromTagCommand = false)
        {
            // With no content, nothing runs, including the calculation update.
            if (content == null)
            {
                return;
            }

            // When isFromTagCommand is true, no update batch is opened or closed here, so the
            // content stays in whatever update state the caller holds.
            if(!isFromTagCommand) { content.BeginUpdate(); }
            // tagContainerIds must not be null because Concat is called on it.
            // UpdateCalculationAdaptors runs as an argument, so calculations happen before the
            // visible values service is called.
            _visibleValuesUpdateService.UpdateTagVisibleValues(document, content, segmentId,
                tagContainerIds.Concat(UpdateCalculationAdaptors(document, content, segmentId)).Distinct());
            if (!isFromTagCommand) { content.EndUpdate(); }
        }

        private IEnumerable<string> UpdateCalculationAdaptors(
            IRatDocument document, Document documentContent, Guid segmentId)
        {
            // The UI check uses the current document, not the document parameter, to decide
            // whether calculations are scoped to segmentId.
            return !_currentDocumentService.CurrentDocument.IsDocumentLoadedInUi(documentContent, segmentId)
                ? _calculationsUpdateService.UpdateCalculations(document, null)
                : _calculationsUpdateService.UpdateCalculations(document, segmentId);
        }
    }
}
