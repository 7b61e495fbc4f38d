using ContractsFileService = Services.Contracts.IFileService;
using Data;
using Services.Serialization.Contracts.DocumentOpening;

namespace Services.Interfaces
{
    /// <summary>
    /// File service for RAT-specific file management
    /// </summary>
    internal interface IFileService : ContractsFileService
    {
        /// <summary>
        /// Opens a rat document with the specified opening settings 
        /// </summary>
        IRatDocument Open(OpenFileSettings openFileSettings);

        /// <summary>
        /// Saves the file by using the supplied tempArchiveFile as a temporary file for the saving process
        /// </summary>
        void Save(IRatDocument fileToSave, string filePath, string tempArchiveFile);
    }
}
