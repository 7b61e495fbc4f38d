/*
 * Holds an ordered list of levels, filled one at a time through AddLevel and exposed as a
 * read-only list.
 */
namespace Essbase.Data.Web
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using Interfaces;
    using Internal;
    using EnsureThat;

    [DebuggerDisplay("[Hierarhy] Levels: {Levels.Count}")]
    internal sealed class WebHierarchyProxy : WebProxyBase, IEssbaseHierarchy
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<WebLevelProxy> _levels = new List<WebLevelProxy>();

        public WebHierarchyProxy()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public IReadOnlyList<IEssbaseLevel> Levels => _levels;

        public void AddLevel(WebLevelProxy level)
        {
            EnsureThat.Ensure.That(level, nameof(level)).IsNotNull();

            // Levels keep the order in which AddLevel was called, and duplicates are allowed.
            _levels.Add(level);
        }
    }
}
