namespace Data.Interfaces
{
    /// <summary>
    /// Represents a mapper for the document type
    /// </summary>
    interface IRatDocumentMapper
    {
        /// <summary>
        /// Copies state from source into destination; the destination must already exist.
        /// </summary>
        void Map(IRatDocument source, IRatDocument destination);
    }
}
