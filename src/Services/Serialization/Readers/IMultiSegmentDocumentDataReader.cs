namespace Services.Serialization.Readers
{
    /// <summary>
    /// Reads the legacy document data element that holds several segments.
    /// </summary>
    internal interface IMultiSegmentDocumentDataReader : IDocumentDataReader
    {
    }
}
