/*
 * Match filter that also names the dimension to match, kept in its own Dimension attribute because
 * it does not derive from DimensionFilterBase.
 */
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class MatchFilter : MatchFilterBase
    {
        public MatchFilter()
        {
        }

        public MatchFilter(string dimension, string variable, bool shouldMatchAny, bool shouldCoverAspects,
            bool isComplement)
            : base(variable, shouldMatchAny, shouldCoverAspects, isComplement)
        {
            // The base constructor checks the variable first, so when both values are blank the
            // variable error is the one thrown.
            Ensure.That(dimension, nameof(dimension)).IsNotNullOrWhiteSpace();

            Dimension = dimension;
        }


        [XmlAttribute]
        public string Dimension { get; set; }
    }
}
