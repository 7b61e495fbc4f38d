/*
 * Creates SQL connections through an injected delegate and turns generic connections into SQL
 * ones. A value that already is a SqlDataConnection is returned unchanged. Any other generic
 * connection is copied with InjectFrom into a fresh instance from the delegate.
 */
using System;
using DataAdaptors.Common.Contracts;
using Sql.Models;

namespace Sql.Services
{
    internal sealed class SqlDataConnectionFactory : ISqlDataConnectionFactory
    {
        private readonly Func<SqlDataConnection> _sqlDataConnectionFactory;

        public SqlDataConnectionFactory(Func<SqlDataConnection> sqlDataConnectionFactory)
        {
            _sqlDataConnectionFactory = sqlDataConnectionFactory;
        }

        public SqlDataConnection? FromGenericConnection(IGenericDataConnection? genericDataConnection)
        {
            if (genericDataConnection is null)
            {
                return null;
            }

            // Null input has already returned null above. The cast skips building a copy when the
            // caller already holds the SQL type.
            return genericDataConnection as SqlDataConnection ?? Create(genericDataConnection);
        }

        public SqlDataConnection Create()
        {
            return _sqlDataConnectionFactory.Invoke();
        }

        private SqlDataConnection Create(IGenericDataConnection genericDataConnection)
        {
            var connection = Create();

            connection.InjectFrom(genericDataConnection);

            return connection;
        }
    }
}
