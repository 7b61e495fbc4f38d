using Ionic.Zip;

namespace Calculations.Contracts.Services
{
    /// <summary>
    /// Represents a service responsible for loading calculation extensions from the document archive.
    /// </summary>
    public interface ICalculationsExtensionLoadingService
    {
        /// <summary>
        /// Loads the calculations extension from the specified document archive.
        /// </summary>
        /// <param name="zipFile">The zip file.</param>
        void LoadCalculationsExtension(ZipFile zipFile);
    }
}
