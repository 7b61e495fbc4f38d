using Common;

namespace Data
{
    /// <summary>
    /// In-memory repository for strongly referenced rat documents.
    /// </summary>
    internal sealed class InMemoryStronglyReferencedRatDocumentsRepository : GenericInMemoryRepository<IRatDocument>
    {
    }
}
