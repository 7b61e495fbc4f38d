/*
 * A read-only view of one member returned by the query service, parsing its numeric text fields on
 * every read.
 */
using System.Diagnostics;
using Essbase.Data.Interfaces;
using Essbase.EssbaseQueryService;
using EnsureThat;

namespace Essbase.Data.Web
{
    [DebuggerDisplay("[Member] {Caption}")]
    internal sealed class WebMemberProxy : WebProxyBase, IEssbaseMember
    {
        private readonly EssbaseMember _instance;

        public WebMemberProxy(EssbaseMember instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();

            _instance = instance;
        }

        public int ChildCount => int.Parse(_instance.childCount);
        /// <summary>
        /// UniqueName and Caption try the same fields in different orders: the unique name prefers
        /// the service's unique name, while the caption prefers the alias.
        /// </summary>
        public string UniqueName => $"[{_instance.uniqueName ?? _instance.name ?? _instance.displayName}]";
        public string Caption => _instance.alias ?? _instance.displayName ?? _instance.name;
        /// <summary>
        /// The generation is 1-based text, so generation "1" maps to DepthLevel 0.
        /// </summary>
        public int DepthLevel => ToZeroBased(_instance.generation);

        private static int ToZeroBased(string number) => int.Parse(number) - 1;
    }
}
