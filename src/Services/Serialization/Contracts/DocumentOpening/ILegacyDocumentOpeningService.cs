namespace Services.Serialization.Contracts.DocumentOpening
{
    /// <summary>
    /// Opens documents saved in the legacy file format.
    /// </summary>
    public interface ILegacyDocumentOpeningService : IDocumentOpeningServiceBase
    {
    }
}
