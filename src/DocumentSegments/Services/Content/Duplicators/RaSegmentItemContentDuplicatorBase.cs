/*
 * Drives duplication of segment content between two documents. CopyContent loads the source and
 * target documents from the repository by id, then runs a chain of duplication handlers, each
 * receiving both documents and the source segment id. The chain starts from the handlers passed to
 * the constructor, and each subclass decides the final sequence through
 * ChangeSegmentItemContentDuplicationHandlers; the folder and segment duplicators append their own
 * handlers after the shared ones.
 */
namespace DocumentSegments.Services.Content.Duplicators
{
    using System;
    using System.Collections.Generic;

    using Data;
    using Data.Interfaces;

    using DocumentSegments.Services.Content.DuplicationHandlers.Interfaces;

    using EnsureThat;

    internal abstract class RaSegmentItemContentDuplicatorBase
    {
        private readonly IRatDocumentsRepository _documentsRepository;
        private readonly IRaSegmentItemContentDuplicationHandler[] _raSegmentItemContentDuplicationHandlers;

        /// <summary>
        /// Initializes a new instance of the <see cref="RaSegmentItemContentDuplicatorBase"/> class.
        /// </summary>
        /// <param name="documentsRepository">A repository of <see cref="IRatDocument"/> instances.</param>
        /// <param name="raSegmentItemContentDuplicationHandlers">Handlers used to duplicate the content of the RA segment item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="documentsRepository"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="raSegmentItemContentDuplicationHandlers"/> is <c>null</c>.</exception>
        protected RaSegmentItemContentDuplicatorBase(IRatDocumentsRepository documentsRepository,
                                       IRaSegmentItemContentDuplicationHandler[] raSegmentItemContentDuplicationHandlers)
        {
            EnsureArg.IsNotNull(documentsRepository, nameof(documentsRepository));
            EnsureArg.IsNotNull(raSegmentItemContentDuplicationHandlers, nameof(raSegmentItemContentDuplicationHandlers));

            _documentsRepository = documentsRepository;
            _raSegmentItemContentDuplicationHandlers = raSegmentItemContentDuplicationHandlers;
        }

        /// <summary>
        /// Both documents are resolved once, and the same instances go to every handler, so changes
        /// made by an earlier handler are visible to later ones. Handlers run in the order the hook
        /// returns them.
        /// </summary>
        public void CopyContent(Guid sourceDocumentId, Guid targetDocumentId, Guid sourceSegmentId)
        {
            var document = FindDocument(sourceDocumentId);
            var targetDocument = FindDocument(targetDocumentId);

            foreach (var segmentContentDuplicationHandler in ChangeSegmentItemContentDuplicationHandlers(_raSegmentItemContentDuplicationHandlers))
            {
                segmentContentDuplicationHandler.Handle(document, targetDocument, sourceSegmentId);
            }
        }

        /// <summary>
        /// Receives the shared handlers and returns the full sequence to run; returning the input
        /// unchanged runs only the shared handlers.
        /// </summary>
        protected abstract IEnumerable<IRaSegmentItemContentDuplicationHandler> ChangeSegmentItemContentDuplicationHandlers(IEnumerable<IRaSegmentItemContentDuplicationHandler> segmentContentDuplicationHandlers);

        private IRatDocument FindDocument(Guid documentId)
        {
            return _documentsRepository.Find(documentId);
        }
    }
}
