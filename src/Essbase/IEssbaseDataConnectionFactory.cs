/*
 * Produces Essbase data connections, either new ones or ones built from a generic data connection.
 */
using DataAdaptors.Common.Contracts;
using Essbase.ConfigureParameters;

namespace Essbase
{
	public interface IEssbaseDataConnectionFactory
	{
		EssbaseDataConnection Create();

		EssbaseDataConnection FromGenericConnection(IGenericDataConnection connection);

		EssbaseDataConnection Create(IGenericDataConnection connection);
	}
}
