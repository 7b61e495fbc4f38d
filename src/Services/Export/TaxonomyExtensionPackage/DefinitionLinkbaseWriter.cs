/*
 * Writes the definition linkbase of the extension package. WriteStart opens the document and
 * linkbase element and declares the arcroles and roles in use. After that, each section writer
 * emits one definitionLink: dimensional line items, undimensioned items under a placeholder,
 * dimension defaults, or the wider-narrower anchoring hierarchy. Every section writer ends with
 * WriteEndElement, but WriteDefinitionSectionLineItems closes a link it does not open, so the
 * caller must start that link first. Arc orders start at 1 within each section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Extensions;
using TaxonomyData;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class DefinitionLinkbaseWriter : TaxonomyExtensionFileWriterBase, IDefinitionLinkbaseWriter
    {
        private const string LineItemsNotDimensionallyQualifiedPlaceholder = "esef_cor:LineItemsNotDimensionallyQualifiedPlaceholder";
        private readonly string _anchoringUri;

        public DefinitionLinkbaseWriter(ExtensionPackageWriterContext context) : base(context)
        {
            // Resolved with Uri relative-reference rules, so a namespace path without a trailing
            // slash has its last segment replaced. SchemaAppInfoWriter resolves the same URI for
            // the Anchoring roleType.
            _anchoringUri = new Uri(new Uri(ExtensionNamespace), AnchoringRelativeUri).AbsoluteUri;
        }

        public void WriteStart(bool areAnyExtensionDimensionsReported)
        {
            Writer.WriteStartDocument();
            WriteLinkbaseStartElement();
            WriteNamespaceAttribute("xbrldt", "http://xbrl.org/2005/xbrldt");
            WriteArcRoleRefElement("http://xbrl.org/int/dim/arcrole/all");
            WriteArcRoleRefElement("http://xbrl.org/int/dim/arcrole/dimension-domain");
            WriteArcRoleRefElement("http://xbrl.org/int/dim/arcrole/domain-member");
            WriteArcRoleRefElement("http://xbrl.org/int/dim/arcrole/hypercube-dimension");
            WriteArcRoleRefElement("http://www.esma.europa.eu/xbrl/esef/arcrole/wider-narrower");
            // The dimension-default arcrole and the 990000 role are declared only under this flag.
            // WriteDimensionDefaultDefinitionLinkbaseSection writes that role's link only for a
            // non-empty set, so the flag and the set should agree.
            if (areAnyExtensionDimensionsReported)
            {
                WriteArcRoleRefElement("http://xbrl.org/int/dim/arcrole/dimension-default");
                // The href is the esef_cor schema location plus the role URI's last path segment,
                // giving '…#ifrs-dim_role-990000'. UsedSchemaLocationsByPrefix must hold an
                // esef_cor entry.
                WriteRoleRefElement("http://www.esma.europa.eu/xbrl/role/cor/ifrs-dim_role-990000", 
                    UsedSchemaLocationsByPrefix["esef_cor"] + "#" + Path.GetFileName("http://www.esma.europa.eu/xbrl/role/cor/ifrs-dim_role-990000"));
            }

            WriteDefaultRoleRefs();
        }

        public void WriteDefinitionSectionLineItems(IEnumerable<TaxonomyNode> reportedNodes, ISet<string> sectionTagNamesWithDimensionality)
        {
            // Only reported nodes whose names are in the dimensional set take part.
            // GetTaxonomyNodesReportedTree turns them into the set that WriteNodes uses to filter
            // children.
            var sectionTaggedNodes = reportedNodes.Where(n => sectionTagNamesWithDimensionality.Contains(n.Name)).ToHashSet();
            var reportedTree = GetTaxonomyNodesReportedTree(sectionTaggedNodes);
            // First() throws if no node matched. The line-item root is taken as the first child of
            // that node's section node.
            var sectionNode = reportedTree.First().GetSectionNode();
            var lineItemRoot = sectionNode.Children.First();
            WriteNodes(reportedTree, lineItemRoot, order: 1, "http://xbrl.org/int/dim/arcrole/domain-member");
            // Closes the definitionLink that the caller opened.
            Writer.WriteEndElement();
        }

        public void WriteNotDimensionallyQualifiedDefinitionLinkbaseSection(IEnumerable<TaxonomyNode> reportedNodes)
        {
            WriteLinkRoleStartElement("definitionLink", "http://www.esma.europa.eu/xbrl/role/cor/esef_role-999999");
            // All reported nodes hang directly under one placeholder locator as domain-member
            // arcs, with orders 1, 2, 3 … in input order.
            WriteLocatorElement(LineItemsNotDimensionallyQualifiedPlaceholder, string.Empty, null);
            var order = 1;
            foreach (var node in reportedNodes)
            {
                // A node duplicated for anchoring gets its index here, and the index is passed
                // alongside the node's name in the arc.
                var duplicatedNodeIndex = TryGetDuplicatedNodeIndex(node);
                WriteNode("http://xbrl.org/int/dim/arcrole/domain-member", node.Name, LineItemsNotDimensionallyQualifiedPlaceholder, duplicatedNodeIndex, string.Empty, order > 1, order, null, node.Id);
                order++;
            }

            Writer.WriteEndElement();
        }

        public void WriteDimensionDefaultDefinitionLinkbaseSection(ISet<DefinitionNode> extensionDimensions)
        {
            if (!extensionDimensions.Any())
            {
                return;
            }

            WriteLinkRoleStartElement("definitionLink", "http://www.esma.europa.eu/xbrl/role/cor/ifrs-dim_role-990000");
            var order = 1;
            // Cast throws InvalidCastException if any element is not a DimensionNode.
            foreach (var extensionDimension in extensionDimensions.Cast<DimensionNode>())
            {
                WriteLocatorElement(extensionDimension.Name, string.Empty, null);
                // The default member's name comes from its id with the first underscore turned
                // into a colon, so 'ext_NoneMember' becomes 'ext:NoneMember'. The arc runs from
                // the dimension locator written just above.
                WriteNode("http://xbrl.org/int/dim/arcrole/dimension-default", extensionDimension.DimensionDefaultMemberId.ReplaceFirstOccurrence("_", ":"), extensionDimension.Name, string.Empty, string.Empty, order > 1, order, null, extensionDimension.DimensionDefaultMemberId);
                order++;
            }

            Writer.WriteEndElement();
        }

        public void WriteAnchoringHierarchy(IEnumerable<TaxonomyNode> extensionNodes)
        {
            WriteLinkRoleStartElement("definitionLink", _anchoringUri);
            // One position counter spans all nodes. A node with wider W and narrowers N1 and N2
            // gets W→node at 1, node→N1 at 2 and node→N2 at 3, and the next node starts at 4.
            var position = 0;
            foreach (var extensionNode in extensionNodes)
            {
                // Nodes with neither a wider tag nor narrower tags are left out entirely, and no
                // locator is written for them.
                if (!extensionNode.WiderAnchoringTagName.HasValue && !extensionNode.NarrowerAnchoringTagNames.HasValue)
                {
                    continue;
                }

                position++;
                var duplicatedNodeIndex = TryGetDuplicatedNodeIndex(extensionNode);
                WriteLocatorElement(extensionNode.Name, duplicatedNodeIndex, extensionNode.Id);

                if (extensionNode.WiderAnchoringTagName.Match(out var wider))
                {
                    WriteLocatorElement(wider, string.Empty, null);
                    WriteArcElement("http://www.esma.europa.eu/xbrl/esef/arcrole/wider-narrower", wider, extensionNode.Name, duplicatedNodeIndex, string.Empty, position, position > 1, null);
                }

                if (extensionNode.NarrowerAnchoringTagNames.Match(out var narrowers))
                {
                    foreach (var narrower in narrowers)
                    {
                        position++;
                        // Each narrower tag takes its own position, and no separate locator is
                        // written for it here, unlike the wider tag.
                        WriteNode("http://www.esma.europa.eu/xbrl/esef/arcrole/wider-narrower", narrower, extensionNode.Name, string.Empty, duplicatedNodeIndex, position > 1, position, null, null);
                    }
                }
            }

            Writer.WriteEndElement();
        }

        protected override string GetEntryName(string path)
        {
            return Path.Combine(path, ExtensionPackageFileNameBase + "_def.xml");
        }
        
        protected override int WriteNodes(ISet<TaxonomyNode> reportedTree, TaxonomyNode parentNode, int order, string arcRole)
        {
            // Depth-first: each child's arc is written before its descendants. Children outside
            // reportedTree are skipped together with their subtrees. Order rises by one per arc
            // from the value passed in.
            foreach (var child in parentNode.Children.Where(reportedTree.Contains))
            {
                WriteNode(arcRole, child.Name, parentNode.Name, string.Empty, string.Empty, order > 1, order, null, child.Id);
                order++;
                order = WriteNodes(reportedTree, child, order, arcRole);
            }

            return order;
        }

        private void WriteArcRoleRefElement(string arcRoleUri)
        {
            var xbrlDtSchemaHref = "http://www.xbrl.org/2005/xbrldt-2005.xsd#" + Path.GetFileName(arcRoleUri);
            var esmaHref = "http://www.xbrl.org/lrr/arcrole/esma-arcrole-2018-11-21.xsd#wider-narrower";
            // Only URIs containing 'xbrl.org' point to the xbrldt schema, with the last path
            // segment as fragment (…/arcrole/all gives xbrldt-2005.xsd#all). Any other URI gets
            // the fixed wider-narrower href.
            var href = arcRoleUri.Contains("xbrl.org") ? xbrlDtSchemaHref : esmaHref;
            WriteLinkStartElement("arcroleRef");
            Writer.WriteAttributeString("arcroleURI", arcRoleUri);
            WriteXLinkAttributeString("type", "simple");
            WriteXLinkAttributeString("href", href);
            Writer.WriteEndElement();
        }

        private void WriteDefaultRoleRefs()
        {
            // The '#Anchoring' fragment matches the roleType id 'Anchoring' that
            // SchemaAppInfoWriter writes into the extension schema.
            WriteRoleRefElement(_anchoringUri, ExtensionPackageFileNameBase + ".xsd#Anchoring");
            WriteRoleRefElement("http://www.esma.europa.eu/xbrl/role/cor/esef_role-999999", UsedSchemaLocationsByPrefix["esef_cor"] + "#" + Path.GetFileName("http://www.esma.europa.eu/xbrl/role/cor/esef_role-999999"));
        }
    }
}
