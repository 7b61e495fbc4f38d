/*
 * Covering filter on a concept substitution group. The typed constructor requires a non-blank
 * group name and forwards the cover and complement flags to CoveringFilterBase.
 */
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class ConceptSubstitutionGroupFilter : CoveringFilterBase
    {
        public ConceptSubstitutionGroupFilter()
        {
        }

        public ConceptSubstitutionGroupFilter(
            string groupName,
            bool isStrict,
            bool shouldCoverAspects,
            bool isComplement)
            : base(shouldCoverAspects, isComplement)
        {
            Ensure.That(groupName, nameof(groupName)).IsNotNullOrWhiteSpace();

            GroupName = groupName;
            IsStrict = isStrict;
        }

        #region Properties

        [XmlAttribute]
        public string? GroupName { get; set; }

        /// <summary>
        /// Has no DefaultValue, so it is written as an attribute whether true or false.
        /// </summary>
        [XmlAttribute]
        public bool IsStrict { get; set; }

        #endregion
    }
}
