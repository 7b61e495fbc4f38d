/*
 * Represents one level of a hierarchy: the members given at construction are wrapped right away in
 * WebMemberProxy objects and returned in slices.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Essbase.Data.Interfaces;
using Essbase.EssbaseQueryService;
using EnsureThat;

namespace Essbase.Data.Web
{
    [DebuggerDisplay("[Level] Members: {_members.Count}")]
    internal sealed class WebLevelProxy : WebProxyBase, IEssbaseLevel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        private readonly List<IEssbaseMember> _members;

        public WebLevelProxy(IEnumerable<EssbaseMember> members)
        {
            Ensure.That(members, nameof(members)).IsNotNull();

            _members = members.Select(m => (IEssbaseMember) new WebMemberProxy(m)).ToList();
        }

        /// <summary>
        /// The end of the slice is clamped to the member count, so with 5 members, index 3 and
        /// count 10 the last 2 are returned. An index past the count makes GetRange throw.
        /// </summary>
        public IReadOnlyCollection<IEssbaseMember> GetMembers(int index, int count)
        {
            int to = System.Math.Min(index + count, _members.Count);
            return _members.GetRange(index, to - index);
        }
    }
}
