/*
 * Covering filter over dimensions listed in one raw string. The typed constructor requires that
 * list to be non-blank and always passes false for complement.
 */
using System.Xml.Serialization;
using ValidationRules.Models.Filters.BaseFilters;
using EnsureThat;

namespace ValidationRules.Models.Filters
{
    public sealed class ExcludeFilter : CoveringFilterBase
    {
        #region Constructors and Destructors

        public ExcludeFilter()
        {
        }

        public ExcludeFilter(
            string dimensionsListString,
            bool shouldCoverAspects)
            : base(shouldCoverAspects, false)
        {
            Ensure.That(dimensionsListString, nameof(dimensionsListString)).IsNotNullOrWhiteSpace();

            DimensionsListString = dimensionsListString;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Written as the Dimensions attribute, holding the whole list unsplit.
        /// </summary>
        [XmlAttribute("Dimensions")]
        public string? DimensionsListString { get; set; }

        #endregion
    }
}
