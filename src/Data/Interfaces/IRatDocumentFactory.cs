namespace Data.Interfaces
{
    /// <summary>
    /// Represents a factory for the GalveRia document type
    /// </summary>
    public interface IRatDocumentFactory
    {
        /// <summary>
        /// The deep copy copies content as well; the shallow copy may share references with the
        /// source.
        /// </summary>
        IRatDocument CreateDocument();

        IRatDocument CreateDeepCopy(IRatDocument document);

        IRatDocument CreateShallowCopy(IRatDocument document);
    }
}
