/*
 * Repository of typed domain items, addressable generically and by Guid, that raises
 * collection-changed notifications. Queries find items within a taxonomy by dimension and element
 * name, by element value or display name, or by table and cell code.
 */
namespace Data.Interfaces
{
    using System;
	using System.Collections.Generic;
    using System.Collections.Specialized;
    using Common;

    public interface ITypedDomainItemsRepository : IRepository<ITypedDomainItem>, IRepository<ITypedDomainItem, Guid>, INotifyCollectionChanged
	{
		ITypedDomainItem FindWithoutBlockingAccessToItems(Guid id);
		IReadOnlyList<ITypedDomainItem> GetItemsByDimesionAndElementName(string taxonomyId, string dimensionName, string elementName);
		/// <summary>
		/// Both Try lookups narrow by taxonomy, dimension and element before matching a single
		/// value.
		/// </summary>
		ITypedDomainItem TryGetItemByElementValue(string taxonomyId, string dimensionName, string elementName, string elementValue);
		ITypedDomainItem TryGetItemByDisplayName(string taxonomyId, string dimensionName, string elementName, string domainItemDisplayName);
		IReadOnlyList<ITypedDomainItem> GetItemsByDimensionName(string taxonomyId, string dimensionName);
		ITypedDomainItem GetItemByTableCellCode(string tableId, string cellCode);
		IEnumerable<ITypedDomainItem> GetItemsByTable(string tableId);
    }
}
