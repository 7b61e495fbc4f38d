/*
 * Reconciles a document's tag-related collections with one another.
 */
using Data;

namespace Tagging.Contracts
{
    public interface ITagRelatedCollectionConsistencyService
    {
        void Reconcile(IRatDocument document);
    }
}
