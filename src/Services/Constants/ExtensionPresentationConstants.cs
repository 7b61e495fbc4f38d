/*
 * Element and attribute names for the extension presentation XML: a root, selected section code,
 * presentation hierarchy, section nodes with a Code attribute, and taxonomy node references with a
 * Name attribute.
 */
namespace Services.Constants
{
    public static class ExtensionPresentationConstants
    {
        public const string RootElementName = "ExtensionPresentation";
        public const string SelectedSectionCodeElementName = "SelectedSectionCode";
        public const string HierarchyElementName = "PresentationHierarchy";
        public const string SectionNodeElementName = "SectionNode";
        public const string SectionCodeAttrName = "Code";
        public const string TaxonomyNodeRefElementName = "TaxonomyNodeReference";
        public const string NameAttrName = "Name";
    }
}
