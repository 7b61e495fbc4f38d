/*
 * Repository whose changes are committed through an explicit SaveChanges call.
 */
#region Usings


#endregion

namespace Common
{
    public interface ITransactionalRepository<TEntity, in TId> : IRepository<TEntity, TId>
        where TEntity : IIdentity<TId>
    {
        void SaveChanges();
    }
}
