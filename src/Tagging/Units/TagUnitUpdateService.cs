/*
 * Writes a unit choice into the current document: it records the unit id on an anchor's tagging
 * context, then sets both the unit id and the unit object on every XBRL tag that references that
 * anchor.
 */
using EnsureThat;
using System.Linq;
using Common.Extensions;
using Data;
using Services.Contracts.CurrentDocument;
using Tagging.Contracts.Units;


namespace Tagging.Units
{
    internal sealed class TagUnitUpdateService : ITagUnitUpdateService
    {
        private readonly ICurrentDocumentService _currentDocumentService;

        public TagUnitUpdateService(ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            _currentDocumentService = currentDocumentService;
        }

        public void TrySetUnitForTag(string anchorId, string unitId)
        {
            // With no open document the call quietly does nothing, and this check comes before the
            // id checks, so blank ids throw only when a document is present.
            if (_currentDocumentService.CurrentDocument == null)
            {
                return;
            }

            Ensure.That(anchorId, string.Empty).IsNotNullOrWhiteSpace();
            Ensure.That(unitId, string.Empty).IsNotNullOrWhiteSpace();

            var anchor = _currentDocumentService.CurrentDocument.TagAnchors.TryFind(anchorId);
            var unit = _currentDocumentService.CurrentDocument.Units.FirstOrDefault(u => u.Id == unitId);

            // An unknown anchor, or a unit id absent from the document's unit list, also ends the
            // call without any change.
            if (anchor == null || unit == null)
            {
                return;
            }

            anchor.Data.TaggingContext.UnitId = unit.Id;

            if (!anchor.Tags.Any())
            {
                return;
            }

            foreach (var xbrlTag in _currentDocumentService.CurrentDocument.XbrlTags.GetTagsByAnchorRef(anchorId))
            {
                xbrlTag.UnitRef = unitId;
                xbrlTag.UnitReference = unit;
            }
        }
    }
}
