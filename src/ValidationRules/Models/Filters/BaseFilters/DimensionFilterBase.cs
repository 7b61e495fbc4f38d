/*
 * Base for filters tied to one dimension, stored in the Dimension attribute; it registers
 * ExplicitFilter, ExplicitWithVariableFilter and TypedFilter for the serializer.
 */
using System.Xml.Serialization;
using EnsureThat;

namespace ValidationRules.Models.Filters.BaseFilters
{
    [XmlInclude(typeof(ExplicitFilter))]
    [XmlInclude(typeof(ExplicitWithVariableFilter))]
    [XmlInclude(typeof(TypedFilter))]
    public abstract class DimensionFilterBase : CoveringFilterBase
    {
        protected DimensionFilterBase()
        {
        }

        protected DimensionFilterBase(string dimension, bool shouldCoverAspects, bool isComplement)
            : base(shouldCoverAspects, isComplement)
        {
            // This check runs after the base constructor has already set both flags; a null or
            // blank dimension throws.
            Ensure.That(dimension, nameof(dimension)).IsNotNullOrWhiteSpace();

            Dimension = dimension;
        }


        [XmlAttribute]
        public string Dimension { get; set; }
    }
}
