using Data;

namespace Services.Interfaces
{
    /// <summary>
    /// Service for handling different scenarios in working with source document configurations 
    /// </summary>
    public interface IRatDocumentService
    {
        /// <summary>
        /// Creates a new document instance based on the provided configuration 
        /// </summary>
        IRatDocument CreateNewDocument(NewDocumentSettings newDocumentSettings);

        /// <summary>
        /// Opens an existing document based on the supplied configuration 
        /// </summary>
        /// <param name="documentFilePath">Full filepath of the .rae file containing the document to open</param>
        /// <param name="requiredData">Data required from the file, loads the whole file if unspecified</param>
        IRatDocument OpenExistingDocument (string documentFilePath,
            RatDocumentDataBundle requiredData = RatDocumentDataBundle.WholeDocument, bool keepInRepository = false);

        /// <summary>
        /// Imports XBRL documents
        /// </summary>
        IRatDocument ImportDocument(NewDocumentSettings newDocumentSettings,
            ImportedDocumentSettings importedDocumentSettings);

        /// <summary>
        /// Returns a clone of the supplied document
        /// </summary>
        /// <param name="document">Document to clone</param>
        /// <param name="isDeepClone">Specifies whether the whole document is to be cloned down to the lower details</param>
        /// <param name="keepInRepository">Specifies whether the document instance repository status should be kept. If false, the instance will get the status IN_MEMORY</param>
        IRatDocument CloneDocument(IRatDocument document, bool isDeepClone = false, bool keepInRepository = false);

        /// <summary>
        /// Saves a document at the specified filepath using a temporary archive to preserver memory
        /// </summary>
        void SaveDocument(IRatDocument documentToSave, string documentFilePath, string tempArchiveFilePath = null);
    }
}
