using System;
using System.Collections.Generic;
using System.Data;

namespace Essbase.Data.Interfaces
{
	/// <summary>
	/// Abstraction to communicate with Essbase cube.
	/// Basically used to spot Essbase api dependency -
	/// when it comes to connectivity that depends either on <see cref="EssWsClient"/> or ADOMD.NET client.
	/// </summary>
	public interface IEssbaseConnection: IDisposable
    {
		/// <summary>
		/// Current state of the connection.
		/// </summary>
		ConnectionState State { get; }

		/// <summary>
		/// Opens connection to server/cube to be analyzed.
		/// </summary>
		void Open();

		/// <summary>
		/// Closes active connection.
		/// </summary>
		/// <param name="endSession">Specifies whether the session is ended as well.</param>
		void Close(bool endSession);

		/// <summary>
		/// Updates metadata cache.
		/// </summary>
		void RefreshMetadata();

		/// <summary>
		/// Creates a command to communicate metadata/data from Essbase cube.
		/// </summary>
		/// <param name="server">Target cube server.</param>
		/// <param name="cubeName">Target cube name.</param>
		/// <param name="query">MDX query.</param>
		/// <returns>An instance of command</returns>
        IEssbaseCommand CreateCommand(string server, string cubeName, string query);

        /// <summary>
        /// Server names, application names and database names form a hierarchy. Each lookup narrows
        /// by the names above it.
        /// </summary>
        IReadOnlyCollection<string> GetServerNames();

        IReadOnlyCollection<string> GetApplicationNames(string server);

        IReadOnlyCollection<string> GetDatabaseNames(string server, string application);

		/// <summary>
		/// Uses cached cube dimensions.
		/// </summary>
		IEssbaseCube TryGetCube(string server, string fullCubeName);

		/// <summary>
		/// Creates new instance of connection with same configuration.
		/// </summary>
		IEssbaseConnection Clone();
	}
}
