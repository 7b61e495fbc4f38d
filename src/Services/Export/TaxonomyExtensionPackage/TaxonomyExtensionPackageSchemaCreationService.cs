/*
 * Builds an XML Schema for an extension taxonomy package and writes it to a temporary file. The
 * public method first sets the target namespace from the document's author settings and copies the
 * document's namespaces onto the schema. It then embeds an appinfo annotation produced by a
 * separate writer, and adds imports and element declarations for manually created nodes and for
 * the reported extension domains, dimensions and hypercubes. The header step must run before
 * elements are built, because element type namespaces are resolved from the prefixes the header
 * declares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Common.Extensions;
using Common.Helpers;
using static MoreLinq.Extensions.DistinctByExtension;
using Data;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class TaxonomyExtensionPackageSchemaCreationService : ITaxonomyExtensionPackageSchemaCreationService
    {
        /// <summary>
        /// Set at the start of each CreateTaxonomyExtensionSchema call and read by
        /// WriteTaxonomyExtensionSchemaHeader as the schema's target namespace.
        /// </summary>
        private string _extensionNamespace;
        public void CreateTaxonomyExtensionSchema(
            IRatDocument document,
            string schemaTmpFilePath,
            string extensionPackageFileNameBase,
            ApplicationTaxonomy taxonomy,
            XmlWriterSettings xmlWriterSettings,
            ISet<string> calculationSectionUris,
            ISet<DefinitionNode> reportedExtensionDomains,
            ISet<string> reportedExtensionDimensionNames,
            ISet<DefinitionNode> reportedExtensionHypercubes,
            IReadOnlyCollection<TaxonomyNode> reportedNodes)
        {
            var schema = new XmlSchema();

            _extensionNamespace = document.AuthorSettings.GetExtensionNamespaceOrDefault();

            WriteTaxonomyExtensionSchemaHeader(document, schema);
            // The settings are cloned because CreateAppInfoMarkup switches them to fragment
            // conformance with no XML declaration. Without the clone, the final schema file would
            // be written with those altered settings.
            schema.Items.Add(CreateSchemaAnnotation(xmlWriterSettings.Clone(), document, calculationSectionUris, reportedNodes, extensionPackageFileNameBase, taxonomy));

            // Only manually created nodes become schema elements. Distinct relies on TaxonomyNode
            // equality, and a second pass keyed by name runs later when the elements are written.
            var onlyTheExtensionNodes = reportedNodes
                .Where(n => n.IsManuallyCreated).Distinct().ToList();

            // Any reported domain forces the nonnum import, and any dimension name or hypercube
            // forces the xbrldt import, because those elements reference types and substitution
            // groups from those schemas.
            AddImportsToSchema(onlyTheExtensionNodes, document, schema,
                reportedExtensionDomains.Any(), reportedExtensionDimensionNames.Any() || reportedExtensionHypercubes.Any());
            AddExtensionNodesAsSchemaElementsToSchema(onlyTheExtensionNodes, reportedExtensionDomains, reportedExtensionDimensionNames, reportedExtensionHypercubes, schema);

            // This writer uses the caller's unmodified settings, and disposing it flushes and
            // closes the schema file.
            using (var writer = XmlWriter.Create(schemaTmpFilePath, xmlWriterSettings))
            {
                schema.Write(writer);
            }
        }

        private void WriteTaxonomyExtensionSchemaHeader(IRatDocument document, XmlSchema schema)
        {
            foreach (var ns in document.XmlNamespaces)
            {
                // The xs and esef_all aliases are skipped. Every other alias becomes a prefix
                // declaration on the schema root and is later used to resolve node type
                // namespaces.
                if (!ns.Alias.Equals("xs") && !ns.Alias.Equals("esef_all"))
                {
                    schema.Namespaces.Add(ns.Alias, ns.Uri);
                }
            }

            schema.TargetNamespace = _extensionNamespace;
            schema.ElementFormDefault = XmlSchemaForm.Qualified;
        }

        private XmlSchemaAnnotation CreateSchemaAnnotation(
            XmlWriterSettings xmlWriterSettings,
            IRatDocument document,
            ISet<string> calculationSectionUris,
            IReadOnlyCollection<TaxonomyNode> reportedNodes,
            string extensionPackageFileNameBase,
            ApplicationTaxonomy taxonomy)
        {
            var schemaAnnotation = new XmlSchemaAnnotation();
            var schemaAppInfo = new XmlSchemaAppInfo
            {
                Markup = CreateAppInfoMarkup(xmlWriterSettings, document, calculationSectionUris, reportedNodes, extensionPackageFileNameBase, taxonomy)
            };

            schemaAnnotation.Items.Add(schemaAppInfo);

            return schemaAnnotation;
        }

        /// <summary>
        /// Writes the appinfo content through SchemaAppInfoWriter into its temporary file, then
        /// loads that file back into an XmlDocument. The XML declaration is omitted so that
        /// ChildNodes[0] is the wrapper element rather than a declaration node. Only the wrapper's
        /// children are returned, so the wrapper itself never appears in the annotation.
        /// </summary>
        private static XmlNode[] CreateAppInfoMarkup(
            XmlWriterSettings xmlWriterSettings,
            IRatDocument document,
            ISet<string> calculationSectionUris,
            IEnumerable<TaxonomyNode> reportedNodes,
            string extensionPackageFileNameBase,
            ApplicationTaxonomy taxonomy)
        {
            xmlWriterSettings.OmitXmlDeclaration = true;
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;

            using (var schemaAppInfoWriter = new SchemaAppInfoWriter(
                new ExtensionPackageWriterContext(document.AuthorSettings.GetExtensionNamespaceOrDefault(),
                    taxonomy, xmlWriterSettings, extensionPackageFileNameBase)))
            {
                schemaAppInfoWriter.Write(document, calculationSectionUris, reportedNodes);

                var appInfoMarkup = new XmlDocument();
                // The file is loaded inside the using block, before the writer is disposed.
                appInfoMarkup.Load(schemaAppInfoWriter.GetTmpFileName());
                return appInfoMarkup.ChildNodes[0].ChildNodes.Cast<XmlNode>().ToArray();
            }
        }

        private void AddImportsToSchema(
            IEnumerable<TaxonomyNode> reportedExtensionNodes,
            IRatDocument document,
            XmlSchema schema,
            bool areExtensionDomainsAdded, 
            bool shouldImportXbrldtSchema)
        {
            // The esef_cor schema is always imported, with its location formed by appending ".xsd"
            // to its URI. First throws if the document has no esef_cor alias.
            var esefCorUri = document.XmlNamespaces.First(ns => ns.Alias == "esef_cor").Uri;
            schema.Includes.Add(new XmlSchemaImport
            {
                Namespace = esefCorUri,
                SchemaLocation = esefCorUri + ".xsd"
            });

            // Takes the text before the first colon of each node type. For example,
            // "num:percentItemType" gives "num". The set ensures each prefix is imported once.
            var usedPrefixes = reportedExtensionNodes
                .Select(n => StringHelper.Split(n.Type, ":")[0]).ToHashSet();

            if (areExtensionDomainsAdded && !usedPrefixes.Contains("nonnum"))
            {
                usedPrefixes.Add("nonnum");
            }

            if (shouldImportXbrldtSchema && !usedPrefixes.Contains("xbrldt"))
            {
                usedPrefixes.Add("xbrldt");
            }

            // Both nonnum and xbrldt schemas depend on xbrli, so either one pulls it in. For
            // example, nodes typed only "num" plus one domain give {num}, then {num, nonnum}, then
            // {num, nonnum, xbrli}.
            if (!usedPrefixes.Contains("xbrli") &&
                (usedPrefixes.Contains("nonnum") || usedPrefixes.Contains("xbrldt")))
            {
                usedPrefixes.Add("xbrli");
            }

            // Each prefix needs a document namespace with that alias, or First throws. It also
            // needs an entry in _schemaLocationsByPrefix, or the indexer throws
            // KeyNotFoundException.
            foreach (var prefix in usedPrefixes)
            {
                schema.Includes.Add(new XmlSchemaImport
                {
                    Namespace = document.XmlNamespaces.First(ns => ns.Alias.Equals(prefix)).Uri,
                    SchemaLocation = _schemaLocationsByPrefix[prefix]
                });
            }
        }

        /// <summary>
        /// The XmlDocument serves only as a factory for attributes. One duration periodType
        /// attribute instance is shared by every domain, dimension and hypercube element.
        /// </summary>
        private static void AddExtensionNodesAsSchemaElementsToSchema(
            IEnumerable<TaxonomyNode> reportedExtensionNodes,
            IEnumerable<DefinitionNode> reportedExtensionDomains,
            IEnumerable<string> reportedExtensionDimensionNames,
            IEnumerable<DefinitionNode> reportedExtensionHypercubes,
            XmlSchema schema)
        {
            var xmlDocument = new XmlDocument();

            // DistinctBy keeps the first node for each name, so later nodes sharing a qualified
            // name produce no element.
            foreach (var node in reportedExtensionNodes.DistinctBy(n => n.Name))
            {
                WriteExtensionTaxonomyNodeElement(node, xmlDocument, schema);
            }

            var xbrliPeriodAttribute =
                xmlDocument.CreateAttribute("xbrli", "periodType", "http://www.xbrl.org/2003/instance");
            xbrliPeriodAttribute.Value = "duration";

            foreach (var domain in reportedExtensionDomains)
            {
                WriteExtensionTaxonomyDomainElement(domain, xbrliPeriodAttribute, schema);
            }

            foreach (var dimensionName in reportedExtensionDimensionNames)
            {
                WriteExtensionTaxonomyDimensionElement(dimensionName, xbrliPeriodAttribute, schema);
            }

            foreach (var hypercube in reportedExtensionHypercubes)
            {
                WriteExtensionTaxonomyHypercubeElement(hypercube.Name, xbrliPeriodAttribute, schema);
            }
        }

        /// <summary>
        /// The element name is the local part after the colon of node.Name. The type's namespace is
        /// found by matching the type prefix against the schema's declared prefixes. It falls back
        /// to the XBRL instance namespace when no prefix matches, as happens for the skipped
        /// aliases. The substitution group is the lowercased enum name, so Item becomes "item".
        /// </summary>
        private static void WriteExtensionTaxonomyNodeElement(TaxonomyNode node, XmlDocument xmlDocument, XmlSchema schema)
        {
            schema.Items.Add(new XmlSchemaElement
            {
                Name = StringHelper.Split(node.Name, ":")[1],
                Id = node.Id,
                SchemaTypeName = new XmlQualifiedName(StringHelper.Split(node.Type, ":")[1],
                    schema.Namespaces.ToArray().FirstOrDefault(q => q.Name == StringHelper.Split(node.Type, ":")[0])?.Namespace
                    ?? "http://www.xbrl.org/2003/instance"),
                SubstitutionGroup =
                    new XmlQualifiedName($"{node.SubstitutionGroup.ToString().ToLower()}",
                        "http://www.xbrl.org/2003/instance"),
                IsAbstract = node.IsAbstract,
                UnhandledAttributes = CreateBalanceAndPeriodAttributes(xmlDocument, node)
            });
        }

        /// <summary>
        /// xbrli:balance is emitted only for Credit or Debit, lowercased so that Debit becomes
        /// "debit". Other balance values produce no attribute. periodType is always emitted,
        /// lowercased from the node's PeriodType, and placed after balance when both exist.
        /// </summary>
        private static XmlAttribute[] CreateBalanceAndPeriodAttributes(XmlDocument xmlDocument, TaxonomyNode node)
        {
            var balanceAttribute =
                node.Balance == BalanceType.Credit || node.Balance == BalanceType.Debit
                ? xmlDocument.CreateAttribute("xbrli", "balance", "http://www.xbrl.org/2003/instance")
                : null;

            if (balanceAttribute != null)
            {
                balanceAttribute.Value = node.Balance.ToString().ToLower();
            }

            var periodAttribute =
                xmlDocument.CreateAttribute("xbrli", "periodType", "http://www.xbrl.org/2003/instance");
            periodAttribute.Value = node.PeriodType.ToString().ToLower();

            return balanceAttribute == null
                    ? new[] { periodAttribute }
                    : new[] { balanceAttribute, periodAttribute };
            
        }

        /// <summary>
        /// The Id replaces only the first colon with an underscore, so "ext:RegionMember" gives the
        /// Id "ext_RegionMember" and the Name "RegionMember". Domain elements are abstract and
        /// nillable, typed domainItemType from the non-numeric type namespace.
        /// </summary>
        private static void WriteExtensionTaxonomyDomainElement(DefinitionNode domain, XmlAttribute xbrliPeriodAttribute, XmlSchema schema)
        {
            var schemaItems = schema.Items;
            schemaItems.Add(new XmlSchemaElement
            {
                Name = StringHelper.Split(domain.Name, ":")[1],
                Id = domain.Name.ReplaceFirstOccurrence(":", "_"),
                SchemaTypeName = new XmlQualifiedName("domainItemType", "http://www.xbrl.org/dtr/type/non-numeric"),
                SubstitutionGroup = new XmlQualifiedName("item", "http://www.xbrl.org/2003/instance"),
                IsAbstract = true,
                IsNillable = true,
                UnhandledAttributes = new[] { xbrliPeriodAttribute },
            }
            );
        }
        /// <summary>
        /// Dimension elements use the dimensionItem substitution group from the xbrldt namespace,
        /// which is why reported dimension names trigger the xbrldt import.
        /// </summary>
        private static void WriteExtensionTaxonomyDimensionElement(string dimensionName, XmlAttribute xbrliPeriodAttribute, XmlSchema schema)
        {
            var schemaItems = schema.Items;
            schemaItems.Add(new XmlSchemaElement
            {
                Name = StringHelper.Split(dimensionName, ":")[1],
                Id = dimensionName.ReplaceFirstOccurrence(":", "_"),
                SchemaTypeName = new XmlQualifiedName("stringItemType", "http://www.xbrl.org/2003/instance"),
                SubstitutionGroup = new XmlQualifiedName("dimensionItem", "http://xbrl.org/2005/xbrldt"),
                IsAbstract = true,
                IsNillable = true,
                UnhandledAttributes = new[] { xbrliPeriodAttribute },
            }
            );
        }

        /// <summary>
        /// Only the hypercube's name is used; the element joins the xbrldt hypercubeItem
        /// substitution group.
        /// </summary>
        private static void WriteExtensionTaxonomyHypercubeElement(string hypercubeName, XmlAttribute xbrliPeriodAttribute, XmlSchema schema)
        {
            var schemaItems = schema.Items;
            schemaItems.Add(new XmlSchemaElement
            {
                Name = StringHelper.Split(hypercubeName, ":")[1],
                Id = hypercubeName.ReplaceFirstOccurrence(":", "_"),
                SchemaTypeName = new XmlQualifiedName("stringItemType", "http://www.xbrl.org/2003/instance"),
                SubstitutionGroup = new XmlQualifiedName("hypercubeItem", "http://xbrl.org/2005/xbrldt"),
                IsAbstract = true,
                IsNillable = true,
                UnhandledAttributes = new[] { xbrliPeriodAttribute },
            }
            );
        }

        /// <summary>
        /// Maps an import prefix to its schema location. Apart from esef_cor, only these four
        /// prefixes can be imported; any other prefix found in a node type fails the lookup in
        /// AddImportsToSchema.
        /// </summary>
        private readonly IDictionary<string, string> _schemaLocationsByPrefix = new Dictionary<string, string>
                                              {
                                                  { "xbrli", "http://www.xbrl.org/2003/xbrl-instance-2003-12-31.xsd" },
                                                  { "num", "http://www.xbrl.org/dtr/type/numeric-2009-12-16.xsd" },
                                                  { "nonnum", "http://www.xbrl.org/dtr/type/nonNumeric-2009-12-16.xsd" },
                                                  { "xbrldt", "http://www.xbrl.org/2005/xbrldt-2005.xsd" }
                                              };
    }
}
