/*
 * Holds the XML names for filter elements. Each constant except PivotVariableFilterName is bound
 * to one filter type in ContainerFilterBase.Filters, and on read the element name decides which
 * type is created. FilingIndicatorsFilterName also serves as the attribute name for
 * AssertionBase.FilingIndicatorsListString. Changing a value changes the XML format, so files
 * written with the old name no longer read into that type.
 */
namespace ValidationRules.Models.Constants
{
    /// <summary>
    /// Attribute arguments need compile-time constants, which is why these are const fields and not
    /// static readonly ones.
    /// </summary>
    public static class FilterNameConstants
    {
        public const string ConceptNameFilterName = "ConceptName";
        public const string ExcludeFilterName = "ExcludeDimension";
        public const string ExplicitFilterName = "ExplicitDimension";
        public const string ExplicitWithVariableFilterName = "ExplicitDimensionWithVariable";
        public const string TypedFilterName = "TypedDimension";
        public const string TypedWithExpressionFilterName = "TypedDimensionWithExpression";
        public const string MatchFilterName = "MatchDimension";
        public const string MatchPeriodFilterName = "MatchPeriod";
        public const string MatchScenarioFilterName = "MatchScenario";
        public const string GeneralFilterName = "General";
        public const string AndFilterName = "AndFilter";
        public const string OrFilterName = "OrFilter";
        public const string AspectFilterName = "AspectCover";
        public const string ConceptDataTypeFilterName = "ConceptDataType";
        public const string DimensionAspectFilterName = "DimensionAspectCover";
        public const string FilingIndicatorsFilterName = "FilingIndicators";
        public const string PivotVariableFilterName = "PivotVariableFilter";
        public const string PeriodFilterName = "PeriodFilter";
        public const string AllAspectFilterName = "AllAspectFilter";
        public const string AllDimensionsAspectFilterName = "AllDimensionsAspectCover";
        public const string AnyFilingIndicatorFilterName = "AnyFilingIndicatorFilter";
        public const string InstantDurationFilterName = "InstantDurationFilter";
        public const string RcCodeFilterName = "RcCode";
        public const string SingleMeasureFilterName = "SingleMeasure";
        public const string SingleMeasureWithExpressionFilterName = "SingleMeasureWithExpression";
        public const string GeneralMeasuresFilterName = "GeneralMeasures";
        public const string HypercubeFilterName = "HypercubeFilter";
        public const string ConceptSubstitutionGroupFilterName = "ConceptSubstitutionGroup";
    }
}
