using System.Xml.Serialization;

namespace Common.Constants
{
    /// <summary>
    /// Constants related to the extension elements for Fundamental Rating Bodies 
    /// documents.
    /// </summary>
    public static class ExtensionElementConstants
    {
        /// <summary>
        /// The section identifier element.
        /// </summary>
        public const string SectionId = "sectionId";

        /// <summary>
        /// The element now in charge of holding the index within a container for a given concept
        /// </summary>
        public const string IndexInCollection = "index";

        /// <summary>
        /// The element name of the parent node.
        /// </summary>
        public const string ParentNodeName = "parentNode";

        /// <summary>
        /// The element name of the taxonomy node.
        /// </summary>
        public const string TaxonomyNodeName = "taxonomyNode";

        /// <summary>
        /// Root element.
        /// </summary>
        public const string ExtensionRoot = "extensionRoot";

        /// <summary>
        /// The section element name.
        /// </summary>
        public const string Section = "section";

        /// <summary>
        /// The section code element name
        /// </summary>
        public const string SectionCode = "sectionCode";

        /// <summary>
        /// The hypercube element name.
        /// </summary>
        public const string Hypercube = "hypercube";

        /// <summary>
        /// The dimension element name.
        /// </summary>
        public const string Dimension = "dimension";

        /// <summary>
        /// The domain element name.
        /// </summary>
        public const string Domain = "domain";

        /// <summary>
        /// The hypercube name element.
        /// </summary>
        public const string HypercubeName = "hcName";

        /// <summary>
        /// The dimension identifier element.
        /// </summary>
        public const string DimensionId = "dimensionId";

        /// <summary>
        /// The label element name.
        /// </summary>
        public const string Label = "label";

        /// <summary>
        /// The attribute name LabelInEnglish.
        /// </summary>
        public const string LabelInEnglishAttrName = "LabelInEnglish";

        /// <summary>
        /// The Id element name
        /// </summary>
        public const string Id = "id";

        /// <summary>
        /// The name element
        /// </summary>
        public const string Name = "name";

        /// <summary>
        /// The order element name.
        /// </summary>
        public const string Order = "order";

        /// <summary>
        /// The isAbstract element name.
        /// </summary>
        public const string IsAbstract = "isAbstract";

        /// <summary>
        /// The isUsable element name.
        /// </summary>
        public const string IsUsable = "isUsable";

        /// <summary>
        /// The isExtension element name.
        /// </summary>
        public const string IsExtension = "isExtension";

        /// <summary>
        /// The isDefault element name.
        /// </summary>
        public const string IsDefault = "isDefault";

        /// <summary>
        /// The isSelected element name.
        /// </summary>
        public const string IsSelected = "isSelected";

        /// <summary>
        /// The default element name.
        /// </summary>
        public const string Default = "default";

        /// <summary>
        /// The context element name
        /// </summary>
        public const string ContextElement = "contextElement";

        /// <summary>
        /// Denotes if the component is closed or not
        /// </summary>
        public const string IsClosed = "isClosed";

        /// <summary>
        /// Next linkbase component with which this component is linked using a 'conjunction'.
        /// </summary>
        public const string Conjunction = "conjunction";
    }
}
