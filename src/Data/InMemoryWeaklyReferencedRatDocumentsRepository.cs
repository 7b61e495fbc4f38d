/*
 * Tracks documents only through WeakReference wrappers, so the repository never keeps a document
 * alive by itself. Every lookup walks the list in insertion order and considers only entries whose
 * target still exists. Dead entries are pruned only when Items is read, and Remove, Find and
 * IsEmpty leave them in place. Adding the same document twice stores two wrappers, and each one
 * needs its own removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using EnsureThat;

namespace Data
{
    internal sealed class InMemoryWeaklyReferencedRatDocumentsRepository : IRepository<IRatDocument>
    {
        public IReadOnlyCollection<IRatDocument> Items
        {
            get
            {
                var result = new List<IRatDocument>();
                // Dead wrappers are removed from _weaklyReferencedDocuments during this loop, so
                // the loop runs over the ToReadOnly() result instead of over the list itself.
                foreach (var weaklyReferencedDocument in _weaklyReferencedDocuments.ToReadOnly())
                {
                    if (weaklyReferencedDocument.TryGetTarget(out var aliveDocument))
                    {
                        result.Add(aliveDocument);
                    }
                    else
                    {
                        // A collected target cannot come back, so dropping its wrapper loses
                        // nothing.
                        _weaklyReferencedDocuments.Remove(weaklyReferencedDocument);
                    }
                }

                return result.ToReadOnly();
            }
        }

        public void Add(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            _weaklyReferencedDocuments.Add(new WeakReference<IRatDocument>(document));
        }

        public void AddRange(IEnumerable<IRatDocument> documents)
        {
            Ensure.That(documents, nameof(documents)).IsNotNull();

            _weaklyReferencedDocuments.AddRange(documents.Select(d => new WeakReference<IRatDocument>(d)));
        }

        public void Remove(Guid id)
        {
            IRatDocument aliveDocument;
            var weaklyReferencedDocument = _weaklyReferencedDocuments
                    .FirstOrDefault(wrd => wrd.TryGetTarget(out aliveDocument) && aliveDocument.Id == id);
            if (weaklyReferencedDocument != null)
            {
                _weaklyReferencedDocuments.Remove(weaklyReferencedDocument);
            }
        }

        public void Remove(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            Remove(document.Id);
        }

        public void RemoveRange(IEnumerable<IRatDocument> documents)
        {
            Ensure.That(documents, nameof(documents)).IsNotNull();

            foreach (var document in documents)
            {
                Remove(document);
            }
        }

        public void RemoveRange(IEnumerable<Guid> documentIds)
        {
            Ensure.That(documentIds, nameof(documentIds)).IsNotNull();

            foreach (var documentId in documentIds)
            {
                Remove(documentId);
            }
        }

        /// <summary>
        /// Update has no null check of its own, but Remove's Ensure throws before Add runs. Remove
        /// drops the first live entry with the same Id, which may be a different instance. The
        /// document then returns as a fresh wrapper at the end of the list.
        /// </summary>
        public void Update(IRatDocument document)
        {
            Remove(document);
            Add(document);
        }

        public void Clear()
        {
            _weaklyReferencedDocuments.Clear();
        }

        public IRatDocument Find(Guid documentId)
        {
            var result = TryFind(documentId);
            if (result == null)
            {
                throw new InvalidOperationException($"Can't find document: {documentId}");
            }

            return result;
        }

        public IRatDocument TryFind(Guid documentId)
        {
            // If a document was added twice, the first live wrapper in insertion order wins.
            foreach (var weaklyReferencedDocument in _weaklyReferencedDocuments)
            {
                if (weaklyReferencedDocument.TryGetTarget(out var aliveDocument) 
                    && aliveDocument.Id == documentId)
                {
                    return aliveDocument;
                }
            }

            return null;
        }

        public bool Contains(Guid documentId)
        {
            return TryFind(documentId) != null;
        }

        /// <summary>
        /// This counts wrappers whose targets may already be collected, so it can report false
        /// while Items returns nothing.
        /// </summary>
        public bool IsEmpty => !_weaklyReferencedDocuments.Any();

        /// <summary>
        /// This list holds the only references the repository has, and all of them are weak.
        /// </summary>
        private readonly ICollection<WeakReference<IRatDocument>> _weaklyReferencedDocuments = new List<WeakReference<IRatDocument>>();
    }
}
