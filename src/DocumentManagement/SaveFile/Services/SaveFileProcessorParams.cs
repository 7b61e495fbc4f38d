using System;
using Data;
using EnsureThat;

namespace DocumentManagement.SaveFile.Services
{
    /// <summary>
    /// Carries the per-save inputs shared by every processor in the pipeline.
    /// </summary>
    internal sealed class SaveFileProcessorParams
    {
        public IRatDocument Document { get; set; }

        public SaveFileProcessorParams(IRatDocument document, DocumentType documentType, string filePath)
        {
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrWhiteSpace();

            // NotSet cannot be saved, so it is rejected here rather than partway through the
            // processors.
            if (documentType == DocumentType.NotSet)
            {
                throw new ArgumentException(nameof(documentType));
            }

            Document = document;
            DocumentType = documentType;
            FilePath = filePath;
            // The save counts as Save As when the target type differs from the document's current
            // type. A new path with the same type does not count.
            IsSaveAs = document.Type != documentType;
            // A unique temp path with no file on it yet: the save steps open a file already there
            // as a zip archive, and an empty file is none.
            TempArchiveFilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
        }

        /// <summary>
        /// Plain save: reuses the document's current type and path. The path must already be set,
        /// or the check above throws.
        /// </summary>
        public SaveFileProcessorParams(IRatDocument document) : this(
            document, document.Type, document.FilePath)
        {
        }

        public string TempArchiveFilePath { get; set; }

        public DocumentType DocumentType { get; }

        public string FilePath { get; }

        public bool IsSaveAs { get; }
    }
}
