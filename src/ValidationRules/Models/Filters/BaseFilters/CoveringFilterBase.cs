/*
 * Base for filters that carry the ShouldCoverAspects flag on top of IsComplement. Its XmlInclude
 * list registers the derived filter types the serializer must know wherever a property is declared
 * as this type or a base of it.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace ValidationRules.Models.Filters.BaseFilters
{
    [XmlInclude(typeof(ConceptNameFilter))]
    [XmlInclude(typeof(ExcludeFilter))]
    [XmlInclude(typeof(DimensionFilterBase))]
    [XmlInclude(typeof(AspectFilter))]
    [XmlInclude(typeof(ConceptDataTypeFilter))]
    [XmlInclude(typeof(PeriodFilter))]
    [XmlInclude(typeof(AllDimensionsAspectFilter))]
    [XmlInclude(typeof(InstantDurationFilter))]
    [XmlInclude(typeof(SingleMeasureWithExpressionFilter))]
    [XmlInclude(typeof(GeneralMeasuresFilter))]
    [XmlInclude(typeof(ConceptSubstitutionGroupFilter))]
    public abstract class CoveringFilterBase : FilterBase
    {
        protected CoveringFilterBase()
        {
        }

        protected CoveringFilterBase(bool shouldCoverAspects, bool isComplement)
            : base(isComplement)
        {
            ShouldCoverAspects = shouldCoverAspects;
        }


        /// <summary>
        /// Left out of the XML when false, and read back as false when absent.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool ShouldCoverAspects { get; set; }
    }
}
