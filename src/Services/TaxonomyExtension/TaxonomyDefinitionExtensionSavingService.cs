/*
 * Serializes the dimensions and nested domains of the given hypercubes into an archive entry named
 * definitionNodesExtension. Each hypercube becomes a hypercube element that carries only its id,
 * and each dimension becomes a dimension element. Domains are written recursively, so their
 * nesting is kept. The loading service reads the same element and attribute names back.
 */
namespace Services.TaxonomyExtension {
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Services.Contracts.TaxonomyExtension;
    using Services.Helpers;

    using TaxonomyData;

    internal sealed class TaxonomyDefinitionExtensionSavingService : ITaxonomyDefinitionExtensionSavingService {
        /// <summary>
        /// An empty collection still writes an entry, holding only an empty extensionRoot element.
        /// </summary>
        public void SaveTaxonomyDefinitionExtension(IReadOnlyCollection<HypercubeNode> hypercubes, string tempArchiveFilePath) {
            var xmlDocument = new XDocument();
            var rootElement = new XElement(@"extensionRoot");

            foreach (var hypercube in hypercubes) {
                var hypercubeElement = CreateHypercubeElement(hypercube);
                // Cast throws InvalidCastException if a dimension is not a DimensionNode, since
                // the fields written here, such as IsExtension and DimensionDefaultMemberId,
                // belong to that type.
                foreach (var dimension in hypercube.Dimensions.Cast<DimensionNode>()) {
                    var dimensionElement = CreateDimensionElement(dimension);
                    AddExtensionElementsToParent(dimensionElement, dimension.Domains);
                    hypercubeElement.Add(dimensionElement);
                }

                rootElement.Add(hypercubeElement);
            }

            xmlDocument.Add(rootElement);

            // The finished document is handed to the zip helper as its WriteTo method.
            ZipPasswordFileHelper.SaveEntryToZip(tempArchiveFilePath, @"definitionNodesExtension", xmlDocument.WriteTo);
        }

        private static XElement CreateHypercubeElement(HypercubeNode hypercube) {
            var hypercubeElement = new XElement(@"hypercube");
            hypercubeElement.Add(new XAttribute(@"id", hypercube.Id));

            return hypercubeElement;
        }

        private static XElement CreateDimensionElement(DimensionNode dimension) {
            var dimensionElement = new XElement(@"dimension");
            AddDefinitionNodeAttributesToElement(dimension, dimensionElement);
            dimensionElement.Add(new XAttribute(@"isExtension", dimension.IsExtension));

            // A blank or whitespace-only id is left out, and the loader reads default with a
            // try-parse so that its absence is handled.
            if (!string.IsNullOrWhiteSpace(dimension.DimensionDefaultMemberId)) {
                dimensionElement.Add(new XAttribute(@"default", dimension.DimensionDefaultMemberId));
            }

            return dimensionElement;
        }

        private static void AddDefinitionNodeAttributesToElement(DefinitionNode definitionNode, XElement element) {
            // LabelInEnglish is written only when it is not null; a null value omits the attribute,
            // which is why the loader reads it with a default.
            element.Add(new XAttribute(@"label", definitionNode.DisplayLabel));
            if (definitionNode.LabelInEnglish != null) {
                element.Add(new XAttribute(@"LabelInEnglish", definitionNode.LabelInEnglish));
            }
            element.Add(new XAttribute(@"id", definitionNode.Id));
            // Label, id and name go straight to XAttribute, which rejects null values, so these
            // must be set on every node that is written.
            element.Add(new XAttribute(@"name", definitionNode.Name));
            element.Add(new XAttribute(@"order", definitionNode.Order));
            element.Add(new XAttribute(@"isAbstract", definitionNode.IsAbstract));
            element.Add(new XAttribute(@"isUsable", definitionNode.IsUsable));
        }

        /// <summary>
        /// Domains are added under the given parent, recursing so nesting depth
        /// is kept as it is in memory.
        /// </summary>
        private void AddExtensionElementsToParent(XElement parentElement, IEnumerable<IDomainMemberNode> domains) {
            // Cast expects every domain and child to be a DomainMemberNode and throws
            // InvalidCastException otherwise.
            foreach (var domain in domains.Cast<DomainMemberNode>()) {
                var domainElement = CreateDomainElement(domain);
                // Children are filled before the element is attached, so each domain element is
                // complete when it is added to its parent.
                AddExtensionElementsToParent(domainElement, domain.Children);
                parentElement.Add(domainElement);
            }
        }

        private static XElement CreateDomainElement(DomainMemberNode domain) {
            var domainElement = new XElement(@"domain");
            AddDefinitionNodeAttributesToElement(domain, domainElement);
            domainElement.Add(new XAttribute(@"isExtension", domain.IsExtension));
            domainElement.Add(new XAttribute(@"isDefault", domain.IsDefault));
            // DimensionId is not coalesced, so a domain without one makes XAttribute throw.
            domainElement.Add(new XAttribute(@"dimensionId", domain.DimensionId));
            domainElement.Add(new XAttribute(@"isSelected", domain.IsSelected));

            return domainElement;
        }
    }
}
