namespace DocumentSegments.Services.Content.DuplicationHandlers
{
    using DocumentSegments.Services.Content.DuplicationHandlers.Interfaces;
    using EnsureThat;
    using Data;
    using Data.Interfaces;
    using global::Services.Contracts.Tagging;
    using System;

    /// <summary>
    /// Represents anchors duplication handler for RA segment.
    /// </summary>
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.AnchorsDuplicationHandlerBase" />
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.Interfaces.IRaSegmentContentDuplicationHandler" />
    internal sealed class RaSegmentAnchorsDuplicationHandler : AnchorsDuplicationHandlerBase,
        IRaSegmentContentDuplicationHandler
    {
        private readonly IAnchorPositionService _anchorPositionService;

        /// <summary>
        /// Initializes new instance of <see cref="RaSegmentAnchorsDuplicationHandler"/>.
        /// </summary>
        /// <param name="anchorPositionService">The anchor position service.</param>
        /// <param name="tagAnchorFactory">The tag anchor factory.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="anchorPositionService"/> is <c>null</c>.
        /// -or-
        /// <paramref name="tagAnchorFactory"/> is <c>null</c>.
        /// </exception>
        public RaSegmentAnchorsDuplicationHandler(IAnchorPositionService anchorPositionService, ITagAnchorFactory tagAnchorFactory)
            : base(tagAnchorFactory)
        {
            // Checked after the base constructor has already validated the tag anchor factory.
            Ensure.That(anchorPositionService, nameof(anchorPositionService)).IsNotNull();

            _anchorPositionService = anchorPositionService;
        }

        /// <summary>
        /// Duplicates the specified source segment to the specified target document.
        /// </summary>
        /// <param name="sourceDocument">The source document.</param>
        /// <param name="targetDocument">The target document.</param>
        /// <param name="sourceSegmentId">The identifier of the source segment.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="sourceDocument"/> is <c>null</c>.
        /// -or-
        /// <paramref name="targetDocument"/> is <c>null</c>.
        /// </exception>
        public override void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId)
        {
            // The base class copies the anchors first; positions can only be updated once the
            // target holds them.
            base.Handle(sourceDocument, targetDocument, sourceSegmentId);

            // Recomputes anchor positions across the whole target document, not just this segment,
            // because the added anchors can shift positions. This is the step that separates the
            // segment handler from the folder handler, which has no position service.
            _anchorPositionService.UpdateAnchorPositions(targetDocument);
        }
    }
}
