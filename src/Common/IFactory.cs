/*
 * Factory contract whose only operation returns a clone of an existing entity.
 */
namespace Common
{
    public interface IFactory<TEntity>
    {
        TEntity Clone(TEntity entity);
    }
}
