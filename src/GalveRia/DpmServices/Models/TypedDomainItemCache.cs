/*
 * Groups typed domain items in two levels: by dimension name, then by first domain name. Items go
 * into lists, and each level is created on first use.
 */
using System.Collections.Generic;
using Data;

namespace GalveRia.DpmServices.Models
{
    public sealed class TypedDomainItemCache
    {
        private readonly Dictionary<string, TypedDomainItemSubCache> _inner =
            new Dictionary<string, TypedDomainItemSubCache>();

        public sealed class TypedDomainItemSubCache
        {
            private readonly Dictionary<string, List<ITypedDomainItem>> _inner =
                new Dictionary<string, List<ITypedDomainItem>>();

            /// <summary>
            /// Adding the same item twice keeps both copies.
            /// </summary>
            public void AddItem(string firstDomainName, ITypedDomainItem item)
            {
                if (!_inner.TryGetValue(firstDomainName, out var items))
                {
                    _inner.Add(firstDomainName, items = new List<ITypedDomainItem>());
                }

                items.Add(item);
            }

            /// <summary>
            /// Exposes each first-domain group as a read-only collection. For example, adding i1
            /// and i2 under "x" and i3 under "y" yields two groups, [i1, i2] and [i3].
            /// </summary>
            public IReadOnlyCollection<IReadOnlyCollection<ITypedDomainItem>> Values => _inner.Values;
        }

        /// <summary>
        /// Keys use the default case-sensitive string comparison, so dimension names that differ
        /// only in case get separate sub-caches.
        /// </summary>
        public void AddItem(string dimensionName, string firstDomainName, ITypedDomainItem item)
        {
            if (!TryGetValue(dimensionName, out var subCache))
            {
                _inner.Add(dimensionName, subCache = new TypedDomainItemSubCache());
            }

            subCache.AddItem(firstDomainName, item);
        }

        public bool TryGetValue(string dimensionName, out TypedDomainItemSubCache subCache)
        {
            return _inner.TryGetValue(dimensionName, out subCache);
        }
    }
}
