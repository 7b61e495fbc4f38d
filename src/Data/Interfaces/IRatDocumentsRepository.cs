using Common;
using System;

namespace Data.Interfaces
{
    /// <summary>
    /// Represents a repository of <see cref="IRatDocument"/> instances
    /// </summary>
    public interface IRatDocumentsRepository : IRepository<IRatDocument>, IRepository<IRatDocument, Guid>
    {
        /// <summary>
        /// Keeps the document held in the repository.
        /// </summary>
        void KeepInRepository(IRatDocument document);
    }
}
