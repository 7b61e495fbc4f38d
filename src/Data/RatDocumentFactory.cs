/*
 * Builds documents from an injected delegate and registers each one it creates, new or copied, in
 * the documents repository. A copy is filled in fixed order: properties first, then content
 * through either the deep or the shallow mapper, then the table cache is built, and only then is
 * the copy registered. CreateDocument registers a fresh document without mapping it or building
 * its table cache.
 */
using System;
using Data.Interfaces;
using EnsureThat;

namespace Data
{
    internal sealed class RatDocumentFactory : IRatDocumentFactory
    {
        private readonly Func<IRatDocument> _documentFactory;
        private readonly IRatDocumentPropertiesMapper _propertiesMapper;
        private readonly IRatDocumentDeepCopyContentMapper _deepCopyContentMapper;
        private readonly IRatDocumentShallowCopyContentMapper _shallowCopyContentMapper;
        private readonly IRatDocumentsRepository _documentsRepository;

        /// <summary>
        /// Each dependency is required. A null one throws here instead of failing later during
        /// document creation.
        /// </summary>
        public RatDocumentFactory(Func<IRatDocument> documentFactory, IRatDocumentPropertiesMapper propertiesMapper, IRatDocumentDeepCopyContentMapper deepCopyContentMapper, IRatDocumentShallowCopyContentMapper shallowCopyContentMapper, IRatDocumentsRepository documentsRepository)
        {
            Ensure.That(documentFactory, nameof(documentFactory)).IsNotNull();
            Ensure.That(propertiesMapper, nameof(propertiesMapper)).IsNotNull();
            Ensure.That(deepCopyContentMapper, nameof(deepCopyContentMapper)).IsNotNull();
            Ensure.That(shallowCopyContentMapper, nameof(shallowCopyContentMapper)).IsNotNull();
            Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();

            _documentFactory = documentFactory;
            _propertiesMapper = propertiesMapper;
            _deepCopyContentMapper = deepCopyContentMapper;
            _shallowCopyContentMapper = shallowCopyContentMapper;
            _documentsRepository = documentsRepository;
        }

        public IRatDocument CreateDocument()
        {
            var document = _documentFactory();
            _documentsRepository.Add(document);

            return document;
        }

        /// <summary>
        /// Deep and shallow copies share one path and differ only in which content mapper runs.
        /// </summary>
        public IRatDocument CreateDeepCopy(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            return CreateDocumentCopy(document, _deepCopyContentMapper);
        }

        public IRatDocument CreateShallowCopy(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            return CreateDocumentCopy(document, _shallowCopyContentMapper);
        }

        /// <summary>
        /// Any copy is first produced by the delegate, the same one CreateDocument uses.
        /// </summary>
        private IRatDocument CreateDocumentCopy(IRatDocument document, IRatDocumentMapper contentMapper)
        {
            var documentCopy = _documentFactory();

            _propertiesMapper.Map(document, documentCopy);
            contentMapper.Map(document, documentCopy);

            // Runs after both mappers, once the copy holds the source's properties and content.
            documentCopy.ConstructTableCache();

            // Registration comes last, so an exception from a mapper or the cache step leaves no
            // copy in the repository.
            _documentsRepository.Add(documentCopy);
            return documentCopy;
        }
    }
}
