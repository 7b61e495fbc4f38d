/*
 * Produces sample strings for XSD pattern restrictions; every other restriction type yields none.
 * A restriction qualifies only when it is a Pattern and the injected filter accepts its value. Its
 * value is then rewritten by the injected adapter, anchored at both ends, and handed to the
 * injected example generator. The class holds only these three collaborators, which the
 * constructor requires to be non-null.
 */
using System.Collections.Generic;
using EnsureThat;
using Common.Collections;
using Services.Contracts.PatternProcessing;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Services.Serialization
{
    internal sealed class RestrictionValueExampleGenerator : IRestrictionValueExampleGenerator
    {
        private readonly IPatternFilter _patternFilter;
        private readonly IPatternAdapter _patternAdapter;
        private readonly IPatternExampleGenerator _patternExampleGenerator;

        public RestrictionValueExampleGenerator(
            IPatternFilter patternFilter,
            IPatternAdapter patternAdapter,
            IPatternExampleGenerator patternExampleGenerator)
        {
            Ensure.That(patternFilter, nameof(patternFilter)).IsNotNull();
            Ensure.That(patternAdapter, nameof(patternAdapter)).IsNotNull();
            Ensure.That(patternExampleGenerator, nameof(patternExampleGenerator)).IsNotNull();
            _patternFilter = patternFilter;
            _patternAdapter = patternAdapter;
            _patternExampleGenerator = patternExampleGenerator;
        }

        /// <summary>
        /// Returns an empty collection, not null, for non-pattern or unsupported restrictions, so
        /// callers can add the result without checks.
        /// </summary>
        public IReadOnlyCollection<string> GetExamples(XsdTypeRestriction restriction) =>
            restriction.Type != XsdTypeRestrictionType.Pattern || !_patternFilter.IsSupported(restriction.Value)
                ? CollectionEx.Empty<string>()
                : _patternExampleGenerator.GetExamples(AdaptPattern(restriction.Value));

        /// <summary>
        /// Anchors the adapted pattern so it must match a whole value: "abc" becomes "^abc$", while
        /// "^abc$" is left unchanged.
        /// </summary>
        private string AdaptPattern(string pattern)
        {
            var adaptedPattern = _patternAdapter.Adapt(pattern);
            adaptedPattern = adaptedPattern.StartsWith("^") ? adaptedPattern : "^" + adaptedPattern;
            adaptedPattern = adaptedPattern.EndsWith("$") ? adaptedPattern : adaptedPattern + "$";

            return adaptedPattern;
        }
    }
}
