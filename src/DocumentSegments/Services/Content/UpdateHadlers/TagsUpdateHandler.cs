/*
 * Replaces the XBRL tags of a target segment with clones of a source segment's tags. Each tag is
 * cloned through the factory and pointed at the target segment id; the target segment is then
 * cleared, the clones added and the collection saved.
 */
namespace DocumentSegments.Services.Content.UpdateHadlers
{
    using System;
    using System.Linq;

    using Data;

    using Data.Interfaces;

    using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;

    using EnsureThat;

    internal sealed class TagsUpdateHandler : IRaSegmentItemContentUpdateHandler
    {
        private readonly IXbrlTagFactory _xbrlTagFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="TagsUpdateHandler"/> class.
        /// </summary>
        /// <param name="xbrlTagFactory">A factory used to create XBRL tags.</param>
        /// <exception cref="ArgumentNullException"><paramref name="xbrlTagFactory"/> is <c>null</c>.</exception>
        public TagsUpdateHandler(IXbrlTagFactory xbrlTagFactory)
        {
            EnsureArg.IsNotNull(xbrlTagFactory, nameof(xbrlTagFactory));

            _xbrlTagFactory = xbrlTagFactory;
        }

        public void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId)
        {
            // ToList materialises the clones once, so the segment id assigned below sticks to the
            // same instances that get added; a lazy sequence would clone again on each
            // enumeration.
            var tags = sourceDocument.XbrlTags.GetTagsByDocumentSegmentId(sourceSegmentId)
                .Select(t => _xbrlTagFactory.Clone(t))
                .ToList();
            tags.ForEach(t => t.DocumentSegmentId = targetSegmentId);

            targetDocument.XbrlTags.ClearDocumentSegment(targetSegmentId);
            targetDocument.XbrlTags.AddRange(tags);
            targetDocument.XbrlTags.SaveChanges();
        }
    }
}
