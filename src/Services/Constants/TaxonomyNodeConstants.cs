/*
 * Element and attribute names for the taxonomy node XML, covering manual creation, core section
 * code, tag state, dimensionality prototype and anchoring tag names.
 */
namespace Services.Constants
{
    // Constants used to Serialize/Deserialize XElements into TaxonomyNodes
    internal static class TaxonomyNodeConstants
    {
        public const string TaxonomyNodeElementName = "taxonomyNode";
        public const string IsManuallyCreatedAttrName = "IsManuallyCreated";
        public const string CoreSectionCodeAttrName = "CoreSectionCode";
        public const string TagStateAttrName = "TagState";
        public const string DimensionalityPrototypeIdAttrName = "DimensionalityPrototypeId";
        public const string WiderAnchoringTagNameAttrName = "WiderAnchoringTagName";
        /// <summary>
        /// Holds several narrower anchoring tag names in a single attribute, while the wider one
        /// above holds a single name.
        /// </summary>
        public const string NarrowerAnchoringTagNamesAttrName = "NarrowerAnchoringTagNames";
    }
}
