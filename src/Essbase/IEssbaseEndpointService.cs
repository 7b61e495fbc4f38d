/*
 * Pings an Essbase endpoint while reporting a busy state, and opens connections with the given
 * credentials.
 */
using static Services.Application.Contracts.Constants;
using Common;
using Services.Application.Contracts;
using Services.Contracts;
using Essbase.ConfigureParameters;
using Essbase.Data;
using Essbase.Data.Interfaces;

namespace Essbase
{
	public interface IEssbaseEndpointService
	{
		void Ping(string endpoint, BusyState busyState);

		IEssbaseConnection CreateConnection(string endpoint, string userName, string password);
	}
}
