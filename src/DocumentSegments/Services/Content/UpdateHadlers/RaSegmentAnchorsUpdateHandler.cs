/*
 * Replaces a target segment's tag anchors with clones from a source segment while keeping the
 * numeric values the target anchors already had. Handle captures the target's numeric anchor
 * values in the shared cache, lets the base class swap in the cloned anchors, writes the cached
 * values back onto new anchors with matching Ids, and finally recalculates anchor positions for
 * the segment.
 */
namespace DocumentSegments.Services.Content.UpdateHadlers
{
    using System;

    using Data;
    using Data.Interfaces;

    using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;

    using EnsureThat;

    using global::Services.Contracts.Tagging;

    internal sealed class RaSegmentAnchorsUpdateHandler : AnchorsUpdateHandlerBase, IRaSegmentContentUpdateHandler
    {
        private readonly INumericAnchorValuesCache _numericAnchorValuesCache;
        private readonly IAnchorPositionService _anchorPositionService;

        /// <summary>
        /// Initializes a new instance of the <see cref="RaSegmentAnchorsUpdateHandler"/> class.
        /// </summary>
        /// <param name="tagAnchorFactory">A factory used to create <see cref="ITagAnchor"/> instances.</param>
        /// <param name="numericAnchorValuesCache">A cache that contains numeric values of the tags.</param>
        /// <param name="anchorPositionService">A service used to update the positions of the anchors.</param>
        public RaSegmentAnchorsUpdateHandler(ITagAnchorFactory tagAnchorFactory, INumericAnchorValuesCache numericAnchorValuesCache, IAnchorPositionService anchorPositionService)            
            : base(tagAnchorFactory)
        {
            EnsureArg.IsNotNull(numericAnchorValuesCache, nameof(numericAnchorValuesCache));
            EnsureArg.IsNotNull(anchorPositionService, nameof(anchorPositionService));

            _numericAnchorValuesCache = numericAnchorValuesCache;
            _anchorPositionService = anchorPositionService;
        }

        public override void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId)
        {
            // Must run before base.Handle, which clears the target segment's anchors; after that,
            // those values could no longer be read.
            CacheNumericValues(targetDocument, targetSegmentId);

            base.Handle(sourceDocument, targetDocument, sourceSegmentId, targetSegmentId);
            
            // Reads the target segment again so the restore works on the newly cloned anchors
            // rather than the cleared ones.
            RestoreCachedValues(targetDocument, targetSegmentId);

            // Positions are updated last, after values are restored, for the whole target segment.
            UpdateAnchorPositions(targetDocument, targetSegmentId);
        }

        private void CacheNumericValues(IRatDocument document, Guid segmentId)
        {
            var anchors = GetSegmentItemAnchors(document, segmentId);
            // The target document's own tag repository is used to resolve taxonomy ids during
            // value evaluation.
            _numericAnchorValuesCache.InitCache(anchors, document.XbrlTags);
        }

        private void RestoreCachedValues(IRatDocument document, Guid segmentId)
        {
            var anchors = GetSegmentItemAnchors(document, segmentId);
            _numericAnchorValuesCache.RestoreCachedValues(anchors);
        }

        private void UpdateAnchorPositions(IRatDocument document, Guid segmentId)
        {
            _anchorPositionService.UpdateAnchorPositions(document, segmentId);
        }
    }
}
