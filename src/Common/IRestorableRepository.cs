/*
 * Repository with two-stage removal. SafeRemoveRange sets items aside by id, GetSafeRemovedItems
 * reads them back, Restore returns the chosen ones, and ClearSafeRemovedItems discards the rest.
 */
#region Usings

using System.Collections.Generic;

#endregion

namespace Common
{
    public interface IRestorableRepository<TEntity, in TId> : IRepository<TEntity, TId>
        where TEntity : IIdentity<TId>
    {
        void SafeRemoveRange(IEnumerable<TId> itemIds);

        // Restore removed items of the last "Safe remove" operation.
        IReadOnlyCollection<TEntity> GetSafeRemovedItems(IEnumerable<TId> itemIds);
        void Restore(IEnumerable<TId> itemIds);

        void ClearSafeRemovedItems();
    }
}
