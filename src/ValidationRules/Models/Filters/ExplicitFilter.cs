using System.ComponentModel;
using System.Xml.Serialization;
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    /// <summary>
    /// Dimension filter with an optional member list. The dimension and flags go to
    /// DimensionFilterBase.
    /// </summary>
    public sealed class ExplicitFilter : DimensionFilterBase
    {
        public ExplicitFilter()
        {
        }

        public ExplicitFilter(
            string dimension,
            string? membersListString,
            bool shouldCoverAspects,
            bool isComplement)
            : base(dimension, shouldCoverAspects, isComplement)
        {
            // Not checked, so the list may be null or empty.
            MembersListString = membersListString;
        }

        #region Properties

        /// <summary>
        /// With the empty default, an empty list writes no Members attribute.
        /// </summary>
        [XmlAttribute("Members")]
        [DefaultValue("")]
        public string? MembersListString { get; set; }

        #endregion
    }
}
