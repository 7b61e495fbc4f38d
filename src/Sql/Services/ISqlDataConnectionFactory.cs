using System;
using System.Linq;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using Sql.Models;

namespace Sql.Services
{
    /// <summary>
    /// Factory to create SQL connection instance and create it from generic connection.
    /// </summary>
    public interface ISqlDataConnectionFactory
    {
        /// <summary>
        /// Creates <see cref="SqlDataConnection"/> from generic connection instance.
        /// </summary>
        /// <param name="genericDataConnection">Generic connection instance to create connection.</param>
        /// <returns>Newly created SQL data connection.</returns>
        /// <exception cref="ArgumentNullException">Thrown if genericDataConnection is null.</exception>
        SqlDataConnection FromGenericConnection(IGenericDataConnection genericDataConnection);

        /// <summary>
        /// Creates <see cref="SqlDataConnection"/> instance from scratch.
        /// </summary>
        /// <returns>Newly created SQL data connection.</returns>
        SqlDataConnection Create();
    }
}
