/*
 * Wraps another IRatDocumentsRepository, forwards every member to it, and writes a console trace
 * around each change. Each mutating member (Add, AddRange, both Remove and RemoveRange overloads,
 * Update, Clear, KeepInRepository) works in three steps: it prints a header naming the operation
 * and its documents through Report, delegates, then prints the full resulting contents through
 * ReportContents. Items, Find, TryFind, Contains and IsEmpty delegate without printing. The class
 * holds no documents of its own, so what it prints is whatever the wrapped repository exposes
 * after the call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using EnsureThat;
using Common.Extensions;
using Data.Interfaces;

namespace Data
{
    /// <summary>
    /// Repository implementation that logs to Console each time it is modified.
    /// This can be useful for troubleshooting.
    /// </summary>
    internal sealed class ConsoleReportingInMemoryRatDocumentsRepository : IRatDocumentsRepository
    {
        #region Private Fields

        /// <summary>
        /// The wrapped repository that owns all documents; every member of this class ends up
        /// calling into it.
        /// </summary>
        private readonly IRatDocumentsRepository _documentsRepository;

        #endregion // Private Fields

        #region Constructor

        public ConsoleReportingInMemoryRatDocumentsRepository(IRatDocumentsRepository documentsRepository)
        {
            // Rejecting null once here means no member has to check the wrapped repository again.
            Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();

            _documentsRepository = documentsRepository;
        }

        #endregion // Constructor

        #region IRatDocumentsRepository Mandatory Implementation

        public IReadOnlyCollection<IRatDocument> Items => _documentsRepository.Items;
        public void Add(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            // The header is printed before delegating, so if the wrapped call throws, the header
            // appears with no contents listing because ReportContents is never reached.
            Report($"Add: {GetDocumentDescription(document)}");

            _documentsRepository.Add(document);

            ReportContents();
        }

        public void AddRange(IEnumerable<IRatDocument> documents)
        {
            Ensure.That(documents, nameof(documents)).IsNotNull();

            // The log line and the wrapped AddRange both use this same documentsList value,
            // instead of each working from the caller's sequence directly.
            var documentsList = documents.ToReadOnly();
            // Each description is wrapped in parentheses and joined with commas, so two documents
            // give "AddRange: (id1, path1), (id2, {no file path yet})".
            Report($"AddRange: {string.Join(", ", documentsList.Select(d => $"({GetDocumentDescription(d)})"))}");

            _documentsRepository.AddRange(documentsList);

            ReportContents();
        }

        public void Remove(Guid documentId)
        {
            // Only the id is known here, so the log shows the bare Guid rather than a description
            // with a file path.
            Report($"Remove: {documentId}");

            _documentsRepository.Remove(documentId);

            ReportContents();
        }

        public void Remove(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            Report($"Remove: {GetDocumentDescription(document)}");

            _documentsRepository.Remove(document);

            ReportContents();
        }

        public void RemoveRange(IEnumerable<IRatDocument> documents)
        {
            Ensure.That(documents, nameof(documents)).IsNotNull();

            var documentsList = documents.ToReadOnly();
            Report($"RemoveRange: {string.Join(", ", documentsList.Select(d => $"({GetDocumentDescription(d)})"))}");

            _documentsRepository.RemoveRange(documentsList);

            ReportContents();
        }

        public void RemoveRange(IEnumerable<Guid> documentIds)
        {
            Ensure.That(documentIds, nameof(documentIds)).IsNotNull();

            var documentsList = documentIds.ToReadOnly();
            // The ids are joined directly with ", " because there is no document to describe.
            Report($"RemoveRange: {string.Join(", ", documentsList)}");

            _documentsRepository.RemoveRange(documentsList);

            ReportContents();
        }

        public void Update(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            Report($"Update: {GetDocumentDescription(document)}");

            _documentsRepository.Update(document);

            ReportContents();
        }

        public void Clear()
        {
            Report("Clear");

            _documentsRepository.Clear();

            ReportContents();
        }

        public IRatDocument Find(Guid documentId)
        {
            return _documentsRepository.Find(documentId);
        }

        public IRatDocument TryFind(Guid documentId)
        {
            return _documentsRepository.TryFind(documentId);
        }

        public bool Contains(Guid documentId)
        {
            return _documentsRepository.Contains(documentId);
        }

        public bool IsEmpty => _documentsRepository.IsEmpty;

        #endregion // IRatDocumentsRepository Mandatory Implementation

        #region IRatDocumentsRepository Additional Implementation

        public void KeepInRepository(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            Report($"Keep in repository: {GetDocumentDescription(document)}");

            _documentsRepository.KeepInRepository(document);

            ReportContents();
        }

        #endregion // IRatDocumentsRepository Additional Implementation

        #region Private Methods

        /// <summary>
        /// Each header starts with a blank line and the "Documents Repository:" label, with the
        /// operation text indented four spaces beneath it.
        /// </summary>
        private static void Report(string text)
        {
            Console.WriteLine();
            Console.WriteLine("Documents Repository:");
            Console.Write("    ");
            Console.WriteLine(text);
        }

        private void ReportContents()
        {
            Console.WriteLine("    --------");

            // Items goes through to the wrapped repository, so the listing shows the state after
            // the operation that was just performed.
            var contents = Items.ToReadOnly();
            if (contents.Any())
            {
                // Numbering is 1-based for display: a repository holding two documents prints "1:
                // ..." and then "2: ...".
                for (int i = 0; i < contents.Count; i++)
                {
                    Console.Write("    ");
                    Console.WriteLine($"{i + 1}: {GetDocumentDescription(contents.ElementAt(i))}");
                }
            }
            else
            {
                // An empty repository prints an explicit message rather than nothing under the
                // separator line.
                Console.Write("    ");
                Console.WriteLine("Document repository is empty");
            }

            Console.WriteLine();
        }

        private static string GetDocumentDescription(IRatDocument document)
        {
            // Unsaved documents get a placeholder instead of FilePath, so the description never
            // shows a path that has not been set yet.
            string filePath = !document.IsSaved ? "{no file path yet}" : document.FilePath;

            return $"{document.Id}, {filePath}";
        }

        #endregion // Private Methods
    }
}
