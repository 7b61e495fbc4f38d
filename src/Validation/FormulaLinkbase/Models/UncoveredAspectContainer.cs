/*
 * Pairs a set of dimension names with a set of aspects as a value whose equality and hash ignore
 * element order, so instances with the same contents act as the same key in sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using MoreLinq;

namespace Validation.FormulaLinkbase.Models {
    internal sealed class UncoveredAspectContainer : IEquatable<UncoveredAspectContainer> {
        public UncoveredAspectContainer(ISet<string> dimensions, IEnumerable<Aspect> aspects) {
            Dimensions = dimensions;
            // Aspects are copied into a new set, but Dimensions keeps the caller's set, so later
            // changes to that set change equality and the hash.
            Aspects = Enumerable.ToHashSet(aspects);
        }
 
        public ISet<string> Dimensions { get; }

        public ISet<Aspect> Aspects { get; }
 
        public bool Equals(UncoveredAspectContainer other) => other != null && Dimensions.SetEquals(other.Dimensions) && Aspects.SetEquals(other.Aspects);

        public override bool Equals(object other) => Equals(other as UncoveredAspectContainer);

        public override int GetHashCode() {
            var h = 17;
            h = GetHash(Dimensions, h);
            h = GetHash(Aspects, h);
            return h;
        }

        /// <summary>
        /// Items are sorted before folding so the hash matches SetEquals regardless of order; from
        /// 17 with hashes a then b it gives (17*23+a)*23+b.
        /// </summary>
        private static int GetHash<T>(IEnumerable<T> items, int initialHash) => items.OrderBy(i => i)
            .Aggregate(initialHash, (currentHash, item) => currentHash * HashCodeBase + item.GetHashCode());

        private const int HashCodeBase = 23;
    }
}
