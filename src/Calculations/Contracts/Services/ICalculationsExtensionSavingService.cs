namespace Calculations.Contracts.Services
{
    /// <summary>
    /// Represents a service responsible for saving calculation extensions to the document archive.
    /// </summary>
    public interface ICalculationsExtensionSavingService
    {
        /// <summary>
        /// Saves calculations extension to the specified temporary archive.
        /// </summary>
        /// <param name="tempArchiveFilePath">The temporary archive file path.</param>
        void SaveCalculationsExtension(string tempArchiveFilePath);
    }
}
