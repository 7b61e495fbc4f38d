/*
 * Copies the XBRL footnotes attached to one segment from the source document into the target
 * document. Each footnote is cloned through the factory rather than shared between documents. The
 * target's footnote collection is saved once, after the whole batch has been added.
 */
namespace DocumentSegments.Services.Content.DuplicationHandlers
{
    using DocumentSegments.Services.Content.DuplicationHandlers.Interfaces;
    using EnsureThat;
    using Data;
    using Data.Interfaces;
    using System;
    using System.Linq;

    /// <summary>
    /// Represents footnote duplication handler.
    /// </summary>
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.Interfaces.IRaSegmentItemContentDuplicationHandler" />
    internal sealed class FootnoteDuplicationHandler : IRaSegmentItemContentDuplicationHandler
    {
        private readonly IXbrlFootnoteFactory _xbrlFootnoteFactory;

        /// <summary>
        /// Initializes new instance of <see cref="FootnoteDuplicationHandler"/>
        /// </summary>
        /// <param name="xbrlFootnoteFactory">The XBRL footnote factory.</param>
        /// <exception cref="ArgumentNullException"><paramref name="xbrlFootnoteFactory"/> is <c>null</c>.</exception>
        public FootnoteDuplicationHandler(IXbrlFootnoteFactory xbrlFootnoteFactory)
        {
            Ensure.That(xbrlFootnoteFactory, nameof(xbrlFootnoteFactory)).IsNotNull();

            _xbrlFootnoteFactory = xbrlFootnoteFactory;
        }

        public void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId)
        {
            var footnotes = sourceDocument.XbrlFootnotes.GetFootnotesBySegmentId(sourceSegmentId);

            // Select is deferred, so each clone is made as AddRange enumerates the footnotes. If
            // the segment has no footnotes the range is empty and only the save runs.
            targetDocument.XbrlFootnotes.AddRange(footnotes.Select(f => _xbrlFootnoteFactory.Clone(f)));
            // Runs after AddRange so that the added clones are part of the save.
            targetDocument.XbrlFootnotes.SaveChanges();
        }
    }
}
