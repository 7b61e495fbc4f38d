/*
 * Tracks which aspects and which named dimensions a formula has covered, and answers which remain
 * uncovered. Dimensions work in two modes. By default, a dimension is uncovered unless it was
 * explicitly covered. After CoverAllDimensions, a dimension is uncovered only if it was explicitly
 * uncovered later. Equality and hashing compare set contents only, so two contexts built by the
 * same calls in a different order are equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.Helpers;

namespace Validation.FormulaLinkbase.Models
{
    internal sealed class AspectCoveringContext : IEquatable<AspectCoveringContext>
    {
        private const int HashCodeBase = 23;

        private static readonly ISet<Aspect> AllAspects =
            new HashSet<Aspect>(EnumHelper.GetValues<Aspect>());

        private readonly ISet<Aspect> _coveredAspects = new HashSet<Aspect>();
        private readonly ISet<string> _coveredDimensions = new HashSet<string>(StringComparer.Ordinal);
        private readonly ISet<string> _uncoveredDimensions = new HashSet<string>(StringComparer.Ordinal);
        /// <summary>
        /// Selects the second dimension mode for GetUncoveredDimensions, and nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool _wasEveryDimensionCovered;

        public void CoverAspect(Aspect aspect)
        {
            _coveredAspects.Add(aspect);
        }

        public void CoverAllAspects()
        {
            _coveredAspects.AddRange(AllAspects);
        }

        public void CoverDimension(string dimensionName)
        {
            _coveredDimensions.Add(dimensionName);
            _uncoveredDimensions.Remove(dimensionName);
        }

        /// <summary>
        /// Clearing both sets discards any earlier CoverDimension or UncoverDimension calls, so
        /// only UncoverDimension calls made after this one affect the result.
        /// </summary>
        public void CoverAllDimensions()
        {
            _wasEveryDimensionCovered = true;
            _coveredDimensions.Clear();
            _uncoveredDimensions.Clear();
        }

        public void UncoverAspect(Aspect aspect)
        {
            _coveredAspects.Remove(aspect);
        }

        public void UncoverDimension(string dimensionName)
        {
            _uncoveredDimensions.Add(dimensionName);
            _coveredDimensions.Remove(dimensionName);
        }

        /// <summary>
        /// Except is lazy, so cover or uncover calls made before the result is enumerated still
        /// change what it yields.
        /// </summary>
        public IEnumerable<Aspect> GetUncoveredAspects()
        {
            return AllAspects.Except(_coveredAspects);
        }

        /// <summary>
        /// Example: with names {d1,d2,d3} and only d1 covered, the result is {d2,d3}. After
        /// CoverAllDimensions and then UncoverDimension("d2"), the result is {d2} whatever names
        /// are passed.
        /// </summary>
        public ISet<string> GetUncoveredDimensions(IEnumerable<string> allDimensionNames)
        {
            if (_wasEveryDimensionCovered)
            {
                // Returns the context's own set rather than a copy, and allDimensionNames is
                // ignored in this mode.
                return _uncoveredDimensions;
            }

            var uncovered = new HashSet<string>(allDimensionNames, StringComparer.Ordinal);
            uncovered.ExceptWith(_coveredDimensions);

            return uncovered;
        }

        public bool Equals(AspectCoveringContext other)
        {
            return other != null && _coveredAspects.SetEquals(other._coveredAspects) &&
                   _coveredDimensions.SetEquals(other._coveredDimensions) &&
                   _uncoveredDimensions.SetEquals(other._uncoveredDimensions);
        }

        public override bool Equals(object other)
        {
            return Equals(other as AspectCoveringContext);
        }

        public override int GetHashCode()
        {
            var hash = 17;
            hash = GetHash(_coveredAspects, hash);
            hash = GetHash(_coveredDimensions, hash);
            hash = GetHash(_uncoveredDimensions, hash);

            return hash;
        }

        /// <summary>
        /// Sorting first makes the hash independent of the sets' enumeration order, matching
        /// SetEquals in Equals. The unchecked block lets the running product wrap instead of
        /// throwing on overflow.
        /// </summary>
        private static int GetHash<T>(IEnumerable<T> items, int initialHash)
        {
            return items.OrderBy(i => i)
                .Aggregate(initialHash, (currentHash, item) => unchecked(currentHash * HashCodeBase + item.GetHashCode()));
        }
    }
}
