/*
 * Writes an XBRL linkbase document through an XmlWriter. WriteStart opens the document and an
 * unclosed link:linkbase root, callers then add roleRef, extended link, locator and arc elements,
 * and WriteEndDocument closes whatever is still open. GetTaxonomyNodesReportedTree widens the
 * reported nodes with their ancestors, and WriteNodes walks that set depth-first, writing each
 * child as a locator plus an arc to its parent. Locator labels and arc endpoints are both built as
 * local name plus a duplicate index, so an arc's from and to match the labels of locators written
 * for the same nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Common.Comparers;
using Common.Extensions;
using TaxonomyData;

namespace Services.Export.TaxonomyExtensionPackage
{
	internal abstract class TaxonomyExtensionPackageWriterBase : ITaxonomyExtensionPackageWriterBase
	{
		/// <summary>
		/// Maps a node name to all nodes sharing it; a node's position in its list becomes the
		/// label suffix that tells them apart, and names absent from the map get no suffix.
		/// </summary>
		protected readonly IDictionary<string, List<TaxonomyNode>> DuplicatedReportedNodesByName;
		protected readonly XmlWriter XmlWriter;
		/// <summary>
		/// Every prefix passed to WriteLocatorElement must be a key here, or the href lookup
		/// throws.
		/// </summary>
		protected IDictionary<string, string> UsedSchemaLocationsByPrefix { get; }

		protected const string AnchoringRelativeUri = "/role/000099/Anchoring";

		protected readonly string ExtensionPackageFileNameBase;

		protected TaxonomyExtensionPackageWriterBase(IDictionary<string, List<TaxonomyNode>> duplicatedReportedNodesByName, ExtensionPackageReferencesContainer container, XmlWriter xmlWriter)
		{
			DuplicatedReportedNodesByName = duplicatedReportedNodesByName;
			ExtensionPackageFileNameBase = container.ExtensionPackageFileNameBase;
			UsedSchemaLocationsByPrefix = container.UsedSchemaLocationsByPrefix;
			XmlWriter = xmlWriter;
		}

		/// <summary>
		/// Must run before any other write: the root it opens stays open so later elements become
		/// its children.
		/// </summary>
		public virtual void WriteStart()
		{
			XmlWriter.WriteStartDocument();
			WriteLinkbaseStartElement();
		}

		/// <summary>
		/// Also ends the root and any extended link left open, since XmlWriter.WriteEndDocument
		/// closes all open elements.
		/// </summary>
		public void WriteEndDocument()
		{
			XmlWriter.WriteEndDocument();
		}

		public void WriteLinkStartElement(string localName)
		{
			XmlWriter.WriteStartElement("link", localName, "http://www.xbrl.org/2003/linkbase");
		}

		public void WriteXLinkAttributeString(string localName, string value)
		{
			XmlWriter.WriteAttributeString("xlink", localName, "http://www.w3.org/1999/xlink", value);
		}

		/// <summary>
		/// Points the linkbase namespace at its schema via xsi:schemaLocation and declares the xsi,
		/// link, xlink and xbrli prefixes on the root.
		/// </summary>
		public void WriteLinkbaseStartElement()
		{
			WriteLinkStartElement("linkbase");
			WriteNamespaceAttribute("xsi", "http://www.w3.org/2001/XMLSchema-instance");
			XmlWriter.WriteAttributeString("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "http://www.xbrl.org/2003/linkbase http://www.xbrl.org/2003/xbrl-linkbase-2003-12-31.xsd");
			WriteNamespaceAttribute("link", "http://www.xbrl.org/2003/linkbase");
			WriteNamespaceAttribute("xlink", "http://www.w3.org/1999/xlink");
			WriteNamespaceAttribute("xbrli", "http://www.xbrl.org/2003/instance");
		}

		public void WriteNamespaceAttribute(string localName, string value)
		{
			XmlWriter.WriteAttributeString("xmlns", localName, null, value);
		}

		public void WriteRoleRefElement(string roleUri, string href)
		{
			WriteLinkStartElement("roleRef");
			XmlWriter.WriteAttributeString("roleURI", roleUri);
			WriteXLinkAttributeString("type", "simple");
			WriteXLinkAttributeString("href", href);
			XmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Leaves the extended link open so following locators and arcs nest inside it; the caller
		/// must close it.
		/// </summary>
		public void WriteLinkRoleStartElement(string localName, string roleValue)
		{
			WriteLinkStartElement(localName);
			WriteXLinkAttributeString("type", "extended");
			WriteXLinkAttributeString("role", roleValue);
		}

		public void WriteLocatorElement(string fullName, string duplicatedNodeIndex, string id = null)
		{
			// fullName must be prefix:localName; without a colon, splitName[1] throws.
			var splitName = fullName.Split(':');
			// Example: "abc:Cash" with index "1" and no id gives href "<abc location>#abc_Cash"
			// and label "Cash1".
			var idValue = string.IsNullOrWhiteSpace(id) ? $"{splitName[0]}_{splitName[1]}" : id;
			var href = $"{UsedSchemaLocationsByPrefix[splitName[0]]}#{idValue}";
			WriteLinkStartElement("loc");
			WriteXLinkAttributeString("type", "locator");
			WriteXLinkAttributeString("href", href);
			WriteXLinkAttributeString("label", $"{splitName[1]}{duplicatedNodeIndex}");
			XmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Set equality is by reference, so distinct nodes with the same name stay separate
		/// entries.
		/// </summary>
		public ISet<TaxonomyNode> GetTaxonomyNodesReportedTree(IReadOnlyCollection<TaxonomyNode> reportedNodes)
		{
			var allNodes = new HashSet<TaxonomyNode>(ReferenceEqualityComparer<TaxonomyNode>.Instance);
			allNodes.AddRange(reportedNodes);
			var parentNodes =
				reportedNodes
					.Select(n => n.ParentNode)
					.ToHashSet(ReferenceEqualityComparer<TaxonomyNode>.Instance);

			while (parentNodes.Any())
			{
				allNodes.AddRange(parentNodes);
				// Each pass climbs one level, following a node's parent only when the grandparent
				// is not of type "taxonomy". Example: T(taxonomy) > A > B > C > D with D reported
				// yields {D, C, B}; A is left out because B's grandparent is T.
				parentNodes =
					parentNodes
						.Where(n => n.ParentNode != null && n.ParentNode.ParentNode?.Type != "taxonomy")
						.Select(n => n.ParentNode)
						.ToHashSet(ReferenceEqualityComparer<TaxonomyNode>.Instance);
			}

			return allNodes;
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
			// parent-child maps to presentationArc, concept-label to labelArc, summation-item to
			// calculationArc, and any other arcrole to definitionArc.
			var arcChildName = 
				arcRole == "http://www.xbrl.org/2003/arcrole/parent-child"
					? "presentationArc"
					: arcRole == "http://www.xbrl.org/2003/arcrole/concept-label"
						? "labelArc"
						: arcRole == "http://www.xbrl.org/2003/arcrole/summation-item"
							? "calculationArc"
							: "definitionArc";
			// toNodeName may be bare or prefixed, but fromNodeName must contain a colon; both
			// reduce to the local name plus index, matching the locator labels.
			var toNodeNameToUse = toNodeName.Contains(":") ? toNodeName.Split(':')[1] : toNodeName;

			WriteLinkStartElement(arcChildName);
			WriteXLinkAttributeString("type", "arc");
			WriteXLinkAttributeString("arcrole", arcRole);

			var fromNodeLocalName = fromNodeName.Split(':')[1];
			var fromNodeReference = $"{fromNodeLocalName}{duplicatedParentNodeIndex}";
			WriteXLinkAttributeString("from", fromNodeReference);

			var toNodeReference = $"{toNodeNameToUse}{duplicatedNodeIndex}";
			WriteXLinkAttributeString("to", toNodeReference);

			if (!string.IsNullOrWhiteSpace(weight))
			{
				XmlWriter.WriteAttributeString("weight", weight);
			}

			if (shouldWriteOrder)
			{
				// Example: order 3 is written as "3.0".
				XmlWriter.WriteAttributeString("order", $"{order}.0");
			}

			// XmlWriter declares the xbrldt prefix on this element itself, because the root does
			// not declare it.
			if (arcRole == "http://xbrl.org/int/dim/arcrole/all" && contextElementType != ContextElementType.NotSet)
			{
				var contextElementValue = contextElementType == ContextElementType.Scenario ? "scenario" : "segment";
				XmlWriter.WriteAttributeString("xbrldt", "contextElement", "http://xbrl.org/2005/xbrldt", contextElementValue);
				XmlWriter.WriteAttributeString("xbrldt", "closed", "http://xbrl.org/2005/xbrldt", "true");
			}

			XmlWriter.WriteEndElement();
		}

		public virtual void WriteNode(
			string arcRole,
			string name,
			string parentName,
			string duplicatedNodeIndex,
			string duplicatedParentNodeIndex,
			bool shouldWriteOrder,
			int order,
			string weight = null,
			string id = null,
			ContextElementType contextElementType = ContextElementType.NotSet)
		{
			WriteLocatorElement(name, duplicatedNodeIndex, id);

			if (string.IsNullOrWhiteSpace(parentName))
			{
				return;
			}

			WriteArcElement(arcRole, parentName, name, duplicatedNodeIndex, duplicatedParentNodeIndex, order, shouldWriteOrder, weight, contextElementType);
		}

		/// <summary>
		/// Numbering is preorder across the whole tree, and the return value lets later siblings
		/// continue the count. Example: starting at 1 with children X (child Y) and Z, X gets 1, Y
		/// 2, Z 3, and 4 is returned.
		/// </summary>
		protected virtual int WriteNodes(ISet<TaxonomyNode> reportedTree, TaxonomyNode parentNode, int order, string arcRole)
		{
			var parentChildElements = parentNode.Children.Where(reportedTree.Contains);
			var duplicatedParentNodeIndex = TryGetDuplicatedNodeIndex(parentNode);

			foreach (var childElementNode in parentChildElements)
			{
				// No order is written while order is 1 or less, nor for top-level nodes, which get
				// no arc anyway.
				var shouldWriteOrder = order > 1 && childElementNode.ParentNode.ParentNode.Type != "taxonomy";
				var duplicatedNodeIndex = TryGetDuplicatedNodeIndex(childElementNode);
				// A child whose grandparent is the taxonomy node gets an empty parent name, so
				// WriteNode writes only its locator; the grandparent must be non-null.
				var parentName = childElementNode.ParentNode.ParentNode.Type != "taxonomy" ? childElementNode.ParentNode.Name : string.Empty;
				WriteNode(arcRole, childElementNode.Name, parentName, duplicatedNodeIndex, duplicatedParentNodeIndex, shouldWriteOrder, order, id: childElementNode.Id);
				order++;

				var newOrder = WriteNodes(reportedTree, childElementNode, order, arcRole);
				order = newOrder;
			}

			return order;
		}

		/// <summary>
		/// Returns the node's list position as text, so the first duplicate gets suffix "0". A name
		/// without an entry gives an empty suffix, and a node absent from its list gives "-1".
		/// </summary>
		protected string TryGetDuplicatedNodeIndex(TaxonomyNode node)
		{
			if (!DuplicatedReportedNodesByName.TryGetValue(node.Name, out var duplicatedNodesByName))
			{
				return string.Empty;
			}

			var index = duplicatedNodesByName.IndexOf(node);
			return index.ToString();
		}
	}
}
