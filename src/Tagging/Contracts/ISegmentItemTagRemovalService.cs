/*
 * Removes the given tag ids of a tag anchor from a document's repositories.
 */
using Data;
using System.Collections.Generic;

namespace Tagging.Contracts
{
    public interface ISegmentItemTagRemovalService
    {
        void RemoveFromRepositories(IRatDocument document, ITagAnchor tagAnchor, IReadOnlyCollection<string> tagIds);
    }
}
