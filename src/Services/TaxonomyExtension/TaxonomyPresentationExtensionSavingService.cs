/*
 * Builds an XML document of the taxonomy's extension sections and saves it as one entry of the
 * temporary archive. The root holds the code of the currently selected section and a hierarchy
 * with one element per extension section. Below each section the children are written recursively.
 * Extension nodes are written through the XML serializer, and other nodes become a reference
 * element that carries only a name and a tag state. In both cases the node's own children are
 * nested inside it.
 */
namespace Services.TaxonomyExtension
{
    using System.Linq;
    using System.Xml.Linq;

    using Data;

    using EnsureThat;

    using Services.Constants;
    using Services.Contracts.TaxonomyExtension;
    using Services.Helpers;

    using global::Tagging.Contracts.TaxonomyExtension;

    using TaxonomyData;

    /// <summary>
    /// Writes the extension presentation tree and the selected extension section to the archive
    /// entry "presentationNodesExtension" in the shape the loading service reads: extension nodes
    /// in full, nodes of the extension taxonomy itself as references by name.
    /// </summary>
    internal sealed class TaxonomyPresentationExtensionSavingService : ITaxonomyPresentationExtensionSavingService
    {
        /// <summary>
        /// The tag state is written on section elements and on reference elements. For extension
        /// nodes, only what the serializer emits is stored.
        /// </summary>
        private const string TagStateAttrName = "TagState";

        private readonly IXmlSerializer _xmlSerializer;
        private readonly ICurrentlyTaggingStateService _currentlyTaggingStateService;

        public TaxonomyPresentationExtensionSavingService(IXmlSerializer xmlSerializer, ICurrentlyTaggingStateService currentlyTaggingStateService)
        {
            Ensure.That(xmlSerializer, nameof(xmlSerializer)).IsNotNull();
            Ensure.That(currentlyTaggingStateService, nameof(currentlyTaggingStateService)).IsNotNull();

            _xmlSerializer = xmlSerializer;
            _currentlyTaggingStateService = currentlyTaggingStateService;
        }

        public void SaveTaxonomyPresentationExtension(ApplicationTaxonomy taxonomy, string tempArchiveFilePath)
        {
            var selectedSection = _currentlyTaggingStateService.SelectedSection;
            // A selection that is not one of the extension sections, or no selection at all, is
            // saved as an empty code.
            var selectedSectionCode = selectedSection != null && taxonomy.ExtensionSectionNodes.Contains(selectedSection)
                ? selectedSection.GetSectionCode()
                : string.Empty;

            var rootElement = new XElement(
                ExtensionPresentationConstants.RootElementName,
                new XElement(ExtensionPresentationConstants.SelectedSectionCodeElementName, selectedSectionCode),
                new XElement(
                    ExtensionPresentationConstants.HierarchyElementName,
                    taxonomy.ExtensionSectionNodes.Select(CreateSectionElement)));

            // XDocument.WriteTo is passed as a writer callback, so the helper serializes the XML
            // directly into the entry named "presentationNodesExtension".
            ZipPasswordFileHelper.SaveEntryToZip(tempArchiveFilePath, @"presentationNodesExtension", new XDocument(rootElement).WriteTo);
        }

        private XElement CreateSectionElement(TaxonomyNode section)
        {
            return new XElement(
                ExtensionPresentationConstants.SectionNodeElementName,
                new XAttribute(ExtensionPresentationConstants.SectionCodeAttrName, section.GetSectionCode()),
                new XAttribute(TagStateAttrName, section.TagState),
                section.Children.Select(CreateNodeElement));
        }

        private XElement CreateNodeElement(TaxonomyNode node)
        {
            var nodeElement = node.IsExtension
                ? _xmlSerializer.GetXElementFromTaxonomyNode(node, false, ExportType.Complex, false)
                : new XElement(
                    ExtensionPresentationConstants.TaxonomyNodeRefElementName,
                    new XAttribute(ExtensionPresentationConstants.NameAttrName, node.Name),
                    new XAttribute(TagStateAttrName, node.TagState));

            // Recursion visits every child whether or not its parent is an extension node, so a
            // reference element can hold full extension elements below it. For an extension node,
            // the children are appended after whatever the serializer already placed inside the
            // element.
            nodeElement.Add(node.Children.Select(CreateNodeElement));

            return nodeElement;
        }
    }
}
