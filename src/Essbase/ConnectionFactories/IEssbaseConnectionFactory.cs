/*
 * Creates Essbase connections from an endpoint and credentials, and receives the
 * application-closing event.
 */
using Common.Events;
using Services.Contracts.Events;
using Essbase.Data.Interfaces;

namespace Essbase.ConnectionFactories
{
	public interface IEssbaseConnectionFactory : IHandles<ApplicationClosingEvent>
	{
		IEssbaseConnection Create(string endpoint, string userName, string password);
	}
}
