/*
 * Base for updaters that carry segment-item content from one document to another. UpdateContent
 * resolves both documents from the repository by id, lets the subclass build the handler sequence
 * from the shared handlers, and calls each handler in turn with the two documents and segment ids.
 */
using System;
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;
using EnsureThat;

namespace DocumentSegments.Services.Content.Updaters
{
    abstract class RaSegmentItemContentUpdaterBase
    {
        private readonly IRatDocumentsRepository _documentsRepository;
        private readonly IRaSegmentItemContentUpdateHandler[] _raSegmentItemContentUpdateHandlers;

        /// <summary>
        /// Hook through which subclasses add their own handlers; its result is enumerated once per
        /// UpdateContent call.
        /// </summary>
        abstract protected IEnumerable<IRaSegmentItemContentUpdateHandler> ChangeSegmentItemContentUpdateHandlers(IEnumerable<IRaSegmentItemContentUpdateHandler> segmentItemContentUpdateHandlers);

        protected RaSegmentItemContentUpdaterBase(IRatDocumentsRepository documentsRepository, IRaSegmentItemContentUpdateHandler[] raSegmentItemContentUpdateHandlers)
        {
            Ensure.That(documentsRepository, "documentsRepository").IsNotNull();
            Ensure.That(raSegmentItemContentUpdateHandlers, "raSegmentItemContentUpdateHandlers").IsNotNull();
            _documentsRepository = documentsRepository;
            _raSegmentItemContentUpdateHandlers = raSegmentItemContentUpdateHandlers;
        }

        public void UpdateContent(Guid sourceDocumentId, Guid targetDocumentId, Guid sourceSegmentId, Guid targetSegmentId)
        {
            var sourceDocument = FindDocument(sourceDocumentId);
            var targetDocument = FindDocument(targetDocumentId);
            // Handlers run one after another; an exception from one propagates, and the later
            // handlers do not run.
            foreach (var handler in ChangeSegmentItemContentUpdateHandlers(_raSegmentItemContentUpdateHandlers))
            {
                handler.Handle(sourceDocument, targetDocument, sourceSegmentId, targetSegmentId);
            }
        }

        private IRatDocument FindDocument(Guid documentId) => _documentsRepository.Find(documentId);
    }
}
