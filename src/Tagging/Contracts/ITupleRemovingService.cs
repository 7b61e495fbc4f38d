/*
 * Removes given tuples or invalid tuples from a document, and each method returns a read-only
 * collection of tuples.
 */
using Data;
using Data.Interfaces;
using System.Collections.Generic;

namespace Tagging.Contracts
{
    public interface ITupleRemovingService
    {
        IReadOnlyCollection<IXbrlTuple> RemoveTuples(IRatDocument document, IReadOnlyCollection<IXbrlTuple> tuples);
        IReadOnlyCollection<IXbrlTuple> RemoveInvalidTuples(IRatDocument document);
    }
}
