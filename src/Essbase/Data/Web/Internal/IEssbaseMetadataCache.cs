using System.Collections.Generic;
using Essbase.Data.Interfaces;

namespace Essbase.Data.Web.Internal
{
	/// <summary>
	/// Essbase metadata cache abstraction.
	/// </summary>
	internal interface IEssbaseMetadataCache
	{
		/// <summary>
		/// Builds metadata cache from Essbase.
		/// </summary>
		void Build();

		/// <summary>
		/// These lookups read the built cache, so Build must run first.
		/// </summary>
		IReadOnlyCollection<string> GetServerNames();
		IReadOnlyCollection<string> GetApplicationNames(string server);
		IReadOnlyCollection<string> GetCubeNames(string server, string application);

		/// <summary>
		/// Resets the cache.
		/// </summary>
		void Clear();

		/// <summary>
		/// May return null when the cube is not cached.
		/// </summary>
		IEssbaseCube TryGetCube(string server, string fullCubeName);
	}
}
