/*
 * Creates typed data connections, either fresh or from a generic connection.
 */
using DataAdaptors.Common.Contracts;

namespace OneStream.Services
{
    public interface IDataConnectionFactory<out T> where T : class, IGenericDataConnection
    {
        T FromGenericConnection(IGenericDataConnection genericDataConnection);

        T Create();
    }
}
