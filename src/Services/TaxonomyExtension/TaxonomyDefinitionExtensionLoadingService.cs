/*
 * Reads the definitionNodesExtension entry of an opened zip archive and rebuilds the dimensions of
 * hypercubes in the document's extension taxonomy. Each hypercube element replaces the dimensions
 * of the existing hypercube with the same id. Dimension elements and their nested domain elements
 * are turned into nodes recursively, and every node created is registered in the taxonomy's
 * by-name caches before the hypercube cache is updated. The element and attribute names match what
 * the definition extension saving service writes.
 */
namespace Services.TaxonomyExtension {
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using Common;
    using Common.Extensions;

    using Data;

    using Ionic.Zip;

    using Services.Contracts;
    using Services.Contracts.TaxonomyExtension;
    using Services.Helpers;

    using TaxonomyData;

    internal sealed class TaxonomyDefinitionExtensionLoadingService : ITaxonomyDefinitionExtensionLoadingService {
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;

        public TaxonomyDefinitionExtensionLoadingService(IDocumentTaxonomyFinder documentTaxonomyFinder) {
            _documentTaxonomyFinder = documentTaxonomyFinder;
        }

        public void LoadTaxonomyDefinitionExtension(IRatDocument document, ZipFile zip) {
            var taxonomy = _documentTaxonomyFinder.GetTaxonomy(document);

            // The entry's XML is parsed with DTD processing prohibited, so an entry that contains
            // a DTD fails to load.
            using (var zipArchiveEntryStream = ZipPasswordFileHelper.OpenEntryFromZip(zip, @"definitionNodesExtension")) {
                using (var xmlReader = new XmlTextReader(zipArchiveEntryStream) { DtdProcessing = DtdProcessing.Prohibit }) {
                    LoadExtensionTaxonomyDefinition(XDocument.Load(xmlReader), taxonomy);
                }
            }
        }

        private static void LoadExtensionTaxonomyDefinition(XDocument document, ApplicationTaxonomy taxonomy) {
            // The root element's name is not checked; only its direct hypercube children are read.
            foreach (var hypercubeElement in document.Root.Elements(@"hypercube")) {
                // First throws InvalidOperationException when no extension hypercube has this id,
                // so every saved id must already exist in the taxonomy. The id attribute is parsed
                // again for each candidate compared.
                var potentiallyExtendedHypercube = taxonomy.ExtensionTaxonomy.Definition.Hypercubes.Values.First(hc => hc.Id == hypercubeElement.ParseStringType(@"id"));

                // Clearing before adding makes the file the only source of dimensions: a hypercube
                // saved with two dimensions ends up with exactly those two, whatever it held
                // before.
                potentiallyExtendedHypercube.Dimensions.Clear();
                potentiallyExtendedHypercube.Dimensions.AddRange(LoadHypercubeDimensions(hypercubeElement, taxonomy));
                // Runs after the new dimensions are in place, so the cache sees the replaced set.
                taxonomy.UpdateHypercubeCache(potentiallyExtendedHypercube);
            }
        }

        private static ICollection<DimensionNode> LoadHypercubeDimensions(XElement hypercubeElement, ApplicationTaxonomy taxonomy) {
            List<DimensionNode> dimensionNodes = new List<DimensionNode>();
            foreach (var dimensionElement in hypercubeElement.Elements(@"dimension")) {
                var dimensionNode = CreateDimensionNodeFromXElement(dimensionElement);
                // Domains are attached before change tracking starts on the dimension.
                dimensionNode.Domains.AddRange(LoadDomainMemberNodes(dimensionElement.Elements(@"domain"), taxonomy));
                dimensionNode.StartDomainMemberChangesTracking();
                taxonomy.UpdateDefinitionNodeCachesByName(dimensionNode.Name, dimensionNode);
                dimensionNodes.Add(dimensionNode);
            }

            return dimensionNodes;
        }

        private static ICollection<DomainMemberNode> LoadDomainMemberNodes(IEnumerable<XElement> domainElements, ApplicationTaxonomy taxonomy) {
            List<DomainMemberNode> domains = new List<DomainMemberNode>();
            foreach (var domainElement in domainElements) {
                var domainNode = CreateDomainMemberNodeFromXElement(domainElement);
                // The recursion fills children first, so the caches are updated bottom-up. For a
                // dimension D with domain A holding domain B, B is registered first, then A, then
                // D.
                domainNode.Children.AddRange(LoadDomainMemberNodes(domainElement.Elements(@"domain"), taxonomy));
                taxonomy.UpdateDefinitionNodeCachesByName(domainNode.Name, domainNode);
                domains.Add(domainNode);
            }

            return domains;
        }

        /// <summary>
        /// Order falls back to a default when absent. LabelInEnglish is optional because the saver
        /// leaves it out when it is null. The default attribute is read with a try-parse because
        /// the saver writes it only when it is not blank.
        /// </summary>
        private static DimensionNode CreateDimensionNodeFromXElement(XElement dimensionElement) {
            return new DimensionNode {
                IsAbstract = dimensionElement.ParseBoolType(@"isAbstract"),
                IsUsable = dimensionElement.ParseBoolType(@"isUsable"),
                Order = dimensionElement.ParseDoubleTypeOrDefault(@"order"),
                Name = dimensionElement.ParseStringType(@"name"),
                Id = dimensionElement.ParseStringType(@"id"),
                DisplayLabel = dimensionElement.ParseStringType(@"label"),
                LabelInEnglish = dimensionElement.ParseStringTypeOrDefault(@"LabelInEnglish"),
                IsExtension = dimensionElement.ParseBoolType(@"isExtension"),
                DimensionDefaultMemberId = dimensionElement.TryParseStringType(@"default")
            };
        }

        /// <summary>
        /// Mirrors CreateDomainElement in the saving service, so a domain written there reads back
        /// with the same flags, ids and labels.
        /// </summary>
        private static DomainMemberNode CreateDomainMemberNodeFromXElement(XElement domainElement) {
            return new DomainMemberNode {
                IsExtension = domainElement.ParseBoolType(@"isExtension"),
                IsDefault = domainElement.ParseBoolType(@"isDefault"),
                IsAbstract = domainElement.ParseBoolType(@"isAbstract"),
                IsUsable = domainElement.ParseBoolType(@"isUsable"),
                Order = domainElement.ParseDoubleTypeOrDefault(@"order"),
                Name = domainElement.ParseStringType(@"name"),
                Id = domainElement.ParseStringType(@"id"),
                DisplayLabel = domainElement.ParseStringType(@"label"),
                LabelInEnglish = domainElement.ParseStringTypeOrDefault(@"LabelInEnglish"),
                DimensionId = domainElement.ParseStringType(@"dimensionId"),
                IsSelected = domainElement.ParseBoolType(@"isSelected")
            };
        }
    }
}
