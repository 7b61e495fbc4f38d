namespace DocumentManagement.Contracts
{
    using System.Threading.Tasks;

    /// <summary>
    /// Exposes a service for opening a file.
    /// </summary>
    public interface IOpenFileService
    {
        /// <summary>
        /// The returned flag reports whether the file at the given path was opened.
        /// </summary>
        Task<bool> OpenFileAsync(string path);
    }
}
