/*
 * Replaces the tag anchors of one segment in a target document with clones of a source segment's
 * anchors. Handle reads the source anchors, clears the target segment, adds clones made by the tag
 * anchor factory and saves; derived handlers use GetSegmentItemAnchors to read a segment's anchors
 * before and after that step.
 */
namespace DocumentSegments.Services.Content.UpdateHadlers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using Data.Interfaces;
    using Common;

    using EnsureThat;

    internal abstract class AnchorsUpdateHandlerBase
    {
        private readonly ITagAnchorFactory _tagAnchorFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnchorsUpdateHandlerBase"/> class.
        /// </summary>
        /// <param name="tagAnchorFactory">Factory used to create <see cref="ITagAnchor"/> instances.</param>
        /// <exception cref="ArgumentNullException"><paramref name="tagAnchorFactory"/> is <c>null</c>.</exception>
        protected AnchorsUpdateHandlerBase(ITagAnchorFactory tagAnchorFactory)
        {
            EnsureArg.IsNotNull(tagAnchorFactory, nameof(tagAnchorFactory));
            _tagAnchorFactory = tagAnchorFactory;
        }

        public virtual void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId)
        {
            var itemAnchors = GetSegmentItemAnchors(sourceDocument, sourceSegmentId);

            // Clearing first means the target segment ends with exactly the cloned anchors; when
            // the source segment has none, it ends empty.
            targetDocument.TagAnchors.ClearDocumentSegment(targetSegmentId);
            targetDocument.TagAnchors.AddRange(itemAnchors.Select(sa => _tagAnchorFactory.Clone(sa, targetDocument)));
            targetDocument.TagAnchors.SaveChanges();
        }

        protected IEnumerable<ITagAnchor> GetSegmentItemAnchors(IRatDocument document, Guid segmentId)
        {            
            return document.TagAnchors.GetAnchorsByDocumentSegmentId(segmentId);
        }
    }
}
