/*
 * Reads the presentation part of a saved extension archive and rebuilds the extension section
 * trees of the document's taxonomy from it. If the root element is not ExtensionPresentation,
 * nothing is loaded. Otherwise the saved selected section is restored, each SectionNode is matched
 * to an existing extension section, and its child elements become nodes recursively. Reference
 * elements move an existing node under its new parent, while full node elements are deserialized
 * as new nodes. Every node is registered in the taxonomy caches and, when requested, gets its
 * saved tag usage state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Ionic.Zip;

using Data;

using Services.Contracts;
using Services.Contracts.TaxonomyExtension;

using Common.Extensions;
using Common.Helpers;
using Services.Helpers;
using EnsureThat;

using Tagging.Contracts.TaxonomyExtension;
using TaxonomyData;
using TaxonomyData.Enums;


namespace Services.TaxonomyExtension
{
    internal sealed class TaxonomyPresentationExtensionLoadingService : ITaxonomyPresentationExtensionLoadingService
    {
        private readonly IXmlSerializer _xmlSerializer;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly ICurrentlyTaggingStateService _currentlyTaggingStateService;

        public TaxonomyPresentationExtensionLoadingService(IXmlSerializer xmlSerializer, 
            IDocumentTaxonomyFinder documentTaxonomyFinder, 
            ICurrentlyTaggingStateService currentlyTaggingStateService)
        {
            Ensure.That(xmlSerializer, nameof(xmlSerializer)).IsNotNull();
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(currentlyTaggingStateService, nameof(currentlyTaggingStateService)).IsNotNull();

            _xmlSerializer = xmlSerializer;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _currentlyTaggingStateService = currentlyTaggingStateService;
        }

        public void LoadTaxonomyPresentationExtension(IRatDocument document, ZipFile zip, bool shouldKeepUsageIndicators)
        {
            using (var presentationNodesFileNameExtensionStream = ZipPasswordFileHelper.OpenEntryFromZip(zip, "presentationNodesExtension"))
            {
                // With DTD processing prohibited the reader throws on a DTD, and with no resolver
                // no external resource is fetched while parsing.
                using (var reader = new XmlTextReader(presentationNodesFileNameExtensionStream) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
                {
                    var rootElement = XDocument.Load(reader).GetRoot();
                                        
                    // Any other root returns silently, leaving the selected section and the
                    // taxonomy unchanged.
                    if (rootElement.Name.LocalName != "ExtensionPresentation")
                    {
                        return;
                    }

                    SetSectionForCurrentlyTagging(rootElement);
                    LoadExtensionPresentation(document, rootElement, shouldKeepUsageIndicators);
                }
            }
        }

        private void SetSectionForCurrentlyTagging(XElement rootElement)
        {
            var sectionCodeElement = rootElement.Element("SelectedSectionCode");
            if (sectionCodeElement == null)
            {
                return;
            }

            sectionCodeElement.Value.AsStringOption().MatchExec(code =>
            {
                // First throws when no extension section has the saved code.
                var section = _currentlyTaggingStateService.ExtensionSections.First(s => s.GetSectionCode() == code);
                _currentlyTaggingStateService.SelectedSection = section;
            });
            
        }

        private void LoadExtensionPresentation(IRatDocument document, XElement rootElement, bool shouldKeepUsageIndicators)
        {
            var taxonomy = _documentTaxonomyFinder.GetTaxonomy(document);

            // Single throws unless there is exactly one PresentationHierarchy element, and each
            // SectionNode's Code must name an existing extension section. Parsed nodes are
            // appended to the section's existing children, not put in their place.
            foreach (XElement sectionElement in rootElement.Elements("PresentationHierarchy").Single().Elements("SectionNode"))
            {
                var section = taxonomy.GetExtensionSectionNodeByCode(sectionElement.ParseStringType("Code"));

                if (shouldKeepUsageIndicators == true)
                {
                    section.TagState = EnumHelper.ToEnum<TagUsageIndicator>(sectionElement.ParseStringType("TagState"));
                }

                section.Children.AddRange(ParseTaxonomyNodes(taxonomy, section, sectionElement, shouldKeepUsageIndicators));
            }
        }

        private IEnumerable<TaxonomyNode> ParseTaxonomyNodes(ApplicationTaxonomy taxonomy, TaxonomyNode parenTaxonomyNode, XElement taxonomyNodesContainerElement, bool shouldKeepUsageIndicators)
        {
            // Select is lazy: nodes are built while AddRange enumerates, which both callers do at
            // once.
            return taxonomyNodesContainerElement.Elements().Select(tne => ToTaxonomyNode(taxonomy, parenTaxonomyNode, tne, shouldKeepUsageIndicators));
        }

        private TaxonomyNode ToTaxonomyNode(ApplicationTaxonomy taxonomy, TaxonomyNode parentTaxonomyNode, XElement taxonomyNodeElement, bool shouldKeepUsageIndicators)
        {
            TaxonomyNode node;

            // The element name picks the kind: a reference reuses a node already in the taxonomy,
            // taxonomyNode builds a new one, and any other name throws.
            switch (taxonomyNodeElement.Name.LocalName)
            {
                case "TaxonomyNodeReference":
                    node = ParseTaxonomyNodeRefElement(taxonomy, parentTaxonomyNode, taxonomyNodeElement, shouldKeepUsageIndicators);
                    break;

                case "taxonomyNode":
                    node = ParseTaxonomyNodeElement(taxonomyNodeElement, shouldKeepUsageIndicators);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Unsupported '" + taxonomyNodeElement.Name.LocalName + "' taxonomy node type.");
            }

            // The parent is set before the children are parsed, because a child reference reads
            // its section code from this parent through GetSectionCode.
            node.ParentNode = parentTaxonomyNode;

            // For a reference this re-adds the node that ParseTaxonomyNodeRefElement removed, so
            // the caches reflect its new place in the tree.
            taxonomy.AddTaxonomyNodeToCaches(node);

            node.Children.AddRange(ParseTaxonomyNodes(taxonomy, node, taxonomyNodeElement, shouldKeepUsageIndicators));

            return node;
        }

        private static TaxonomyNode ParseTaxonomyNodeRefElement(ApplicationTaxonomy taxonomy, TaxonomyNode parentTaxonomyNode, XElement taxonomyNodeRefElement, bool shouldKeepUsageIndicators)
        {
            // The same element name can exist in several sections, so the new parent's section
            // code narrows the match; First throws when no node in that section has the name.
            var sectionCode = parentTaxonomyNode.GetSectionCode();

            var node = taxonomy.GetExtensionTaxonomyNodesByElementName(taxonomyNodeRefElement.ParseStringType("Name")).First(tn => tn.GetSectionCode() == sectionCode);

            // The node is detached from the caches and from its old parent before being returned,
            // so it is not listed twice once the caller attaches it. This requires node.ParentNode
            // to be non-null.
            taxonomy.RemoveTaxonomyNodeFromCaches(node);

            node.ParentNode.Children.Remove(node);

            if (shouldKeepUsageIndicators == true)
            {
                node.TagState = EnumHelper.ToEnum<TagUsageIndicator>(taxonomyNodeRefElement.ParseStringType("TagState"));
            }

            return node;
        }

        private TaxonomyNode ParseTaxonomyNodeElement(XElement taxonomyNodeElement, bool shouldKeepUsageIndicators)
        {
            // Children are not deserialized here because ToTaxonomyNode parses them through its
            // recursive call.
            var node = _xmlSerializer.GetTaxonomyNodeFromXElement(taxonomyNodeElement, ExportType.Complex, withChildren: false);

            node.IsManuallyCreated = taxonomyNodeElement.ParseBoolType("IsManuallyCreated");
            node.CoreSectionCode = taxonomyNodeElement.ParseStringTypeOrDefault("CoreSectionCode").AsStringOption();
            node.LabelInEnglish = taxonomyNodeElement.ParseStringTypeOrDefault("LabelInEnglish");
            
            if (shouldKeepUsageIndicators == true)
            {
                node.TagState = EnumHelper.ToEnum<TagUsageIndicator>(taxonomyNodeElement.ParseStringType("TagState"));
            }

            node.WiderAnchoringTagName = taxonomyNodeElement.ParseStringTypeOrDefault("WiderAnchoringTagName").AsStringOption();
            // A stored value such as "a;b" becomes the list ["a", "b"], and FastMap applies the
            // split only when the option holds a value.
            node.NarrowerAnchoringTagNames = taxonomyNodeElement
                .ParseStringTypeOrDefault("NarrowerAnchoringTagNames")
                .AsStringOption()
                .FastMap(tns => StringHelper.Split(tns, ";").ToList());

            return node;
        }
    }
}
