/*
 * Adds, removes, copies, updates and splits the segment content of stored documents. Adding and
 * removing look up the document by id in the repository and change its segment collection
 * directly. Copying, updating and splitting are passed straight to the duplicator, updater and
 * splitter, which do the work.
 */
namespace DocumentSegments.Services
{
    using Data.Interfaces;
    using DocumentSegments.Contracts;
    using DocumentSegments.Services.Content;
    using DocumentSegments.Services.Content.Duplicators;
    using DocumentSegments.Services.Content.Updaters;
    using EnsureThat;
    using System;
    using Data;
    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.API.Native;

    internal sealed class RaSegmentContentService : IRaSegmentContentService
    {
        private readonly IRatDocumentsRepository _documentsRepository;
        private readonly IRaSegmentContentSplitter _segmentContentSplitter;
        private readonly IRaSegmentContentDuplicator _segmentContentDuplicator;
        private readonly IRaSegmentContentUpdater _segmentContentUpdater;

        public RaSegmentContentService(
            IRatDocumentsRepository documentsRepository,
            IRaSegmentContentSplitter segmentContentSplitter,
            IRaSegmentContentDuplicator segmentContentDuplicator,
            IRaSegmentContentUpdater segmentContentUpdater)
        {
            Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();
            Ensure.That(segmentContentSplitter, nameof(segmentContentSplitter)).IsNotNull();
            Ensure.That(segmentContentDuplicator, nameof(segmentContentDuplicator)).IsNotNull();

            _documentsRepository = documentsRepository;
            _segmentContentSplitter = segmentContentSplitter;
            _segmentContentDuplicator = segmentContentDuplicator;
            _segmentContentUpdater = segmentContentUpdater;
        }

        /// <summary>
        /// The given Document is put into the found document's segment collection under segmentId.
        /// </summary>
        public void AddContent(Guid documentId, Guid segmentId, Document segmentContent)
        {
            var document = FindDocument(documentId);

            document.DocumentSegments.Add(segmentId, segmentContent);
        }

        public void RemoveContent(Guid documentId, Guid segmentId)
        {
            var document = FindDocument(documentId);

            document.DocumentSegments.Remove(segmentId);
        }

        /// <summary>
        /// Only the source segment id is passed; the duplicator decides which segment in the target
        /// document receives the copy.
        /// </summary>
        public void CopyContent(System.Guid sourceDocumentId, System.Guid targetDocumentId, System.Guid sourceSegmentId)
        {
            _segmentContentDuplicator.CopyContent(sourceDocumentId, targetDocumentId, sourceSegmentId);
        }

        /// <summary>
        /// Unlike CopyContent, this names the target segment explicitly, along with both documents.
        /// </summary>
        public void UpdateContent(Guid sourceDocumentId, Guid targetDocumentId, Guid sourceSegmentId, Guid targetSegmentId)
        {
            _segmentContentUpdater.UpdateContent(sourceDocumentId, targetDocumentId, sourceSegmentId, targetSegmentId);
        }

        /// <summary>
        /// No document id is given; the splitter is handed only the two segment ids and the
        /// position to split at.
        /// </summary>
        public void SplitContent(Guid sourceSegmentId, Guid destSegmentId, DocumentPosition splitPosition)
        {
            _segmentContentSplitter.Split(sourceSegmentId, destSegmentId, splitPosition);
        }

        /// <summary>
        /// Lookups for AddContent and RemoveContent go through this one repository call.
        /// </summary>
        private IRatDocument FindDocument(Guid documentId)
        {
            return _documentsRepository.Find(documentId);
        }
    }
}
