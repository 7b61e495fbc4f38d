/*
 * Prefixes and local names for reading and writing XBRL taxonomy and linkbase XML. The values
 * carry no prefix or namespace. A qualified name such as link:loc joins a prefix constant to a
 * local-name constant, and that prefix must be bound in the document to its namespace URI from
 * XmlUris.
 */
namespace Common.Constants
{
    public static class XbrlNames
    {
        public const string LinkPrefix = "link";
        public const string XLinkPrefix = "xlink";
        public const string Linkbase = "linkbase";

        public const string XsiPrefix = "xsi";
        public const string SchemaLocation = "schemaLocation";

        public const string XbrliPrefix = "xbrli";

        public const string XmlnsPrefix = "xmlns";

        public const string RoleRef = "roleRef";

        public const string RoleUri = "roleURI";

        /// <summary>
        /// Type is the xlink:type attribute, and SimpleType, ExtendedType, LocatorType, Arc and
        /// ResourceType are its XLink values. Href is xlink:href.
        /// </summary>
        public const string Type = "type";
        public const string SimpleType = "simple";
        public const string Href = "href";
        public const string ExtendedType = "extended";

        public const string Role = "role";

        public const string IfrsFullTaxonomyPrefix = "ifrs-full";

        public const string FullIfrsSchemaFolderName = "full_ifrs";

        public const string IfrsCorSchemaNameWithoutDate = "full_ifrs-cor";

        public const string EsefCorTaxonomyPrefix = "esef_cor";

        /// <summary>
        /// loc is the locator element name; LocatorType is the xlink:type value that element
        /// carries.
        /// </summary>
        public const string LocatorElement = "loc";
        public const string LocatorType = "locator";

        /// <summary>
        /// The same string names the link:label element and the xlink:label attribute, so which one
        /// is meant depends on where it is used.
        /// </summary>
        public const string Label = "label";

        public const string Presentation = "presentation";
        public const string Calculation = "calculation";
        public const string Definition = "definition";

        /// <summary>
        /// ArcRole is the xlink:arcrole attribute; From and To are the xlink:from and xlink:to
        /// labels of an arc's two ends.
        /// </summary>
        public const string Arc = "arc";
        public const string ArcRole = "arcrole";
        public const string From = "from";
        public const string To = "to";

        /// <summary>
        /// Weight is the calculation arc attribute; Order below is the arc ordering attribute.
        /// </summary>
        public const string Weight = "weight";

        public const string Order  = "order";

        public const string XbrldtPrefix = "xbrldt";

        /// <summary>
        /// The xbrldt:contextElement attribute, whose two dimensional values are the scenario and
        /// segment constants below.
        /// </summary>
        public const string ContextElement = "contextElement";

        public const string ScenarioContextElementType = "scenario";
        public const string SegmentContextElementType = "segment";

        /// <summary>
        /// The xbrldt:closed attribute on hypercube arcs.
        /// </summary>
        public const string Closed = "closed";

        public const string NumericSchemaPrefix = "num";

        public const string NonNumericSchemaPrefix = "nonnum";

        public const string XsPrefix = "xs";

        public const string EsefAllTaxonomyPrefix = "esef_all";

        /// <summary>
        /// Balance and PeriodType are xbrli attribute names on concept declarations.
        /// </summary>
        public const string Balance = "balance";

        public const string PeriodType = "periodType";

        public const string PresentationLink = "presentationLink";
        public const string CalculationLink = "calculationLink";
        public const string DefinitionLink = "definitionLink";
        public const string LabelLink = "labelLink";

        public const string ArcRoleRef = "arcroleRef";

        public const string ArcRoleUri = "arcroleURI";

        public const string ResourceType = "resource";

        public const string XmlPrefix = "xml";

        /// <summary>
        /// Joined with XmlPrefix to give the xml:lang attribute on label resources.
        /// </summary>
        public const string Language = "lang";

        public const string Id = "id";

        public const string RoleType = "roleType";

        public const string UsedOn = "usedOn";

        public const string LinkbaseRef = "linkbaseRef";

    }
}
