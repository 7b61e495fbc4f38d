namespace DocumentSegments.Services.Content.DuplicationHandlers
{
    using DocumentSegments.Contracts.CommandsAndQueries;
    using DocumentSegments.Services.Content.DuplicationHandlers.Interfaces;
    using DocumentSegments.Services.Hierarchy.Handlers;
    using EnsureThat;
    using Data;
    using Data.DocumentSegments;
    using Data.Interfaces;
    using RefreshLinks.Contracts.Infrastructure;
    using System;

    /// <summary>
    /// Represents content duplication handler.
    /// </summary>
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.Interfaces.IRaSegmentContentDuplicationHandler" />
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.Interfaces.IRaSegmentItemContentDuplicationHandler" />
    internal sealed class ContentDuplicationHandler : IRaSegmentContentDuplicationHandler
    {
        private readonly IGetSegmentItemFullNameQueryHandler _getSegmentItemFullNameQueryHandler;
        private readonly IRaSegmentContentFactory _segmentContentFactory;

        /// <summary>
        /// Initializes new instance of <see cref="ContentDuplicationHandler"/>.
        /// </summary>
        /// <param name="getSegmentItemFullNameQueryHandler">The segment item full name query handler.</param>
        /// <param name="segmentContentFactory">The segment content factory.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="getSegmentItemFullNameQueryHandler"/> is <c>null</c>.
        /// -or-
        /// <paramref name="segmentContentFactory"/> is <c>null</c>.
        /// </exception>
        public ContentDuplicationHandler(
            IGetSegmentItemFullNameQueryHandler getSegmentItemFullNameQueryHandler,
            IRaSegmentContentFactory segmentContentFactory)
        {
            Ensure.That(getSegmentItemFullNameQueryHandler, nameof(getSegmentItemFullNameQueryHandler)).IsNotNull();
            Ensure.That(segmentContentFactory, nameof(segmentContentFactory)).IsNotNull();

            _getSegmentItemFullNameQueryHandler = getSegmentItemFullNameQueryHandler;
            _segmentContentFactory = segmentContentFactory;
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
        /// <exception cref="RefreshLinksFailureException">An error occurred when duplicating content.</exception>
        public void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId)
        {
            // Declared outside the try so the add below runs only after a successful clone, and
            // outside the catch's reach.
            IRaSegmentContent targetSegmentContent;

            try
            {
                // Lookup and clone share one try so an InvalidOperationException from either is
                // reported with the segment's full name.
                var sourceSegmentContent = sourceDocument.DocumentSegments.Find(sourceSegmentId);
                targetSegmentContent = _segmentContentFactory.Clone(sourceSegmentContent);
            }
            catch (InvalidOperationException ex)
            {
                // The full name is resolved only on failure, from the source document, so the
                // error can name the segment the user sees.
                var segmentFullName = _getSegmentItemFullNameQueryHandler.Execute(
                    new GetSegmentItemFullNameQuery(sourceDocument.Id, sourceSegmentId));

                // The original exception text is folded into the message; callers must catch
                // RefreshLinksFailureException, not InvalidOperationException.
                throw new RefreshLinksFailureException(string.Format("An error occurred when duplicating content: {0}", ex), segmentFullName);
            }

            // Reached only when cloning succeeded, so the target document never receives a partial
            // or missing segment.
            targetDocument.DocumentSegments.Add(targetSegmentContent);
        }
    }
}
