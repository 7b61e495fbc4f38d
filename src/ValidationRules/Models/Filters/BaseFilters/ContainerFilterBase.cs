/*
 * Base for filters that group other filters, with AndFilter and OrFilter as the registered forms.
 * Children are written straight inside the container element with no wrapper. Each child's element
 * name picks its concrete type, so containers can nest into trees of And and Or filters. The
 * checking constructor copies the given filters, while the empty one sets nothing and exists for
 * the serializer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Constants;

namespace ValidationRules.Models.Filters.BaseFilters
{
    [XmlInclude(typeof(AndFilter))]
    [XmlInclude(typeof(OrFilter))]
    public abstract class ContainerFilterBase : FilterBase
    {
        protected ContainerFilterBase()
        {
        }

        protected ContainerFilterBase(IEnumerable<FilterBase> filters, bool isComplement)
            : base(isComplement)
        {
            // A null sequence is rejected, but an empty one is accepted and yields an empty
            // Filters list.
            Ensure.That(filters, nameof(filters)).IsNotNull();

            // ToList takes a new list, so the container doesn't share the caller's collection,
            // though the filter objects themselves are the same instances.
            Filters = filters.ToList();
        }

        /// <summary>
        /// Each entry ties one element name to one exact runtime type. A subclass such as
        /// TypedWithExpressionFilter needs its own entry, because the TypedFilter entry does not
        /// cover it. PivotVariableFilter has no entry here, so it cannot appear as a child. A new
        /// filter type becomes usable as a child only once it has both a name constant and a line
        /// in this list.
        /// </summary>
        [XmlElement(FilterNameConstants.ConceptNameFilterName, typeof(ConceptNameFilter))]
        [XmlElement(FilterNameConstants.ExcludeFilterName, typeof(ExcludeFilter))]
        [XmlElement(FilterNameConstants.ExplicitFilterName, typeof(ExplicitFilter))]
        [XmlElement(FilterNameConstants.ExplicitWithVariableFilterName, typeof(ExplicitWithVariableFilter))]
        [XmlElement(FilterNameConstants.TypedFilterName, typeof(TypedFilter))]
        [XmlElement(FilterNameConstants.TypedWithExpressionFilterName, typeof(TypedWithExpressionFilter))]
        [XmlElement(FilterNameConstants.MatchFilterName, typeof(MatchFilter))]
        [XmlElement(FilterNameConstants.MatchPeriodFilterName, typeof(MatchPeriodFilter))]
        [XmlElement(FilterNameConstants.MatchScenarioFilterName, typeof(MatchScenarioFilter))]
        [XmlElement(FilterNameConstants.GeneralFilterName, typeof(GeneralFilter))]
        [XmlElement(FilterNameConstants.AndFilterName, typeof(AndFilter))]
        [XmlElement(FilterNameConstants.OrFilterName, typeof(OrFilter))]
        [XmlElement(FilterNameConstants.AspectFilterName, typeof(AspectFilter))]
        [XmlElement(FilterNameConstants.ConceptDataTypeFilterName, typeof(ConceptDataTypeFilter))]
        [XmlElement(FilterNameConstants.DimensionAspectFilterName, typeof(DimensionAspectFilter))]
        [XmlElement(FilterNameConstants.FilingIndicatorsFilterName, typeof(FilingIndicatorsFilter))]
        [XmlElement(FilterNameConstants.PeriodFilterName, typeof(PeriodFilter))]
        [XmlElement(FilterNameConstants.AllAspectFilterName, typeof(AllAspectFilter))]
        [XmlElement(FilterNameConstants.AllDimensionsAspectFilterName, typeof(AllDimensionsAspectFilter))]
        [XmlElement(FilterNameConstants.AnyFilingIndicatorFilterName, typeof(AnyFilingIndicatorFilter))]
        [XmlElement(FilterNameConstants.InstantDurationFilterName, typeof(InstantDurationFilter))]
        [XmlElement(FilterNameConstants.RcCodeFilterName, typeof(RcCodeFilter))]
        [XmlElement(FilterNameConstants.SingleMeasureFilterName, typeof(SingleMeasureFilter))]
        [XmlElement(FilterNameConstants.SingleMeasureWithExpressionFilterName, typeof(SingleMeasureWithExpressionFilter))]
        [XmlElement(FilterNameConstants.GeneralMeasuresFilterName, typeof(GeneralMeasuresFilter))]
        [XmlElement(FilterNameConstants.HypercubeFilterName, typeof(HypercubeFilter))]
        [XmlElement(FilterNameConstants.ConceptSubstitutionGroupFilterName, typeof(ConceptSubstitutionGroupFilter))]
        public List<FilterBase> Filters { get; set; }
    }
}
