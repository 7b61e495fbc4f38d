/*
 * Region name strings, one per pane plus the main area, each equal to its member name. A
 * misspelled literal still compiles but names a different region, so refer to regions through
 * these constants.
 */
namespace Common.Constants
{
    public static class RegionNames
    {
        public const string OutlinePanelRegion = "OutlinePanelRegion";
        public const string MessagePanelRegion = "MessagePanelRegion";
        public const string TagsPanelRegion = "TagsPanelRegion";
        public const string AutoTagPanelRegion = "AutoTagPanelRegion";
        public const string ValidationPanelRegion = "ValidationPanelRegion";
        public const string CustomValidationPanelRegion = "CustomValidationPanelRegion";
        public const string CalculationHierarchyPanelRegion = "CalculationHierarchyPanelRegion";
        public const string MainRegion = "MainRegion";
    }
}
