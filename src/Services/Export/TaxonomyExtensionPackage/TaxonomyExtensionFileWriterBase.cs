/*
 * Serves as the shared base for the extension linkbase writers. Each writer streams XML into its
 * own temporary file through an XmlWriter, using maps of duplicated nodes and schema locations
 * taken from the context. A subclass calls WriteStart, writes its links with the locator, arc and
 * node helpers, and ends the document. WriteToZipArchive then closes the writer and copies the
 * file into the archive under the subclass's entry name. Dispose deletes the temporary file, so it
 * must come after archiving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common.Comparers;
using Common.Extensions;
using System.IO.Compression;
using System.Linq;
using TaxonomyData;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal abstract class TaxonomyExtensionFileWriterBase : ITaxonomyExtensionFileWriterBase, IDisposable
    {
        protected const string AnchoringRelativeUri = "/role/000099/Anchoring";

        /// <summary>
        /// Maps a node name to the nodes sharing it. A node's position in this list is appended to
        /// its locator label, which keeps the labels unique.
        /// </summary>
        protected readonly IDictionary<string, List<TaxonomyNode>> DuplicatedReportedNodesByName;
        /// <summary>
        /// Every prefix used in a node name must be a key here. The value is the schema path put
        /// before "#" in locator hrefs.
        /// </summary>
        protected readonly IDictionary<string, string> UsedSchemaLocationsByPrefix;
        protected readonly string ExtensionPackageFileNameBase;
        protected readonly string ExtensionNamespace;
        protected readonly XmlWriter Writer;
        protected string LanguageCode;
        protected string TmpFileName;

        protected TaxonomyExtensionFileWriterBase(ExtensionPackageWriterContext context)
        {
            DuplicatedReportedNodesByName = context.DuplicatedReportedNodesByName;
            UsedSchemaLocationsByPrefix = context.UsedSchemaLocationsByPrefix;
            ExtensionPackageFileNameBase = context.ExtensionPackageFileNameBase;
            ExtensionNamespace = context.ExtensionNamespace;
            LanguageCode = context.Taxonomy.Language;
            // Each writer gets its own temporary file, created here and removed in Dispose.
            TmpFileName = Path.GetTempFileName();
            Writer = XmlWriter.Create(TmpFileName, context.XmlWriterSettings);
        }

        public virtual void WriteStart()
        {
            Writer.WriteStartDocument();
            WriteLinkbaseStartElement();
        }

        public void WriteEndDocument() 
            => Writer.WriteEndDocument();

        public void WriteLinkStartElement(string localName)
            => Writer.WriteStartElement("link", localName, "http://www.xbrl.org/2003/linkbase");

        public void WriteXLinkAttributeString(string localName, string value)
            => Writer.WriteAttributeString("xlink", localName, "http://www.w3.org/1999/xlink", value);

        public void WriteLinkbaseStartElement()
        {
            WriteLinkStartElement("linkbase");
            WriteNamespaceAttribute("xsi", "http://www.w3.org/2001/XMLSchema-instance");

            Writer.WriteAttributeString("xsi", "schemaLocation",
                "http://www.w3.org/2001/XMLSchema-instance",
                "http://www.xbrl.org/2003/linkbase http://www.xbrl.org/2003/xbrl-linkbase-2003-12-31.xsd");

            WriteNamespaceAttribute("link", "http://www.xbrl.org/2003/linkbase");
            WriteNamespaceAttribute("xlink", "http://www.w3.org/1999/xlink");
            WriteNamespaceAttribute("xbrli", "http://www.xbrl.org/2003/instance");
        }

        public void WriteNamespaceAttribute(string localName, string value)
            => Writer.WriteAttributeString("xmlns", localName, null, value);

        public void WriteRoleRefElement(string roleUri, string href)
        {
            WriteLinkStartElement("roleRef");
            Writer.WriteAttributeString("roleURI", roleUri);
            WriteXLinkAttributeString("type", "simple");
            WriteXLinkAttributeString("href", href);
            Writer.WriteEndElement();
        }

        public void WriteLinkRoleStartElement(string localName, string roleValue)
        {
            WriteLinkStartElement(localName);
            WriteXLinkAttributeString("type", "extended");
            WriteXLinkAttributeString("role", roleValue);
        }

        public void WriteLocatorElement(string fullName, string duplicatedNodeIndex, string id = null)
        {
            var splitName = fullName.Split(':');
            // An explicit id wins. Otherwise "ext:Revenue" gives "ext_Revenue".
            var idValue = string.IsNullOrWhiteSpace(id) ? $"{splitName[0]}_{splitName[1]}" : id;

            var hrefPath = UsedSchemaLocationsByPrefix[splitName[0]] + "#" + idValue;

            WriteLinkStartElement("loc");
            WriteXLinkAttributeString("type", "locator");
            WriteXLinkAttributeString("href", hrefPath);
            // Arcs build their from and to attributes with this same local-name-plus-suffix rule,
            // so the two must stay in step.
            WriteXLinkAttributeString("label", splitName[1] + duplicatedNodeIndex);
            Writer.WriteEndElement();
        }

        /// <summary>
        /// Returns the reported nodes plus their ancestors, using the ReferenceEqualityComparer
        /// instance so that distinct objects sharing a name stay separate. The climb stops at the
        /// node whose parent is taxonomy-typed.
        /// </summary>
        public ISet<TaxonomyNode> GetTaxonomyNodesReportedTree(IReadOnlyCollection<TaxonomyNode> reportedNodes)
        {
            var reportedTree = new HashSet<TaxonomyNode>(ReferenceEqualityComparer<TaxonomyNode>.Instance);
            reportedTree.AddRange(reportedNodes);
            //adding parent nodes up to taxonomy node
            var parentNodes = reportedNodes
                .Select(n => n.ParentNode)
                .ToHashSet(ReferenceEqualityComparer<TaxonomyNode>.Instance);
            while (parentNodes.Any())
            {
                reportedTree.AddRange(parentNodes);
                // With taxonomy T, section S, A and B, reporting {B} adds A. A is kept out of the
                // next round because its parent S sits directly under T, so S is never added.
                parentNodes = parentNodes.Where(n => n.ParentNode != null && n.ParentNode.ParentNode?.Type != "taxonomy")
                    .Select(n => n.ParentNode)
                                         .ToHashSet(ReferenceEqualityComparer<TaxonomyNode>.Instance);
            }

            return reportedTree;
        }
        
        public void WriteArcElement(
            string arcRole,
            string fromNodeName, 
            string toNodeName, 
            string duplicatedNodeIndex,
            string duplicatedParentNodeIndex,
            int order, 
            bool shouldWriteOrder, 
            string weight = null,
            ContextElementType contextElementType = ContextElementType.NotSet)
        {
            // The arc element name comes from the arcrole: for example "presentationArc" or
            // "labelArc". Any unlisted arcrole gives "definitionArc".
            var type = arcRole switch
            {
                "http://www.xbrl.org/2003/arcrole/parent-child" => "presentation",
                "http://www.xbrl.org/2003/arcrole/concept-label" => "label",
                "http://www.xbrl.org/2003/arcrole/summation-item" => "calculation",
                _ => "definition"
            };

            // A target without a colon, such as a label id, is used as it stands.
            var toNodeTargetName = toNodeName.Contains(":")
                ? toNodeName.Split(':')[1]
                : toNodeName;

            WriteLinkStartElement($"{type}Arc");
            WriteXLinkAttributeString("type", "arc");
            WriteXLinkAttributeString("arcrole", arcRole);

            var fromNodeTargetName = fromNodeName.Split(':')[1];
            WriteXLinkAttributeString("from", fromNodeTargetName + duplicatedParentNodeIndex);
            WriteXLinkAttributeString("to", toNodeTargetName + duplicatedNodeIndex);

            if (!string.IsNullOrWhiteSpace(weight))
            {
                Writer.WriteAttributeString("weight", weight);
            }

            if (shouldWriteOrder)
            {
                Writer.WriteAttributeString("order", $"{order}.0");
            }

            // Only "all" arcs with a known context element get xbrldt:contextElement and
            // closed="true". NotSet writes neither attribute.
            if (arcRole == "http://xbrl.org/int/dim/arcrole/all" && contextElementType != ContextElementType.NotSet)
            {
                var contextElementValue = contextElementType == ContextElementType.Scenario ? "scenario" : "segment";
                Writer.WriteAttributeString("xbrldt", "contextElement", "http://xbrl.org/2005/xbrldt", contextElementValue);
                Writer.WriteAttributeString("xbrldt", "closed", "http://xbrl.org/2005/xbrldt", "true");
            }

            Writer.WriteEndElement();
        }

        public virtual void WriteNode(string arcRole, string name, string parentName, string duplicatedNodeIndex, string duplicatedParentNodeIndex, bool shouldWriteOrder, int order,
            string weight = null, string id = null, ContextElementType contextElementType = ContextElementType.NotSet)
        {
            WriteLocatorElement(name, duplicatedNodeIndex, id);
            if (string.IsNullOrWhiteSpace(parentName))
            {
                return;
            }
            WriteArcElement(arcRole, parentName, name, duplicatedNodeIndex,
                duplicatedParentNodeIndex, order, shouldWriteOrder, weight, contextElementType);
        }

        public void WriteToZipArchive(ZipArchive archive, string path)
        {
            archive.CreateEntryFromFile(GetTmpFileName(), GetEntryName(path));
        }

        /// <summary>
        /// Closing flushes the XML to disk, so nothing can be written afterwards.
        /// </summary>
        public string GetTmpFileName()
        {
            Writer.Close();
            return TmpFileName;
        }

        public void Dispose()
        {
            Writer.Dispose();
            File.Delete(TmpFileName);
        }

        /// <summary>
        /// Walks the tree depth-first, keeping only children that are in reportedTree. The single
        /// counter numbers nodes in preorder across the whole walk, not per parent, and is passed
        /// down and returned.
        /// </summary>
        protected virtual int WriteNodes(ISet<TaxonomyNode> reportedTree, TaxonomyNode parentNode, int order, string arcRole)
        {
            var reportedChildNodes = parentNode.Children.Where(reportedTree.Contains);

            var parentDuplicatedIndex = TryGetDuplicatedNodeIndex(parentNode);

            foreach (var reportedChild in reportedChildNodes)
            {
                // Order is written only once the counter exceeds 1 and the grandparent is not
                // taxonomy-typed. With the chain S, A, B, C, A gets 0, B gets 1 and C gets 2, and
                // only the arc to C carries "2.0".
                var isNestedFirstLevel = order > 1 && reportedChild.ParentNode.ParentNode.Type != "taxonomy";
                var duplicatedIndex = TryGetDuplicatedNodeIndex(reportedChild);

                // Children of a node that sits directly under the taxonomy get only a locator with
                // no arc, because WriteNode returns early on an empty parent name.
                var parentName = reportedChild.ParentNode.ParentNode.Type != "taxonomy"
                    ? reportedChild.ParentNode.Name
                    : string.Empty;

                WriteNode(arcRole, reportedChild.Name, parentName, duplicatedIndex,
                    parentDuplicatedIndex, isNestedFirstLevel, order, id: reportedChild.Id);
                order++;

                // The counter already counts this child, and the recursion continues numbering
                // from there into its subtree.
                order = WriteNodes(reportedTree, reportedChild, order, arcRole);
            }

            return order;
        }

        /// <summary>
        /// A name missing from the map gives an empty suffix. Otherwise the suffix is the node's
        /// position in its list: the second node named "Revenue" gives the label "Revenue1".
        /// </summary>
        protected string TryGetDuplicatedNodeIndex(TaxonomyNode node)
        {
            if (!DuplicatedReportedNodesByName.TryGetValue(node.Name, out var duplicatedNodes))
            {
                return string.Empty;
            }

            return duplicatedNodes.IndexOf(node).ToString();
        }

        protected abstract string GetEntryName(string path);
    }
}
