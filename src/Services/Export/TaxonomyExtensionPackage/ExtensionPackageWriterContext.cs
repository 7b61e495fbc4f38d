using System.Collections.Generic;
using Data;
using TaxonomyData;
using System.Xml;

namespace Services.Export.TaxonomyExtensionPackage
{
    /// <summary>
    /// Contains the data needed for writing the extension taxonomy files, which are not present in the
    /// ApplicationTaxonomy.
    /// <param name="extensionNamespace">The export setting entered by the user.</param>
    /// <param name="taxonomy">The application taxonomy</param>
    /// <param name="xmlWriterSettings">The XML settings to use</param>
    /// <param name="extensionPackageFileNameBase">The base file name which is used to produce the file names of the export files.</param>
    /// <param name="usedSchemaLocationsByPrefix">Containes the the used schema locations by their respective prefixes in the extension data or components.</param>
    /// <param name="duplicatedReportedNodesByName">A list of tagged nodes within the document which are being duplicated for anchoring.</param>
    /// </summary>
    internal sealed class ExtensionPackageWriterContext
    {
        /// <summary>
        /// Holds everything the file writers share; the two dictionaries are kept as given, not
        /// copied.
        /// </summary>
        public ExtensionPackageWriterContext(
            string extensionNamespace,
            ApplicationTaxonomy taxonomy,
            XmlWriterSettings xmlWriterSettings,
            string extensionPackageFileNameBase,
            IDictionary<string, string> usedSchemaLocationsByPrefix,
            IDictionary<string, List<TaxonomyNode>> duplicatedReportedNodesByName)
        {
            ExtensionNamespace = extensionNamespace;
            Taxonomy = taxonomy;
            XmlWriterSettings = xmlWriterSettings;
            ExtensionPackageFileNameBase = extensionPackageFileNameBase;
            UsedSchemaLocationsByPrefix = usedSchemaLocationsByPrefix;
            DuplicatedReportedNodesByName = duplicatedReportedNodesByName;
        }

        /// <summary>
        /// Used when no schema locations or duplicated nodes are known; both dictionaries start
        /// empty, so lookups such as the "esef_cor" entry will fail unless later filled.
        /// </summary>
        public ExtensionPackageWriterContext(
            string extensionNamespace,
            ApplicationTaxonomy taxonomy,
            XmlWriterSettings xmlWriterSettings,
            string extensionPackageFileNameBase)
            : this(extensionNamespace, taxonomy, xmlWriterSettings, extensionPackageFileNameBase,
                new Dictionary<string, string>(), new Dictionary<string, List<TaxonomyNode>>())
        {
        }

        /// <summary>
        /// Gets the extension namespace.
        /// </summary>
        public string ExtensionNamespace { get; }

        /// <summary>
        /// Gets whether or not the used taxonomy employs multilanguage.
        /// </summary>
        public bool IsTaxonomyMultilingual => Taxonomy.Language != "en";

        /// <summary>
        /// Gets the application taxonomy.
        /// </summary>
        public ApplicationTaxonomy Taxonomy { get; }

        /// <summary>
        /// Gets the xml writer settings.
        /// </summary>
        public XmlWriterSettings XmlWriterSettings { get; }

        /// <summary>
        /// Gets the export file name base.
        /// </summary>
        public string ExtensionPackageFileNameBase { get; }
        
        /// <summary>
        /// Gets the UsedSchemaLocationsByPrefix.
        /// Containes the the used schema locations by their respective prefixes in the extension data or components.
        /// </summary>
        public IDictionary<string, string> UsedSchemaLocationsByPrefix { get; }

        /// <summary>
        /// Gets the DuplicatedReportedNodesByName.
        /// </summary>
        public IDictionary<string, List<TaxonomyNode>> DuplicatedReportedNodesByName { get; }
    }
}
