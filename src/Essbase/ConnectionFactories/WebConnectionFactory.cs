/*
 * Turns an endpoint string and credentials into web connection proxies. The endpoint is split into
 * a URL and an optional server part after '?'. Proxies are cached per URL, server, user and
 * password, so repeated Create calls with equal input return the same instance. Each returned
 * proxy is initialized first. On application closing, every cached proxy is disposed and the cache
 * is emptied.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common.Events;
using Common.Extensions;
using Services.Contracts.Events;
using Essbase.ConfigureParameters;
using Essbase.Data.Interfaces;
using Essbase.Data.Web;
using Prism.Logging;
using EnsureThat;

namespace Essbase.ConnectionFactories
{
	internal sealed class WebConnectionFactory : IWebConnectionFactory, IEssbaseConnectionFactory, IHandles<ApplicationClosingEvent>
	{
		private const string UrlGroup = @"UrlGroup";

		private const string ServerGroup = @"ServerGroup";

		private static readonly Regex EndpointRegex = new Regex(@"^(?<" + UrlGroup + @">[^?]+)(?:\?(?<" + ServerGroup + @">.*))?$", RegexOptions.Compiled);

		private readonly ILoggerFacade _logger;

		private readonly IEssbaseConfigurationProvider _configurationProvider;

		/// <summary>
		/// Lives until the application-closing handler clears it; proxies are never evicted
		/// individually.
		/// </summary>
		private readonly IDictionary<string, WebConnectionProxy> _cache = new Dictionary<string, WebConnectionProxy>();

		public WebConnectionFactory(ILoggerFacade logger, IEssbaseConfigurationProvider configurationProvider)
		{
			EnsureThat.Ensure.That(logger, nameof(logger)).IsNotNull();
			EnsureThat.Ensure.That(configurationProvider, nameof(configurationProvider)).IsNotNull();

			this._logger = logger;
			this._configurationProvider = configurationProvider;
		}

		public IEssbaseConnection Create(string endpoint, string userName, string password)
		{
			EnsureThat.Ensure.That(endpoint, nameof(endpoint)).IsNotNullOrWhiteSpace();
			EnsureThat.Ensure.That(userName, nameof(userName)).IsNotNullOrWhiteSpace();
			EnsureThat.Ensure.That(password, nameof(password)).IsNotNullOrEmpty();

			(var url, var server) = ParseEndpoint(endpoint);

			var connection = this.GetOrCreateConnection(url, server, userName, password);
			// Runs on cached proxies too, not only on new ones.
			connection.Initialize();

			return connection;
		}

		#region ApplicationClosingEvent handler

		/// <summary>
		/// A failing Dispose is logged and skipped, so the remaining proxies are still disposed and
		/// the cache is still cleared.
		/// </summary>
		public void Handle(ApplicationClosingEvent @event)
		{
			foreach (var connection in this._cache.Values)
			{
				try
				{
					connection.Dispose();
				}
				catch (System.Exception e)
				{
					this._logger.WarnLow($"Error occurred during disposing Adomd Essbase connection: {e}");
				}
			}

			this._cache.Clear();
		}

		#endregion

		private static (string url, string server) ParseEndpoint(string endpoint)
		{
			var match = EndpointRegex.Match(endpoint.Trim());

			var url = match.Groups[UrlGroup].Value.Trim().TrimEnd('/');
			var server = match.Groups[ServerGroup].Value.Trim();

			return (url, server);
		}

		private WebConnectionProxy GetOrCreateConnection(string url, string server, string userName, string password)
		{
			// The password is part of the key, so a changed password yields a separate proxy.
			var key = $"{url}?{server}|{userName}|{password}";

			WebConnectionProxy connection;
			if (!this._cache.TryGetValue(key, out connection))
			{
				connection = new WebConnectionProxy(url, server, userName, password, this._configurationProvider);
				this._cache.Add(key, connection);
			}

			return connection;
		}
	}
}
