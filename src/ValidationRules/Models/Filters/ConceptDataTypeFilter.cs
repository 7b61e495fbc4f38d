/*
 * Covering filter on a concept's data type. The typed constructor requires a non-blank type and
 * forwards the cover and complement flags to CoveringFilterBase.
 */
using System.Xml.Serialization;
using ValidationRules.Models.Filters.BaseFilters;
using EnsureThat;

namespace ValidationRules.Models.Filters
{
    public sealed class ConceptDataTypeFilter : CoveringFilterBase
    {
        #region Constructors and Destructors

        public ConceptDataTypeFilter()
        {
        }

        public ConceptDataTypeFilter(
            string type,
            bool isStrict,
            bool shouldCoverAspects,
            bool isComplement)
            : base(shouldCoverAspects, isComplement)
        {
            Ensure.That(type, nameof(type)).IsNotNullOrWhiteSpace();

            Type = type;
            IsStrict = isStrict;
        }

        #endregion

        #region Properties

        [XmlAttribute]
        public string? Type { get; set; }

        /// <summary>
        /// Written as an attribute on every serialization, including false, because it has no
        /// DefaultValue.
        /// </summary>
        [XmlAttribute]
        public bool IsStrict { get; set; }

        #endregion
    }
}
