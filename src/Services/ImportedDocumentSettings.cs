using DevExpress.XtraRichEdit;

using EnsureThat;

using Data;

namespace Services
{
    /// <summary>
    /// Class which encapsulates information related to the process of importing.
    /// </summary>
    public class ImportedDocumentSettings
    {
        /// <summary>
        /// Initializes a new instance of the ImportedDocumentSettings.
        /// </summary>
        /// <param name="filePath">Path to the file that will be imported.</param>
        /// <param name="fileType">The type of document to import.</param>
        /// <param name="documentServer">RichEditDocumentServer instance that will be used for the loading of the document.</param>
        public ImportedDocumentSettings(string filePath, SupportedFileType fileType, IRichEditDocumentServer documentServer)
        {
            // A whitespace-only path is rejected along with null and empty.
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrWhiteSpace();
            Ensure.That(documentServer, nameof(documentServer)).IsNotNull();

            FilePath = filePath;
            // The file type is not checked here; an unsupported type only fails when the document
            // is loaded.
            FileType = fileType;
            DocumentServer = documentServer;
        }
        
        /// <summary>
        /// Gets the path to the file that will be imported.
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// The type of document to import.
        /// </summary>
        public SupportedFileType FileType { get; }
        
        /// <summary>
        /// Gets the RichEditDocumentServer instance that will be used for the loading of the document.
        /// </summary>
        public IRichEditDocumentServer DocumentServer { get; }
    }
}
