/*
 * Turns a generic data connection into the concrete type T. Null input gives null, and an object
 * already of type T is returned as it is. Anything else is copied with InjectFrom into a fresh T
 * made by the injected delegate. Create on its own just calls that delegate.
 */
using DataAdaptors.Common.Contracts;

using System;

namespace OneStream.Services
{
    internal sealed class DataConnectionFactory<T> : IDataConnectionFactory<T> where T : class, IGenericDataConnection
    {
        private readonly Func<T> _dataConnectionFactory;

        public DataConnectionFactory(Func<T> dataConnectionFactory)
        {
            _dataConnectionFactory = dataConnectionFactory;
        }

        public T FromGenericConnection(IGenericDataConnection genericDataConnection)
        {
            if (genericDataConnection == null)
                return default(T);

            T result = genericDataConnection as T;
            if (result == null)
                result = Create(genericDataConnection);

            return result;
        }

        public T Create()
        {
            return _dataConnectionFactory.Invoke();
        }

        private T Create(IGenericDataConnection genericDataConnection)
        {
            T result = Create();
            result.InjectFrom(genericDataConnection);
            return result;
        }
    }
}
