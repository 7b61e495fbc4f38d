/*
 * Filter on one filing indicator name. The name must be non-blank, and only the complement flag
 * goes to FilterBase.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using ValidationRules.Models.Filters.BaseFilters;
using EnsureThat;

namespace ValidationRules.Models.Filters
{
    public sealed class FilingIndicatorsFilter : FilterBase
    {
        public FilingIndicatorsFilter()
        {
        }

        public FilingIndicatorsFilter(
            string name,
            bool isNegative,
            bool isComplement)
            : base(isComplement)
        {
            Ensure.That(name, nameof(name)).IsNotNullOrWhiteSpace();

            Name = name;
            IsNegative = isNegative;
        }

        
        [XmlAttribute]        
        public string? Name { get; set; }

        /// <summary>
        /// DefaultValue(false) means the attribute is written only when true and is false when
        /// absent on read.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsNegative { get; set; }
    }
}
