namespace DocumentManagement.Contracts
{
    using System.Threading.Tasks;
    using Data;

    /// <summary>
    /// Saves the document to file.
    /// <para />
    /// The service is intended to be used in the Report Section UI area.
    /// It takes care of providing appropriate user dialogs if needed,
    /// and takes action based on errors found during the save process.
    /// </summary>
    public interface ISaveFileService
    {
        /// <summary>
        /// Returns Success or Cancelled; a cancelled save leaves the caller to decide whether to
        /// continue, for example when closing.
        /// </summary>
        Task<SaveFileResult> SaveAsync(IRatDocument document);

        /// <summary>
        /// This method is used when we want to do a secondary build of a document.
        /// </summary>
        Task<SaveFileResult> SaveAsAsync(IRatDocument document, DocumentType documentType);
    }
}
