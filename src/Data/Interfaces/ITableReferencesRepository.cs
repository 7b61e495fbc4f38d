/*
 * Stores table references, with add, add-many and remove operations alongside SaveChanges, an
 * emptiness check, and lookups by id, by table code or over everything.
 */
namespace Data.Interfaces
{
	using System.Collections.Generic;

	public interface ITableReferencesRepository
	{
		void Add(ITableReference tableReference);
		void AddRange(IEnumerable<ITableReference> tableReferences);
		void Remove(ITableReference tableReference);
		void SaveChanges();

		bool IsEmpty();
		bool Contains(string tableReferenceId);

        ITableReference FindById(string tableReferenceId);
        ITableReference TryFindById(string tableReferenceId);
        /// <summary>
        /// Returns a collection, so one table code can match several references.
        /// </summary>
        IReadOnlyCollection<ITableReference> FindByTableCode(string tableCode);

        IReadOnlyCollection<string> GetAllTableCodes();
        IReadOnlyCollection<ITableReference> GetAllTableReferences();
	}
}
