/*
 * Presents two inner document stores as one repository. New documents land in the weakly
 * referenced store, and KeepInRepository moves a document into the strongly referenced store.
 * Removals, updates and clearing go to both stores, while lookups ask the weak store first and
 * fall back to the strong one. Items and IsEmpty combine both stores, so callers see a single
 * collection whichever store holds a document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Interfaces;
using Common;
using Common.Extensions;
using EnsureThat;

namespace Data
{
    public class InMemoryRatDocumentsRepository : IRatDocumentsRepository
    {
        private readonly InMemoryStronglyReferencedRatDocumentsRepository _stronglyReferencedRatDocumentsRepository =
            new InMemoryStronglyReferencedRatDocumentsRepository();

        private readonly InMemoryWeaklyReferencedRatDocumentsRepository _weaklyReferencedRatDocumentsRepository =
            new InMemoryWeaklyReferencedRatDocumentsRepository();

        /// <summary>
        /// Union drops documents that compare equal across the two stores, so a document held by
        /// both appears once.
        /// </summary>
        public IReadOnlyCollection<IRatDocument> Items =>
            _stronglyReferencedRatDocumentsRepository.Items
                .Union(_weaklyReferencedRatDocumentsRepository.Items)
                .ToReadOnly();

        public void Add(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            // Additions always start in the weak store; only KeepInRepository places documents in
            // the strong one.
            _weaklyReferencedRatDocumentsRepository.Add(document);
        }

        public void AddRange(IEnumerable<IRatDocument> documents)
        {
            Ensure.That(documents, nameof(documents)).IsNotNull();

            _weaklyReferencedRatDocumentsRepository.AddRange(documents);
        }

        public void Remove(Guid documentId)
        {
            // Both stores are asked to remove, since the caller need not know which one holds the
            // document.
            _stronglyReferencedRatDocumentsRepository.Remove(documentId);
            _weaklyReferencedRatDocumentsRepository.Remove(documentId);
        }

        public void Remove(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            _stronglyReferencedRatDocumentsRepository.Remove(document);
            _weaklyReferencedRatDocumentsRepository.Remove(document);
        }

        public void RemoveRange(IEnumerable<IRatDocument> documents)
        {
            Ensure.That(documents, nameof(documents)).IsNotNull();

            // Materialized once so both stores get the same items and a lazy sequence is not
            // enumerated twice.
            var documentsCollection = documents.ToReadOnly();

            _stronglyReferencedRatDocumentsRepository.RemoveRange(documentsCollection);
            _weaklyReferencedRatDocumentsRepository.RemoveRange(documentsCollection);
        }

        public void RemoveRange(IEnumerable<Guid> documentIds)
        {
            Ensure.That(documentIds, nameof(documentIds)).IsNotNull();

            var documentIdsCollection = documentIds.ToReadOnly();

            _stronglyReferencedRatDocumentsRepository.RemoveRange(documentIdsCollection);
            _weaklyReferencedRatDocumentsRepository.RemoveRange(documentIdsCollection);
        }

        public void Update(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            _stronglyReferencedRatDocumentsRepository.Update(document);
            _weaklyReferencedRatDocumentsRepository.Update(document);
        }

        public void Clear()
        {
            _weaklyReferencedRatDocumentsRepository.Clear();
            _stronglyReferencedRatDocumentsRepository.Clear();
        }

        public IRatDocument Find(Guid documentId)
        {
            // Uses TryFind on the weak store so a miss there falls through; what happens when
            // neither store has the id is decided by the strong store's Find.
            return _weaklyReferencedRatDocumentsRepository.TryFind(documentId) ??
                   _stronglyReferencedRatDocumentsRepository.Find(documentId);
        }

        public IRatDocument TryFind(Guid documentId)
        {
            return _weaklyReferencedRatDocumentsRepository.TryFind(documentId) ??
                   _stronglyReferencedRatDocumentsRepository.TryFind(documentId);
        }

        public bool Contains(Guid documentId)
        {
            return _weaklyReferencedRatDocumentsRepository.Contains(documentId)
                   || _stronglyReferencedRatDocumentsRepository.Contains(documentId);
        }

        /// <summary>
        /// True only when both stores are empty.
        /// </summary>
        public bool IsEmpty => _weaklyReferencedRatDocumentsRepository.IsEmpty
                               && _stronglyReferencedRatDocumentsRepository.IsEmpty;

        public void KeepInRepository(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            // The document is removed from the weak store before being added to the strong one, so
            // it is moved between stores rather than copied.
            _weaklyReferencedRatDocumentsRepository.Remove(document);
            _stronglyReferencedRatDocumentsRepository.Add(document);
        }
    }
}
