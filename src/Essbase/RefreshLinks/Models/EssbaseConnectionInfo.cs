/*
 * Carries an Essbase connection and its tag anchors through the base ConnectionInfo, together with
 * the filing-indicator table groups built for them. Each instance creates its own
 * ConcurrentCachingMappingFinder over EssbaseHelper.GetResolvedValue, so cached mappings are not
 * shared between instances.
 */
using System.Collections.Generic;

using Data;

using DataAdaptors.Common.RefreshLinksService;

using Services.Contracts.Mapping;

namespace Essbase.RefreshLinks.Models
{
    internal sealed class EssbaseConnectionInfo : ConnectionInfo<EssbaseDataConnection>
    {
        public EssbaseConnectionInfo(EssbaseDataConnection connection, IReadOnlyList<ITagAnchor> items,
            IReadOnlyList<RefreshLinksTableGroup> tableGroups) : base(connection, items)
        {
            TableGroups = tableGroups;
        }

        public IReadOnlyList<RefreshLinksTableGroup> TableGroups { get; }


        public IMappingFinder MappingFinder { get; } = new ConcurrentCachingMappingFinder(EssbaseHelper.GetResolvedValue);
    }
}
