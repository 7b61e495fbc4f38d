/*
 * Covering filter over concept names held in one raw string. The typed constructor requires the
 * names to be non-blank.
 */
using System.Xml.Serialization;
using ValidationRules.Models.Filters.BaseFilters;
using EnsureThat;
using System.ComponentModel;

namespace ValidationRules.Models.Filters
{

    public sealed class ConceptNameFilter : CoveringFilterBase
    {
        public ConceptNameFilter()
        {
        }

        /// <summary>
        /// isComplement defaults to false, so callers may pass only the names and the cover flag.
        /// </summary>
        public ConceptNameFilter(
            string namesListString,
            bool shouldCoverAspects,
            bool isComplement = false)
            : base(shouldCoverAspects, isComplement)
        {
            Ensure.That(namesListString, nameof(namesListString)).IsNotNullOrWhiteSpace();

            NamesListString = namesListString;
        }

        [XmlAttribute("Names")]
        public string? NamesListString { get; set; }

        /// <summary>
        /// Not set by any constructor. Because of DefaultValue(false), it is written only when
        /// true.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsFromCalculation { get; set; }
    }
}
