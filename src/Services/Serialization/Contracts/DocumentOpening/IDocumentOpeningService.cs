namespace Services.Serialization.Contracts.DocumentOpening
{
    /// <summary>
    /// Opens documents saved in the current file format.
    /// </summary>
    public interface IDocumentOpeningService : IDocumentOpeningServiceBase
    {
    }
}
