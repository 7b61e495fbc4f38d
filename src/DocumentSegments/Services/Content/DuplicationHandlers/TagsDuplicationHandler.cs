/*
 * Copies the XBRL tags linked to one document segment from the source document into the target
 * document. Each tag is cloned through the factory, so the target receives its own copies. The
 * target's tag collection is then saved once for the whole batch.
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
    /// Represents tags duplication handler.
    /// </summary>
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.Interfaces.IRaSegmentItemContentDuplicationHandler" />
    internal sealed class TagsDuplicationHandler : IRaSegmentItemContentDuplicationHandler
    {
        private readonly IXbrlTagFactory _xbrlTagFactory;

        /// <summary>
        /// Initializes new instance of <see cref="TagsDuplicationHandler"/>.
        /// </summary>
        /// <param name="xbrlTagFactory">The XBRL tag factory.</param>
        /// <exception cref="ArgumentNullException"><paramref name="xbrlTagFactory"/> is <c>null</c>.</exception>
        public TagsDuplicationHandler(IXbrlTagFactory xbrlTagFactory)
        {
            Ensure.That(xbrlTagFactory, nameof(xbrlTagFactory)).IsNotNull();

            _xbrlTagFactory = xbrlTagFactory;
        }

        public void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId)
        {
            var tags = sourceDocument.XbrlTags.GetTagsByDocumentSegmentId(sourceSegmentId);

            // Select is deferred, so cloning happens while AddRange enumerates the tags. If the
            // segment has no tags, nothing is added but the save still runs.
            targetDocument.XbrlTags.AddRange(tags.Select(t => _xbrlTagFactory.Clone(t)));
            targetDocument.XbrlTags.SaveChanges();
        }
    }
}
