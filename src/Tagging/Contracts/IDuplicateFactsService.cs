/*
 * Finds groups of duplicated facts, filters duplicates out of a fact sequence, and picks one fact
 * from a duplicate group.
 */
using Data;
using System.Collections.Generic;

namespace Tagging.Contracts
{
    public interface IDuplicateFactsService
    {
        IEnumerable<IEnumerable<IXbrlFact>> GetDuplicatedFactGroups(IEnumerable<IXbrlFact> facts);
        IEnumerable<IXbrlFact> FilterOutDuplicatedFacts(IEnumerable<IXbrlFact> facts, IRatDocument document);
        IXbrlFact GetSingleFact(IReadOnlyCollection<IXbrlFact> duplicatedFacts, IRatDocument document);
    }
}
