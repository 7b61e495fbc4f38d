/*
 * Variable with an optional fallback value and an optional set of filters. The name and sequence
 * flag are checked and stored by VariableBase.
 */
using System.Linq;
using System.Xml.Serialization;
using EnsureThat;

namespace ValidationRules.Models.Variables
{
    public sealed class FactVariable : VariableBase
    {
        #region Constructors and Destructors

        public FactVariable()
        {
        }

        public FactVariable(
            string? name,
            bool isBindAsSequence,
            string? fallbackValue,
            FilterSet? filterSet)
            : base(name, isBindAsSequence)
        {
            // Neither value is checked, so both may be null.
            FallbackValue = fallbackValue;
            FilterSet = filterSet;
        }

        #endregion

        #region Properties

        [XmlAttribute]
        public string? FallbackValue { get; set; }

        [XmlElement("Filters")]
        public FilterSet? FilterSet { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// XmlSerializer calls this by naming convention. The Filters element is left out when the
        /// set is null or holds no filters.
        /// </summary>
        public bool ShouldSerializeFilterSet() => FilterSet?.Filters?.Any() == true;

        #endregion
    }
}
