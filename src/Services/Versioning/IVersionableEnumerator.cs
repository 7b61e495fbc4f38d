using Common;
using Data;
using System.Collections.Generic;

namespace Services.Versioning
{
    /// <summary>
    /// Enumerates the versionable report elements in a document
    /// </summary>
    public interface IVersionableEnumerator
    {
        /// <summary>
        /// Enumerates the specified versionable report elements in the provided source document
        /// </summary>
        /// <param name="document">Document to enumerate versionable elements in</param>
        /// <returns>Enumerable collection of versionable report elements</returns>
        IEnumerable<IVersionable> Enumerate(IRatDocument document);
    }
}
