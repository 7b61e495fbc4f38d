/*
 * Copies the footnotes of one document segment into a segment of another document and replaces the
 * footnotes the target segment held. Handle rebuilds each source footnote through the factory with
 * the target segment id, then clears, fills and saves the target's footnote collection in that
 * order.
 */
namespace DocumentSegments.Services.Content.UpdateHadlers
{
    using System;
    using System.Linq;

    using Data;
    using Data.Interfaces;

    using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;

    using EnsureThat;

    using static System.String;

    /// <summary>
    /// Holds a footnote factory and implements the segment item update handler contract.
    /// </summary>
    internal sealed class FootnoteUpdateHandler : IRaSegmentItemContentUpdateHandler
    {
        private readonly IXbrlFootnoteFactory _xbrlFootnoteFactory;

        public FootnoteUpdateHandler(IXbrlFootnoteFactory xbrlFootnoteFactory)
        {
            EnsureArg.IsNotNull(xbrlFootnoteFactory, nameof(xbrlFootnoteFactory));

            _xbrlFootnoteFactory = xbrlFootnoteFactory;
        }

        public void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId)
        {
            // ToList reads every footnote before the target is cleared, even when source and
            // target name the same segment.
            var footnotes = sourceDocument.XbrlFootnotes.GetFootnotesBySegmentId(sourceSegmentId)
                .Select(f => _xbrlFootnoteFactory.Create(f.Id, f.TagId, f.Content, targetSegmentId))
                .ToList();

            // If the source segment has no footnotes, the target segment ends up with none.
            targetDocument.XbrlFootnotes.ClearDocumentSegment(targetSegmentId);
            targetDocument.XbrlFootnotes.AddRange(footnotes);
            targetDocument.XbrlFootnotes.SaveChanges();
        }
    }
}
