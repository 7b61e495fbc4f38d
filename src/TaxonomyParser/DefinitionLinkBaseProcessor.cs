/*
 * Builds a taxonomy's definition hierarchy from its parsed definition linkbase documents and
 * stores it under a synthetic root. Process first gathers role nodes and locator nodes from every
 * linkbase into one shared map. It then merges definitionLinks by role, turns raw arcs into
 * DefinitionArc values and drops prohibited arcs. Finally it wires cloned nodes into one tree per
 * link. Role nodes hang under the synthetic root and hold their link's root nodes, while
 * default-role links put their roots directly under the synthetic root. The shared map must be
 * filled first, because the hierarchy pass indexes it by role URI and by arc endpoint.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common.Extensions;
using Prism.Logging;
using TaxonomyData;

namespace TaxonomyParser
{
    public class DefinitionLinkBaseProcessor : ProcessorBase
    {
        private static readonly ILoggerFacade Logger = new Common.Logging.NLogLogger();
        /// <summary>
        /// Synthetic top of the finished hierarchy, with Id "root". Role nodes and default-role
        /// roots are attached to it.
        /// </summary>
        private readonly TaxonomyNode _definitionRoot;
        /// <summary>
        /// Holds role nodes keyed by Id and locator nodes keyed by LabelId, in one map. The first
        /// node seen for a key is kept and later duplicates are ignored.
        /// </summary>
        private readonly Dictionary<string, TaxonomyNode> _rawHierarchyNodes;

        public DefinitionLinkBaseProcessor(Taxonomy taxonomy)
            : base(taxonomy)
        {
            _rawHierarchyNodes = new Dictionary<string, TaxonomyNode>();
            // For a root schema path ending in "abc.xsd", the label becomes
            // "abc-XStat-Definition".
            _definitionRoot = new TaxonomyNode
                                  {
                                      Id = "root",
                                      DisplayLabel =
                                          Path.GetFileNameWithoutExtension(_taxonomy.TaxonomyRootSchemaPath) +
                                          "-XStat-Definition"
                                  };
        }

        /// <summary>
        /// The order of these steps matters: ConstructDefinitionHierarchy indexes
        /// _rawHierarchyNodes, which GetReferencedNodes fills. The finished tree replaces the
        /// taxonomy's DefinitionHierarchy.
        /// </summary>
        public virtual void Process(bool shouldProcessNullableDefinitionArcs)
        {
            GetReferencedNodes();

            ConstructDefinitionHierarchy(shouldProcessNullableDefinitionArcs);

            _taxonomy.DefinitionHierarchy = _definitionRoot;
        }

        /// <summary>
        /// Maps an xlink:arcrole URI to its enum value by exact string match. Any other URI yields
        /// NotSet, and ProcessDefinitionArcRole gives NotSet no effect.
        /// </summary>
        public static DefinitionArcRole GetArcRole(string arcRole)
        {
            switch (arcRole)
            {
                case "http://www.xbrl.org/2003/arcrole/general-special":
                    return DefinitionArcRole.GeneralToSpecial;
                case "http://www.xbrl.org/2003/arcrole/essence-alias":
                    return DefinitionArcRole.EssenceToAlias;
                case "http://www.xbrl.org/2003/arcrole/similar-tuple":
                    return DefinitionArcRole.SimilarTuple;
                case "http://www.xbrl.org/2003/arcrole/requires-element":
                    return DefinitionArcRole.RequiresElement;
                case "http://xbrl.org/int/dim/arcrole/hypercube-dimension":
                    return DefinitionArcRole.HypercubeToDimension;
                case "http://xbrl.org/int/dim/arcrole/dimension-domain":
                    return DefinitionArcRole.DimensionToDomain;
                case "http://xbrl.org/int/dim/arcrole/domain-member":
                    return DefinitionArcRole.DomainToMember;
                case "http://xbrl.org/int/dim/arcrole/all":
                    return DefinitionArcRole.All;
                case "http://xbrl.org/int/dim/arcrole/notAll":
                    return DefinitionArcRole.NotAll;
                case "http://xbrl.org/int/dim/arcrole/dimension-default":
                    return DefinitionArcRole.DimensionToDefaultMember;
                default:
                    return DefinitionArcRole.NotSet;
            }
        }

        /// <summary>
        /// Reads the link's Arcs, which ConstructDefinitionHierarchy fills with the arcs left after
        /// prohibited ones are removed. When the flag is false, arcs whose To equals the literal
        /// "NullHypercube" are left out.
        /// </summary>
        protected static IEnumerable<DefinitionArc> GetTargetDefinitionArcs(DefinitionLink dLink,
            bool shouldProcessNullableDefinitionArcs)
        {
            return shouldProcessNullableDefinitionArcs
                       ? dLink.Arcs
                       : dLink.Arcs.Where(x => x.To != "NullHypercube");
        }

        /// <summary>
        /// Walks every linkbase document and registers nodes in the shared map. roleRef and
        /// roleType entries are keyed by Id, and locators inside definitionLinks by LabelId. The
        /// directory of the linkbase URI is handed to each TryProcess helper, and a null result
        /// adds nothing.
        /// </summary>
        private void GetReferencedNodes()
        {
            foreach (string linkBaseUri in _taxonomy.DefinitionLinkBase.Keys)
            {
                XDocument xDoc = _taxonomy.DefinitionLinkBase[linkBaseUri];
                string baseDir = Path.GetDirectoryName(linkBaseUri);
                XElement linkbaseElement = xDoc.Element(XNameHelper.GetXName(Namespaces.link, "linkbase"));

                foreach (
                    XElement roleRef in
                        linkbaseElement.Elements(XNameHelper.GetXName(Namespaces.link, "roleRef")))
                {
                    TaxonomyNode nodeTaxonomyNode = TryProcessXLinkRoleRef(baseDir, roleRef);
                    if (nodeTaxonomyNode != null && !_rawHierarchyNodes.ContainsKey(nodeTaxonomyNode.Id))
                    {
                        _rawHierarchyNodes.Add(nodeTaxonomyNode.Id, nodeTaxonomyNode);
                    }
                }

                foreach (
                    XElement roleType in
                        linkbaseElement.Elements(XNameHelper.GetXName(Namespaces.link, "roleType")))
                {
                    TaxonomyNode nodeTaxonomyNode = TryProcessXLinkRoleType(baseDir, roleType, null);
                    if (nodeTaxonomyNode != null && !_rawHierarchyNodes.ContainsKey(nodeTaxonomyNode.Id))
                    {
                        _rawHierarchyNodes.Add(nodeTaxonomyNode.Id, nodeTaxonomyNode);
                    }
                }

                foreach (
                    XElement definitionLink in
                        linkbaseElement.Elements(XNameHelper.GetXName(Namespaces.link, "definitionLink")))
                {
                    foreach (XElement locElement in definitionLink.Elements(XNameHelper.GetXName(Namespaces.link, "loc")))
                    {
                        TaxonomyNode nodeTaxonomyNode = TryProcessXLinkLocator(baseDir, locElement);
                        // Locators are keyed by LabelId rather than Id, because arc endpoints are
                        // later resolved to LabelIds and looked up with that key.
                        if (nodeTaxonomyNode != null && !_rawHierarchyNodes.ContainsKey(nodeTaxonomyNode.LabelId))
                        {
                            _rawHierarchyNodes.Add(nodeTaxonomyNode.LabelId, nodeTaxonomyNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// First pass merges definitionLinks across all documents by role and derives their arcs.
        /// Second pass turns the arcs into per-link trees of cloned nodes.
        /// </summary>
        private void ConstructDefinitionHierarchy(bool shouldProcessNullableDefinitionArcs)
        {
            var definitionLinks = new List<DefinitionLink>();

            //Construct hierarchy as taxonomy files contain huge amounts of duplicate definition links/arcs/locators.
            foreach (string linkBaseUri in _taxonomy.DefinitionLinkBase.Keys)
            {
                XDocument xDoc = _taxonomy.DefinitionLinkBase[linkBaseUri];
                string baseDir = Path.GetDirectoryName(linkBaseUri);
                XElement linkbaseElement = xDoc.Element(XNameHelper.GetXName(Namespaces.link, "linkbase"));

                foreach (
                    XElement definitionLinkElement in
                        linkbaseElement.Elements(XNameHelper.GetXName(Namespaces.link, "definitionLink")))
                {
                    // Every definitionLink must carry xlink:role; reading Value on a missing
                    // attribute throws.
                    string roleId = definitionLinkElement.Attribute(XNameHelper.GetXName(Namespaces.xlink, "role")).Value;
                    IEnumerable<XElement> rawArcs =
                        definitionLinkElement.Elements(
                            XNameHelper.GetXName(Namespaces.link, "definitionArc"));
                    IEnumerable<XElement> rawLocators =
                        definitionLinkElement.Elements(XNameHelper.GetXName(Namespaces.link,
                                                                            "loc"));
                    var currentDefinitionLink = new DefinitionLink
                                                    {
                                                        Role = roleId,
                                                        RawArcs = rawArcs.ToList(),
                                                        RawLocators = rawLocators.ToList()
                                                    };

                    // Each raw locator becomes a node through TryProcessXLinkLocator; a null
                    // result is skipped.
                    foreach (XElement xLoc in currentDefinitionLink.RawLocators)
                    {
                        TaxonomyNode processedLocator = TryProcessXLinkLocator(baseDir, xLoc);
                        if (processedLocator != null)
                        {
                            currentDefinitionLink.ProcessedLocators.Add(processedLocator);
                        }
                    }

                    // When the list already holds an equal link, this link's arcs and locators are
                    // appended to the stored link with the same Role. Single throws unless exactly
                    // one stored link has that role. The processed locators are then de-duplicated
                    // with Distinct.
                    if (!definitionLinks.Contains(currentDefinitionLink))
                    {
                        definitionLinks.Add(currentDefinitionLink);
                    }
                    else
                    {
                        DefinitionLink linksByRoleId = definitionLinks.Single(link => link.Role == roleId);

                        linksByRoleId.RawArcs.AddRange(currentDefinitionLink.RawArcs);
                        linksByRoleId.RawLocators.AddRange(currentDefinitionLink.RawLocators);
                        linksByRoleId.ProcessedLocators.AddRange(currentDefinitionLink.ProcessedLocators);
                        linksByRoleId.ProcessedLocators =
                            linksByRoleId.ProcessedLocators.Distinct().ToList();
                    }
                }
            }
            var allArcs = new List<DefinitionArc>();

            foreach (DefinitionLink dLink in definitionLinks)
            {
                // Each non-default role's node is attached under the synthetic root once. A role
                // with no matching roleRef or roleType node makes the indexer throw
                // KeyNotFoundException.
                if (dLink.Role != @"http://www.xbrl.org/2003/role/link" &&
                    !_definitionRoot.Children.Contains(_rawHierarchyNodes[dLink.Role]))
                {
                    _definitionRoot.Children.Add(_rawHierarchyNodes[dLink.Role]);
                }

                List<XElement> arcs = dLink.RawArcs;
                //Retrieve all "to" linkbase:loc elements to identify the roots of the current hierarchy.
                List<string> toNodes =
                    arcs.Select(x => x.Attribute(XNameHelper.GetXName(Namespaces.xlink, "to")).Value).ToList();
                // From and To take the LabelId of the first processed locator whose LabelId ends
                // with "#" plus the raw label; otherwise the raw label is kept. For example,
                // "Assets" matches "a.xsd#Assets" but not "a.xsd#CurrentAssets". order is parsed
                // as a double with invariant culture ("1.5" gives 1.5) and defaults to 0.
                // preferredLabel defaults to the standard label role, use to "optional" and
                // priority to 0. FromIsRoot holds when the raw from label is never a to label in
                // this link's arcs.
                List<DefinitionArc> definitionArcs =
                    arcs.Select(arc =>
                                    {
                                        string from =
                                            arc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "from")).Value;
                                        string to = arc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "to")).Value;
                                        return new DefinitionArc
                                                   {
                                                       From = dLink.ProcessedLocators.FirstOrDefault(
                                                           l =>
                                                           l.LabelId.EndsWith("#" + from))?.LabelId ?? from,
                                                       To =
                                                           dLink.ProcessedLocators.FirstOrDefault(
                                                               l => l.LabelId.EndsWith("#" + to))?.LabelId ?? to,
                                                       Order = arc.Attribute("order") != null ? double.Parse(arc.Attribute("order").Value, System.Globalization.CultureInfo.InvariantCulture) : 0,
                                                       PreferredLabel =
                                                           arc.Attribute("preferredLabel")?.Value ?? @"http://www.xbrl.org/2003/role/label",
                                                       FromIsRoot = !toNodes.Contains(from),
                                                       RoleId = dLink.Role,
                                                       Arcrole =
                                                           arc.Attribute(XNameHelper.GetXName(Namespaces.xlink,
                                                                                              "arcrole")) != null
                                                               ? GetArcRole(
                                                                   arc.Attribute(
                                                                       XNameHelper.GetXName(Namespaces.xlink,
                                                                                            "arcrole")).Value)
                                                               : DefinitionArcRole.NotSet,
                                                       Use = arc.Attribute("use")?.Value ?? "optional",
                                                       Priority = arc.Attribute("priority") != null ? int.Parse(arc.Attribute("priority").Value) : 0
                                                   };
                                    }).ToList();

                // Pairs each arc with the filename#id hrefs of its From and To locators. An arc
                // with either end lacking a locator of that LabelId drops out of this list, so the
                // prohibition step below cannot remove it. Distinct on the anonymous type compares
                // all four members.
                var arcsWithHrefs =
                    definitionArcs.Join(dLink.ProcessedLocators, arc1 => arc1.From, fromLocator1 => fromLocator1.LabelId,
                               (arc1, fromLocator1) => new { arc1, fromLocator1 })
                        .Join(dLink.ProcessedLocators, e => e.arc1.To, toLocator1 => toLocator1.LabelId,
                                  (e, toLocator1) =>
                                  new
                                  {
                                      Arc = e.arc1,
                                      FromHref = e.fromLocator1.HrefFilename + "#" + e.fromLocator1.HrefId,
                                      ToHref = toLocator1.HrefFilename + "#" + toLocator1.HrefId,
                                      e.arc1.Use
                                  })
                        .Distinct()
                        .ToList();

                // Self-join on the (FromHref, ToHref) pair collects every arc that shares both
                // hrefs with an arc whose use is "prohibited", including that prohibited arc
                // itself. For example, an optional arc A→B and a prohibited arc A→B together
                // remove both.
                var prohibitedArcs =
                    arcsWithHrefs.Join(arcsWithHrefs, arc1 => new { FromHref = arc1.FromHref, ToHref = arc1.ToHref },
                            arc2 => new { FromHref = arc2.FromHref, ToHref = arc2.ToHref }, (arc1, arc2) => new { arc1, arc2 })
                        .Where(e => e.arc1.Use == "prohibited" || e.arc2.Use == "prohibited")
                        .Select(e => e.arc1.Arc)
                        .Distinct()
                        .ToList();

                Logger.Debug("List of Definition Prohibited Arcs");
                foreach (DefinitionArc arc in prohibitedArcs)
                {
                    Logger.Debug(arc.ToString());
                    // List.Remove deletes one matching occurrence for each collected arc.
                    definitionArcs.Remove(arc);
                }

                // The surviving arcs are kept on the link for the tree pass and also gathered into
                // allArcs.
                dLink.Arcs = definitionArcs.ToList();
                allArcs.AddRange(definitionArcs);
            }

            IEnumerable<string> fromIds = allArcs.Select(arc => arc.From);
            IEnumerable<string> toIds = allArcs.Select(arc => arc.To);

            Dictionary<string, int> nodeDepthsById =
                fromIds.Union(toIds).Distinct().ToDictionary(id => id, id => 0);

            foreach (DefinitionArc arc in allArcs)
            {
                int existingChildDepth = nodeDepthsById[arc.To];
                int parentDepth = nodeDepthsById[arc.From];
                int proposedChildDepth = existingChildDepth > parentDepth ? existingChildDepth : parentDepth + 1;

                if (proposedChildDepth > existingChildDepth)
                {
                    nodeDepthsById[arc.To] = proposedChildDepth;
                }
            }

            // Builds one tree per link. Nodes are tracked by arc label, which holds the first copy
            // only, and by UniqueId, which holds every copy including clones made for extra
            // parents.
            foreach (DefinitionLink dLink in definitionLinks)
            {
                var definitionLinkNodesByXbrlId = new Dictionary<string, TaxonomyNode>();
                var definitionLinkNodesByUniqueId = new Dictionary<string, TaxonomyNode>();

                foreach (DefinitionArc arc in GetTargetDefinitionArcs(dLink, shouldProcessNullableDefinitionArcs))
                {
                    bool isValidArc = true;

                    // An arc is used only if both ends are known, either in the shared map or
                    // among this link's processed locators. Otherwise a warning is logged and the
                    // arc is skipped.
                    if (!_rawHierarchyNodes.ContainsKey(arc.From) && GetRawHierarchyNode(arc.From, dLink) == null)
                    {
                        Logger.WarnLow("definitionLink " + dLink.Role +
                                       " : Missing \"from\" definitionArc target element : " + arc.From);
                        isValidArc = false;
                    }

                    if (!_rawHierarchyNodes.ContainsKey(arc.To) && GetRawHierarchyNode(arc.To, dLink) == null)
                    {
                        Logger.WarnLow("definitionLink " + dLink.Role +
                                       " : Missing \"to\" definitionArc target element : " + arc.To);
                        isValidArc = false;
                    }

                    if (!isValidArc)
                    {
                        continue;
                    }

                    // The first time a label appears in this link, a clone is created and
                    // registered; later arcs with that label reuse the same clone.
                    TaxonomyNode fromNode = LoadDefinitionArcNodeTarget(DefinitionArcNodeTargetType.From, arc,
                                                                        ref definitionLinkNodesByXbrlId,
                                                                        ref definitionLinkNodesByUniqueId,
                                                                        dLink);
                    TaxonomyNode toNode = LoadDefinitionArcNodeTarget(DefinitionArcNodeTargetType.To, arc,
                                                                      ref definitionLinkNodesByXbrlId,
                                                                      ref definitionLinkNodesByUniqueId, dLink);

                    // Node types are set from the arcrole before parent wiring, so a clone made
                    // below inherits them.
                    ProcessDefinitionArcRole(arc, ref fromNode, ref toNode);

                    // The first parent sets ParentUniqueId directly. A node that already has a
                    // parent is cloned and registered by UniqueId so it can sit under a second
                    // parent. The clone is not entered in the label dictionary, so later lookups
                    // by label still return the first copy. Dictionary.Add throws if the clone's
                    // UniqueId is already present.
                    if (string.IsNullOrEmpty(toNode.ParentUniqueId))
                    {
                        toNode.ParentUniqueId = fromNode.UniqueId;
                    }
                    else
                    {
                        toNode = toNode.Clone(true);
                        definitionLinkNodesByUniqueId.Add(toNode.UniqueId, toNode);

                        if (toNode.ParentUniqueId != fromNode.UniqueId)
                        {
                            toNode.ParentUniqueId = fromNode.UniqueId;
                        }
                    }

                    // Order and the display label come from this arc and apply to whichever copy
                    // was chosen above.
                    toNode.Order = arc.Order;

                    toNode.DisplayLabel = GetDisplayLabel(toNode, arc.PreferredLabel);

                    // toNode is attached under every copy whose Id or LabelId equals the arc's
                    // From. Clones of the from node, made when it had several parents, therefore
                    // all receive the same child. Contains stops the same child from being added
                    // twice to one parent.
                    foreach (TaxonomyNode definitionNode in definitionLinkNodesByUniqueId.Values)
                    {
                        if (definitionNode.Id == arc.From || definitionNode.LabelId == arc.From)
                        {
                            if (!definitionNode.Children.Contains(toNode))
                            {
                                definitionNode.Children.Add(toNode);
                            }
                        }
                    }

                    // A root gets the standard label role's text when its label is still empty.
                    // Under a non-default role, the root is attached to that role's node, which
                    // already sits under the synthetic root.
                    if (arc.FromIsRoot)
                    {
                        if (string.IsNullOrEmpty(definitionLinkNodesByXbrlId[arc.From].DisplayLabel))
                        {
                            definitionLinkNodesByXbrlId[arc.From].DisplayLabel = GetDisplayLabel(fromNode,
                                @"http://www.xbrl.org/2003/role/label");
                        }

                        if (dLink.Role != @"http://www.xbrl.org/2003/role/link")
                        {
                            if (!_rawHierarchyNodes[dLink.Role].Children.Contains(definitionLinkNodesByXbrlId[arc.From]))
                            {
                                _rawHierarchyNodes[dLink.Role].Children.Add(definitionLinkNodesByXbrlId[arc.From]);
                            }
                        }
                        else
                        {
                            // Under the default role roots are added directly to the synthetic
                            // root, once each.
                            if (!_definitionRoot.Children.Contains(definitionLinkNodesByXbrlId[arc.From]))
                            {
                                _definitionRoot.Children.Add(definitionLinkNodesByXbrlId[arc.From]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first processed locator of this link whose LabelId equals key, or null when
        /// none matches.
        /// </summary>
        private TaxonomyNode GetRawHierarchyNode(string key, DefinitionLink dLink)
        {
            try
            {
                return dLink.ProcessedLocators.FirstOrDefault(rawNode => rawNode.LabelId == key);
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// From targets are cloned from this link's processed locators, while To targets are cloned
        /// from the shared map. Both are registered in the label and UniqueId dictionaries, so each
        /// label maps to one clone per link.
        /// </summary>
        internal virtual TaxonomyNode LoadDefinitionArcNodeTarget(DefinitionArcNodeTargetType definitionArcNodeTargetType,
            DefinitionArc arc,
            ref Dictionary<string, TaxonomyNode> definitionLinkNodesByXbrlId,
            ref Dictionary<string, TaxonomyNode> definitionLinkNodesByUniqueId, DefinitionLink dLink)
        {
            TaxonomyNode definitionNode = null;

            switch (definitionArcNodeTargetType)
            {
                case DefinitionArcNodeTargetType.From:
                    if (definitionLinkNodesByXbrlId.ContainsKey(arc.From))
                    {
                        definitionNode = definitionLinkNodesByXbrlId[arc.From];
                    }
                    else
                    {
                        definitionNode = GetRawHierarchyNode(arc.From, dLink).Clone();
                        definitionLinkNodesByXbrlId.Add(arc.From, definitionNode);
                        definitionLinkNodesByUniqueId.Add(definitionNode.UniqueId, definitionNode);
                    }

                    break;
                case DefinitionArcNodeTargetType.To:
                    if (definitionLinkNodesByXbrlId.ContainsKey(arc.To))
                    {
                        definitionNode = definitionLinkNodesByXbrlId[arc.To];
                    }
                    else
                    {
                        definitionNode = _rawHierarchyNodes[arc.To].Clone();
                        definitionLinkNodesByXbrlId.Add(arc.To, definitionNode);
                        definitionLinkNodesByUniqueId.Add(definitionNode.UniqueId, definitionNode);
                    }
                    break;
            }

            return definitionNode;
        }

        /// <summary>
        /// essence-alias and general-special overwrite both node types. requires-element and
        /// similar-tuple set a type only where none is set yet, then append the target's Id to the
        /// source's RequiredElements or SimilarTuples. Other arcroles, including the dimensional
        /// ones, change nothing here.
        /// </summary>
        internal virtual void ProcessDefinitionArcRole(DefinitionArc definitionArc, ref TaxonomyNode fromNode,
            ref TaxonomyNode toNode)
        {
            switch (definitionArc.Arcrole)
            {
                case DefinitionArcRole.EssenceToAlias:
                    fromNode.DefinitionNodeType = DefinitionNodeType.Essence;
                    toNode.DefinitionNodeType = DefinitionNodeType.Alias;
                    break;
                case DefinitionArcRole.GeneralToSpecial:
                    fromNode.DefinitionNodeType = DefinitionNodeType.General;
                    toNode.DefinitionNodeType = DefinitionNodeType.Special;
                    break;
                case DefinitionArcRole.RequiresElement:
                    if (fromNode.DefinitionNodeType == DefinitionNodeType.NotSet)
                    {
                        fromNode.DefinitionNodeType = DefinitionNodeType.RequiresElement;
                    }
                    if (toNode.DefinitionNodeType == DefinitionNodeType.NotSet)
                    {
                        toNode.DefinitionNodeType = DefinitionNodeType.RequiresElement;
                    }
                    fromNode.RequiredElements.Add(toNode.Id);
                    break;
                case DefinitionArcRole.SimilarTuple:
                    if (fromNode.DefinitionNodeType == DefinitionNodeType.NotSet)
                    {
                        fromNode.DefinitionNodeType = DefinitionNodeType.SimilarTuple;
                    }
                    if (toNode.DefinitionNodeType == DefinitionNodeType.NotSet)
                    {
                        toNode.DefinitionNodeType = DefinitionNodeType.SimilarTuple;
                    }
                    fromNode.SimilarTuples.Add(toNode.Id);
                    break;
            }
        }
    }
}
