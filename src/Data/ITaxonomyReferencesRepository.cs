/*
 * Holds taxonomy identifiers: adding takes whole ITaxonomyIdentifier objects, while lookup and
 * removal use the taxonomy id string, and AddOrUpdate serves entries that may already exist.
 */
using System.Collections.Generic;
using Data.Interfaces;

namespace Data
{
    public interface ITaxonomyReferencesRepository
    {
        IReadOnlyCollection<ITaxonomyIdentifier> GetAllTaxonomies();

        bool IsEmpty { get; }

        void Add(ITaxonomyIdentifier taxonomyIdentifier);

        void AddRange(IEnumerable<ITaxonomyIdentifier> taxonomyIdentifiers);

        void AddOrUpdate(ITaxonomyIdentifier taxonomyIdentifier);

        ITaxonomyIdentifier TryFind(string taxonomyId);

        void Remove(string taxonomyId);

        void RemoveRange(IEnumerable<string> taxonomyIds);

        void Clear();
    }
}
