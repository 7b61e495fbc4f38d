/*
 * Inserts segment item tag annotations into a document.
 */
using Data;

namespace Tagging.Contracts
{
    public interface ISegmentItemTagAnnotationInsertionService
    {
        void InsertSegmentItemTagAnnotations(IRatDocument document);
    }
}
