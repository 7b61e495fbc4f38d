/*
 * Represents one cube reached through a WebConnectionProxy and loads its top-level dimensions on
 * demand. The first read of Dimensions asks the connection for the members under the cube root,
 * wraps each one in a WebDimensionProxy and caches the list, so later reads make no service call.
 * Every dimension proxy gets the same connection, cube uri and configuration provider.
 */
namespace Essbase.Data.Web
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using ConfigureParameters;
    using EssbaseQueryService;
    using Interfaces;
    using Internal;
    using EnsureThat;

    /// <summary>
    /// Name is "Application.Cube", the same form CreateCommand expects to split.
    /// </summary>
    [DebuggerDisplay("[Cube] {" + nameof(Name) + "}")]
    internal sealed class WebCubeProxy : WebProxyBase, IEssbaseCube
    {
        private readonly WebConnectionProxy _connection;
        private readonly IEssbaseConfigurationProvider _configurationProvider;
        private readonly WebUri _uri;
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        private IReadOnlyCollection<WebDimensionProxy> _dimensions;

        public WebCubeProxy(WebUri uri, WebConnectionProxy connection, IEssbaseConfigurationProvider configurationProvider)
        {
            EnsureThat.Ensure.That(uri, nameof(uri)).IsNotNull();
            EnsureThat.Ensure.That(connection, nameof(connection)).IsNotNull();

            _connection = connection;
            // The configuration provider is not checked here; it is only passed on to each
            // WebDimensionProxy.
            _configurationProvider = configurationProvider;
            _uri = uri;
            // For example, application "Sample" and cube "Basic" give Name "Sample.Basic" and
            // DatabaseName "Basic".
            Name = _uri.Application + "." + _uri.Cube;
            DatabaseName = _uri.Cube;
        }

        /// <summary>
        /// If LoadDimensions throws, _dimensions stays null, so the next read queries the service
        /// again.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IReadOnlyCollection<IEssbaseDimension> Dimensions => _dimensions ?? (_dimensions = LoadDimensions());

        public string Name { get; }
        public string DatabaseName { get; }

        /// <summary>
        /// Asks for the children of the cube root with aliases, which yields the top-level
        /// dimensions; a null memberName means the root. Null members returned by the service are
        /// dropped.
        /// </summary>
        private IReadOnlyCollection<WebDimensionProxy> LoadDimensions()
        {
            var options = new queryMemberOptions
            {
                queryOption = QueryOption.QUERY_OPTION_MEMBERSANDALIASES,
                queryOptionSpecified = true,
                queryType = QueryType.QUERY_TYPE_CHILDREN,
                queryTypeSpecified = true,
                memberName = null
            };

            // ToList runs the query once, so the cached collection is never enumerated against the
            // service again.
            return _connection.Query(_uri, options)
                .Where(di => di != null)
                .Select(di => new WebDimensionProxy(di, _connection, _uri, _configurationProvider))
                .ToList();
        }
    }
}
