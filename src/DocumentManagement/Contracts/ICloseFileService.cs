namespace DocumentManagement.Contracts
{
    using System.Threading.Tasks;

    /// <summary>
    /// Closes the file that is currently opened.
    /// <para />
    /// Prompt to save, if modifications was made to the file.
    /// </summary>
    public interface ICloseFileService
    {
        /// <summary>
        /// Returns Cancelled when closing is abandoned, leaving the current file open.
        /// </summary>
        Task<CloseFileResult> CloseFileAsync();

        /// <summary>
        /// Closes the current file only when it was opened with errors; returns no outcome.
        /// </summary>
        Task CloseFileIfFileOpenedWithErrorsAsync();
    }
}
