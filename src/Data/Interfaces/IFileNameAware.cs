namespace Data.Interfaces
{
    /// <summary>
    /// Represents the base interface of the document storage
    /// </summary>
    public interface IFileNameAware
    {
        /// <summary>
        /// The document's path or file name
        /// </summary>
        string FileName { get; set; }
    }
}
