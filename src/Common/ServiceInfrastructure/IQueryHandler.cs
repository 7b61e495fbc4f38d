/*
 * Runs a query and returns its output. The query type parameter is input-only, and the output type
 * parameter is covariant.
 */
namespace Common.ServiceInfrastructure
{
    public interface IQueryHandler<in TQuery, out TOutput> where TQuery : IQuery
    {
        TOutput Execute(TQuery query);
    }
}
