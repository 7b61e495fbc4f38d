/*
 * Read-only view of the resolved Essbase limits and the three service timeouts.
 */
using System;

namespace Essbase.ConfigureParameters
{
	public interface IEssbaseConfigurationProvider
	{
		int DimensionMembersLimit { get; }

		int DimensionMembersPerRequest { get; }

		int QueryResultLimit { get; }

		TimeSpan QueryServiceTimeout { get; }

		TimeSpan DatasourceServiceTimeout { get; }

		TimeSpan AdminServiceTimeout { get; }
	}
}
