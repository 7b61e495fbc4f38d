/*
 * Covering filter over aspects listed in one raw string. The typed constructor requires that
 * string to be non-blank and always passes false for complement.
 */
using ValidationRules.Models.Filters.BaseFilters;
using System.Xml.Serialization;
using EnsureThat;

namespace ValidationRules.Models.Filters
{
    public sealed class AspectFilter : CoveringFilterBase
    {
        public AspectFilter()
        {
        }

        public AspectFilter(
            string aspectsListString,
            bool shouldCoverAspects)
            : base(shouldCoverAspects, false)
        {
            Ensure.That(aspectsListString, nameof(aspectsListString)).IsNotNullOrWhiteSpace();

            AspectsListString = aspectsListString;
        }

        /// <summary>
        /// Written as the Aspect attribute, holding the whole list unsplit.
        /// </summary>
        [XmlAttribute("Aspect")]
        public string? AspectsListString { get; set; }
    }
}
