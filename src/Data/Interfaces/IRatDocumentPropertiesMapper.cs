namespace Data.Interfaces
{
    /// <summary>
    /// Copies the settings and the context, entity, period and unit lists of a document.
    /// </summary>
    interface IRatDocumentPropertiesMapper : IRatDocumentMapper
    {
    }
}
