/*
 * Namespace URIs, schema locations and role URIs for XBRL instance, linkbase, dimension and ESEF
 * documents. XML compares namespace URIs as exact strings, so these values must match character
 * for character. The .xsd constants are schema file locations, used in xsi:schemaLocation or in
 * href values, not as namespaces.
 */
namespace Common.Constants
{
    public static class XmlUris
    {
        // Templates:
        // Found in Definition files at URL ended with
        // e.g. http://www.xbrl.org/2003/linkbase/object-walk-linkbase-2005-08-31-targetspecific-functional-linkbaseref.xml
        public const string W3Linkbase = "http://www.w3.org/1999/xlink/properties/linkbase";

        public const string XbrlLinkbase = "http://www.xbrl.org/2003/linkbase";

        /// <summary>
        /// Schema locations for the XbrlInstance and XbrlLinkbase namespaces, in that order.
        /// </summary>
        public const string XbrlInstanceSchema = "http://www.xbrl.org/2003/xbrl-instance-2003-12-31.xsd";
        public const string XbrlLinkbaseSchema = "http://www.xbrl.org/2003/xbrl-linkbase-2003-12-31.xsd";

        public const string W3XLink = "http://www.w3.org/1999/xlink";

        public const string W3SchemaInstance = "http://www.w3.org/2001/XMLSchema-instance";

        public const string XbrlInstance = "http://www.xbrl.org/2003/instance";

        public const string XbrlLabelRole = "http://www.xbrl.org/2003/role/label";

        /// <summary>
        /// XbrlXbrldt is the dimensions namespace, and XbrlXbrldtSchema is its schema location,
        /// which sits under the www host unlike the namespace.
        /// </summary>
        public const string XbrlXbrldt = "http://xbrl.org/2005/xbrldt";

        public const string XbrlXbrldtSchema = "http://www.xbrl.org/2005/xbrldt-2005.xsd";

        public const string XbrlEsmaArcroleSchema = "http://www.xbrl.org/lrr/arcrole/esma-arcrole-2018-11-21.xsd";

        /// <summary>
        /// Data type registry schemas. XbrlNonNumeric below is the namespace defined by the
        /// non-numeric schema.
        /// </summary>
        public const string XbrlNumericSchema = "http://www.xbrl.org/dtr/type/numeric-2009-12-16.xsd";

        public const string XbrlNonNumericSchema = "http://www.xbrl.org/dtr/type/nonNumeric-2009-12-16.xsd";

        public const string XbrlNonNumeric = "http://www.xbrl.org/dtr/type/non-numeric";

        /// <summary>
        /// Same value as XbrlRoles.Link: the standard extended link role.
        /// </summary>
        public const string XbrlLink = "http://www.xbrl.org/2003/role/link";

        public const string EsefRole999999 = "http://www.esma.europa.eu/xbrl/role/cor/esef_role-999999";
        public const string DimensionDefaultsRole = "http://www.esma.europa.eu/xbrl/role/cor/ifrs-dim_role-990000";

        /// <summary>
        /// xlink:role values for linkbaseRef elements, one per linkbase kind.
        /// </summary>
        public const string XbrlPresentationLinkbaseRef = "http://www.xbrl.org/2003/role/presentationLinkbaseRef";
        public const string XbrlLabelLinkbaseRef = "http://www.xbrl.org/2003/role/labelLinkbaseRef";
        public const string XbrlCalculationLinkbaseRef = "http://www.xbrl.org/2003/role/calculationLinkbaseRef";
        public const string XbrlDefinitionLinkbaseRef = "http://www.xbrl.org/2003/role/definitionLinkbaseRef";

        /// <summary>
        /// Namespace of the taxonomy package metadata format.
        /// </summary>
        public const string TaxonomyPackageNamespace = "http://xbrl.org/2016/taxonomy-package";
    }
}
