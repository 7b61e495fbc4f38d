/*
 * Replaces one segment's content in a target document with a clone of a source segment's content.
 * The content factory makes the clone with the target segment id. If cloning throws
 * InvalidOperationException, the query handler fetches the source segment's full name, and the
 * failure is rethrown as a RefreshLinksFailureException carrying that name. The same class serves
 * as both a segment and a segment item update handler.
 */
namespace DocumentSegments.Services.Content.UpdateHadlers
{
    using System;

    using Hierarchy.Handlers;

    using Data;
    using Data.DocumentSegments;
    using Data.Interfaces;

    using DocumentSegments.Contracts.CommandsAndQueries;
    using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;

    using EnsureThat;

    using RefreshLinks.Contracts.Infrastructure;

    internal sealed class ContentUpdateHandler : IRaSegmentContentUpdateHandler, IRaSegmentItemContentUpdateHandler
    {
        private readonly IGetSegmentItemFullNameQueryHandler _getSegmentItemFullNameQueryHandler;
        private readonly IRaSegmentContentFactory _segmentContentFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentUpdateHandler"/> class.
        /// </summary>
        /// <param name="getSegmentItemFullNameQueryHandler">A handler used to execute query <see cref="GetSegmentItemFullNameQuery"/>.</param>
        /// <param name="segmentContentFactory">A factory used to create <see cref="IRaSegmentContent"/> instances.</param>
        /// <exception cref="ArgumentNullException"><paramref name="getSegmentItemFullNameQueryHandler"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="segmentContentFactory"/> is <c>null</c>.</exception>
        public ContentUpdateHandler(IGetSegmentItemFullNameQueryHandler getSegmentItemFullNameQueryHandler, IRaSegmentContentFactory segmentContentFactory)
        {
            EnsureArg.IsNotNull(getSegmentItemFullNameQueryHandler, nameof(getSegmentItemFullNameQueryHandler));
            EnsureArg.IsNotNull(segmentContentFactory, nameof(segmentContentFactory));

            _getSegmentItemFullNameQueryHandler = getSegmentItemFullNameQueryHandler;
            _segmentContentFactory = segmentContentFactory;
        }

        public void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId)
        {
            IRaSegmentContent raSegmentContent;
            try
            {
                // Cloning happens before anything in the target is touched, so a failure here
                // leaves the target segment's existing content in place.
                raSegmentContent = _segmentContentFactory.Clone(sourceDocument.DocumentSegments.Find(sourceSegmentId), targetSegmentId);
            }
            catch (InvalidOperationException ex)
            {
                // The full name identifies the failing source item in the raised exception, and
                // the original exception text is embedded in its message.
                var fullName = _getSegmentItemFullNameQueryHandler.Execute(new GetSegmentItemFullNameQuery(sourceDocument.Id, sourceSegmentId));
                throw new RefreshLinksFailureException($"An error occurred when updating content: {ex}", fullName);
            }

            // The old content is removed before the clone is added under the same target segment
            // id.
            targetDocument.DocumentSegments.Remove(targetSegmentId);
            targetDocument.DocumentSegments.Add(raSegmentContent);
        }
    }
}
