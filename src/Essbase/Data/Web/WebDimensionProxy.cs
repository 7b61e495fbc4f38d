/*
 * Wraps one dimension member returned by the query service and exposes that dimension's members as
 * a single hierarchy of levels. The hierarchy is loaded on first access: the dimension's
 * descendants are fetched from the cube in pages whose size comes from configuration and then
 * grouped by generation. The first level holds only the dimension member itself, and each
 * generation group becomes one further level. The result is kept for the life of the proxy.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Common.Extensions;
using Essbase.Data.Interfaces;
using Essbase.Data.Web.Internal;
using Essbase.EssbaseQueryService;
using EnsureThat;

namespace Essbase.Data.Web
{
    [DebuggerDisplay("[Dimension] {Name}")]
    internal sealed class WebDimensionProxy : WebProxyBase, IEssbaseDimension
    {
        private readonly EssbaseMember _instance;
        private readonly WebConnectionProxy _connection;
        private readonly WebUri _cubeUri;
        private readonly ConfigureParameters.IEssbaseConfigurationProvider _configurationProvider;

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        private IReadOnlyList<WebHierarchyProxy> _hierarchies;

        public WebDimensionProxy(EssbaseMember instance, WebConnectionProxy connection, WebUri cubeUri, ConfigureParameters.IEssbaseConfigurationProvider configurationProvider)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();
            Ensure.That(connection, nameof(connection)).IsNotNull();
            Ensure.That(cubeUri, nameof(cubeUri)).IsNotNull();
            Ensure.That(configurationProvider, nameof(configurationProvider)).IsNotNull();

            _instance = instance;
            _connection = connection;
            _cubeUri = cubeUri;
            _configurationProvider = configurationProvider;
        }

        /// <summary>
        /// The alias is used when present and the dimension name otherwise. UniqueName instead
        /// prefers the service's unique name and wraps it in brackets.
        /// </summary>
        public string Name => _instance.alias ?? _instance.dimensionName;
        /// <summary>
        /// Parsed on every read, so a non-numeric member count throws here and in the paging loop.
        /// </summary>
        public uint MemberCount => uint.Parse(_instance.memberNumber);
        public string UniqueName => $"[{_instance.uniqueName ?? _instance.dimensionName}]";

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IReadOnlyList<IEssbaseHierarchy> Hierarchies => _hierarchies ?? (_hierarchies = LoadHierarchies());

        /// <summary>
        /// Always returns one hierarchy, whose levels are the dimension itself followed by the
        /// generations in ascending numeric order.
        /// </summary>
        private IReadOnlyList<WebHierarchyProxy> LoadHierarchies()
        {
            var hierarchy = new WebHierarchyProxy();
            hierarchy.AddLevel(new WebLevelProxy(_instance.Yield()));
            foreach (var generation in GetGenerations())
                hierarchy.AddLevel(new WebLevelProxy(generation));
            return hierarchy.Yield().ToList();
        }

        private IEnumerable<IEnumerable<EssbaseMember>> GetGenerations()
        {
            // Members are grouped by generation and ordered by its key, which is a string parsed
            // as a number, so "2" sorts before "10".
            return GetDescendants()
                .GroupBy(r => r.generation)
                .OrderBy(g => int.Parse(g.Key));
        }

        /// <summary>
        /// Pages through the descendants until MemberCount is reached, asking only for the
        /// remainder in the last page: with 250 members and a page size of 100 the requests are (0,
        /// 100), (100, 100) and (200, 50). A null page is skipped, and the loop advances only while
        /// the page size is positive.
        /// </summary>
        private IReadOnlyCollection<EssbaseMember> GetDescendants()
        {
            int pageSize = _configurationProvider.DimensionMembersPerRequest;
            var all = new List<EssbaseMember>();

            int index = 0;
            while (index < MemberCount)
            {
                int to = System.Math.Min(index + pageSize, (int) MemberCount);
                var page = _connection.Query(_cubeUri, GetQueryDescendantsOptions(_instance.dimensionName, index, to - index));
                if (page != null)
                    all.AddRange(page);

                index += pageSize;
            }
            return all;
        }

        /// <summary>
        /// Asks for members together with their aliases, as descendants of the named dimension,
        /// starting at startIndex and returning at most count entries. The Specified flags make the
        /// serializer send the enum values.
        /// </summary>
        private static queryMemberOptions GetQueryDescendantsOptions(string dimensionName, int startIndex, int count)
        {
            return new queryMemberOptions
            {
                queryOption = QueryOption.QUERY_OPTION_MEMBERSANDALIASES,
                queryOptionSpecified = true,
                queryType = QueryType.QUERY_TYPE_DESCENDANTS,
                queryTypeSpecified = true,
                memberName = dimensionName,
                startMemberIndex = startIndex,
                memberCount = count,
            };
        }
    }
}
