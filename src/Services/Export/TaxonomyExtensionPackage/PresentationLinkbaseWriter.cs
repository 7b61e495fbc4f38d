/*
 * Writes the presentation linkbase for an extension package as one presentationLink per section.
 * Each section call widens the reported nodes to their ancestor tree and walks it depth-first
 * through the base WriteNodes. Every node becomes a locator, and every node with a parent becomes
 * a parent-child arc. The caller closes each section with WriteEndElement.
 */
using System.Collections.Generic;
using System.IO;
using TaxonomyData;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class PresentationLinkbaseWriter : TaxonomyExtensionFileWriterBase, IPresentationLinkbaseWriter
    {
        public PresentationLinkbaseWriter(ExtensionPackageWriterContext context) : base(context)
        {
        }

        public (ISet<TaxonomyNode> reportedTaxonomyNodes, int presentationOrder) WritePresentationSection(IReadOnlyCollection<TaxonomyNode> sectionTaxonomyNodes, TaxonomyNode section)
        {
            WriteLinkRoleStartElement("presentationLink", section.Id);
            var reportedTree = GetTaxonomyNodesReportedTree(sectionTaxonomyNodes);

            // The counter starts at 0 for each section. The returned value is the counter after
            // the last node written.
            var order = WriteNodes(reportedTree, section, 0, "http://www.xbrl.org/2003/arcrole/parent-child");
            return (reportedTree, order);
        }

        /// <summary>
        /// Closes the presentationLink element opened by WritePresentationSection.
        /// </summary>
        public void WriteEndElement()
        {
            Writer.WriteEndElement();
        }

        /// <summary>
        /// This override sends arcs to the private six-argument WriteArcElement. Every arc is
        /// therefore a parent-child presentationArc, and arcRole, weight and contextElementType are
        /// ignored.
        /// </summary>
        public override void WriteNode(string arcRole, string name, string parentName, string duplicatedNodeIndex, string duplicatedParentNodeIndex, bool shouldWriteOrder, int order, string weight = null, string id = null, ContextElementType contextElementType = ContextElementType.NotSet)
        {
            WriteLocatorElement(name, duplicatedNodeIndex, id);
            if (string.IsNullOrWhiteSpace(parentName))
            {
                return;
            }
            WriteArcElement(parentName, name, duplicatedNodeIndex, duplicatedParentNodeIndex, order, shouldWriteOrder);
        }

        protected override string GetEntryName(string path) 
            => Path.Combine(path, $"{ExtensionPackageFileNameBase}_pre.xml");

        /// <summary>
        /// The target's prefix is stripped when present. The source name must contain a colon. Both
        /// names get their duplicate suffixes, so they match the locator labels.
        /// </summary>
        private void WriteArcElement(string fromNodeName, string toNodeName, string duplicatedNodeIndex, string duplicatedParentNodeIndex, int order, bool shouldWriteOrder)
        {
            var toNodeTargetName = toNodeName.Contains(":")
                ? toNodeName.Split(':')[1]
                : toNodeName;

            WriteLinkStartElement("presentationArc");
            WriteXLinkAttributeString("type", "arc");
            WriteXLinkAttributeString("arcrole", "http://www.xbrl.org/2003/arcrole/parent-child");

            var fromNodeTargetName = fromNodeName.Split(':')[1];
            WriteXLinkAttributeString("from", fromNodeTargetName + duplicatedParentNodeIndex);
            WriteXLinkAttributeString("to", toNodeTargetName + duplicatedNodeIndex);

            if (shouldWriteOrder)
            {
                // For example, an order of 3 is written as "3.0".
                Writer.WriteAttributeString("order", $"{order}.0");
            }

            Writer.WriteEndElement();
        }
    }
}
