/*
 * Builds the dimensional definition hierarchy of an XBRL taxonomy from its definition linkbases
 * and stores it on the taxonomy. Process first collects roleRef, roleType and locator nodes from
 * every linkbase into a LabelId dictionary. It then merges definitionLinks by role, parses their
 * arcs, drops arcs caught by prohibition, and ranks links so that those named by an
 * xbrldt:targetRole are built before the links that point at them. Each arc's endpoints are
 * fetched or cloned into per-link dictionaries, typed by arcrole, and linked parent to child under
 * the role node. A last pass normalises node types below hypercubes and fills in the dimension
 * defaults gathered along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.IO;
using TaxonomyData;
using Prism.Logging;
using Common.Extensions;
using System.Collections.ObjectModel;
using Common.Logging;
using MoreLinq;
using Common.Helpers;
using EnsureThat;


namespace TaxonomyParser
{
    /// <summary>
    /// Adds handling of the XBRL Dimensions arcroles to the definition linkbase processor by
    /// overriding arcrole handling and arc-endpoint loading. It relies on inherited helpers such as
    /// TryProcessXLinkLocator, GetTargetDefinitionArcs and GetLinkedElement.
    /// </summary>
    public class DimensionExtensionDefinitionLinkBaseProcessor : DefinitionLinkBaseProcessor
    {
        /// <summary>
        /// Synthetic root whose children are the role nodes: one per non-standard definitionLink
        /// role, plus the standard role at most once. Process assigns it to the taxonomy's
        /// DefinitionHierarchy.
        /// </summary>
        private readonly TaxonomyNode _definitionRoot;
        /// <summary>
        /// Nodes keyed by LabelId from roleRef, roleType and loc elements, plus the standard role;
        /// the first node seen for a LabelId wins. Role nodes held here receive each link's root
        /// nodes as children, so this dictionary is also the input of the final type and default
        /// passes.
        /// </summary>
        private readonly Dictionary<string, TaxonomyNode> _rawHierarchyNodesByLabelId;
        /// <summary>
        /// Maps a dimension's Name to the HrefId of its default member. Dimension-default arcs from
        /// every link fill it, and the first registration wins. It is read only after all links are
        /// built, so a default declared in one role reaches dimensions in any role.
        /// </summary>
        private readonly Dictionary<string, string> _globalDimensionToDefaultRegister = new Dictionary<string, string>();

        private static readonly ILoggerFacade Logger = new NLogLogger();

        /// <summary>
        /// The root label is the root schema's file name without extension plus a fixed suffix; for
        /// example, a schema path ending in entry.xsd gives entry-XStat-Definition.
        /// </summary>
        public DimensionExtensionDefinitionLinkBaseProcessor(Taxonomy taxonomy) : base(taxonomy)
        {
            _rawHierarchyNodesByLabelId = new Dictionary<string, TaxonomyNode>();

            _definitionRoot = new TaxonomyNode
            {
                Id = "root",
                DisplayLabel = Path.GetFileNameWithoutExtension(_taxonomy.TaxonomyRootSchemaPath) + "-XStat-Definition"
            };
        }

        /// <summary>
        /// The order is required: ConstructDefinitionHierarchy indexes the LabelId dictionary by
        /// role URI and resolves locators through it, so it throws or misses if GetReferencedNodes
        /// has not filled the dictionary first. The flag is passed through to
        /// GetTargetDefinitionArcs.
        /// </summary>
        public override void Process(bool shouldProcessNullableDefinitionArcs)
        {
            GetReferencedNodes();

            ConstructDefinitionHierarchy(shouldProcessNullableDefinitionArcs);

            _taxonomy.DefinitionHierarchy = _definitionRoot;
        }

        /// <summary>
        /// Telescopes the structure below each hypercube: children of a hypercube that are not
        /// dimensions are removed and their own children are linked up to the hypercube directly.
        /// </summary>
        private void ParseForDimensionRoleRemoval()
        {
            foreach (var node in _definitionRoot.Children)
            {
                ParseTaxonomyNodeForStructure(node);
            }
        }

        private void ParseTaxonomyNodeForStructure(TaxonomyNode node)
        {
            // The filter tests the parent, so it selects nothing unless node is a hypercube.
            // ToList snapshots the matches so that Children can be changed inside the loop. Lifted
            // grandchildren are appended at the end in their original order.
            foreach (var cnode in node.Children.Where(cnode => node.DefinitionNodeType == DefinitionNodeType.Hypercube & cnode.DefinitionNodeType != DefinitionNodeType.Dimension).ToList())
            {
                node.Children.Remove(cnode);
                foreach (var cn in cnode.Children)
                {
                    node.Children.Add(cn);
                }
            }

            // Only one level is telescoped per hypercube: lifted grandchildren keep their place
            // even when they are not dimensions, and they are then recursed into like any other
            // child.
            foreach (var cnode in node.Children)
            {
                ParseTaxonomyNodeForStructure(cnode);
            }
        }


        /// <summary>
        /// Simply load up all the references into a dictionary
        /// </summary>
        private void GetReferencedNodes()
        {
            //Iterate through each definition link base
            foreach (string dLinkBase in _taxonomy.DefinitionLinkBase.Keys)
            {
                // The linkbase key is its path, and its directory is the base for resolving
                // relative hrefs.
                string relativeDirectoryPath = Path.GetDirectoryName(dLinkBase);
                XElement linkBase = _taxonomy.DefinitionLinkBase[dLinkBase].Element(XNameHelper.GetXName(Namespaces.link, "linkbase"));

                foreach (XElement roleReference in linkBase.Elements(XNameHelper.GetXName(Namespaces.link, "roleRef")))
                {
                    var node = TryProcessXLinkRoleRef(relativeDirectoryPath, roleReference);
                    // The first node produced for a LabelId is kept; later ones from the same or
                    // other linkbases are dropped.
                    if ((node != null) && !_rawHierarchyNodesByLabelId.ContainsKey(node.LabelId))
                        _rawHierarchyNodesByLabelId.Add(node.LabelId, node);
                }

                // roleType declarations are registered after the roleRefs of the same linkbase, so
                // a roleRef node wins over a roleType node with the same LabelId.
                foreach (XElement roleType in linkBase.Elements(XNameHelper.GetXName(Namespaces.link, "roleType")))
                {
                    var node = TryProcessXLinkRoleType(relativeDirectoryPath, roleType, null);
                    if ((node != null) && !_rawHierarchyNodesByLabelId.ContainsKey(node.LabelId))
                        _rawHierarchyNodesByLabelId.Add(node.LabelId, node);
                }

                //Iterate through each definition link
                foreach (XElement definitionLink in linkBase.Elements(XNameHelper.GetXName(Namespaces.link, "definitionLink")))
                {
                    // Materialised once so that both loops below work on the same elements: the
                    // first rewrites href attributes in place and the second resolves them.
                    var locators = definitionLink.Elements(XNameHelper.GetXName(Namespaces.link, "loc")).ToList();
                    foreach (XElement locator in locators)
                    {
                        var hrefValue = locator.Attribute(XNameHelper.GetXName(Namespaces.xlink, "href")).Value;
                        // Every loc href must contain '#': IndexOf returns -1 otherwise, and
                        // Substring(0, -1) throws. For '#e1' the file part is empty; for
                        // 'x.xsd#e1' it is 'x.xsd'.
                        int idIndex = hrefValue.IndexOf('#');
                        var hrefFileName = Path.GetFileName(hrefValue.Substring(0, idIndex));
                        var hrefElementId = hrefValue.Substring(idIndex + 1);

                        // A same-document reference such as '#e1' is rewritten to the linkbase
                        // path plus '#e1', so that locator resolution and later href comparisons
                        // see a file name.
                        if (string.IsNullOrEmpty(hrefFileName))
                            locator.Attribute(XNameHelper.GetXName(Namespaces.xlink, "href")).Value = dLinkBase + "#" + hrefElementId;
                    }

                    foreach (var locator in locators)
                    {
                        // Resolution runs after the rewrite above. Locators that cannot be
                        // resolved return null and are skipped.
                        var node = TryProcessXLinkLocator(relativeDirectoryPath, locator);
                        if ((node != null) && !_rawHierarchyNodesByLabelId.ContainsKey(node.LabelId))
                            _rawHierarchyNodesByLabelId.Add(node.LabelId, node);
                    }
                }
            }
            // Add the standard role
            _rawHierarchyNodesByLabelId.Add("http://www.xbrl.org/2003/role/link", new TaxonomyNode
            {
                IsAbstract = true,
                DisplayLabel = "Standard Role",
                LabelId = "http://www.xbrl.org/2003/role/link",
                Id = "http://www.xbrl.org/2003/role/link"
            });
        }

        /// <summary>
        /// Construct the definition hierarchy
        /// </summary>
        private void ConstructDefinitionHierarchy(bool shouldProcessNullableDefinitionArcs)
        {
            
            // Collate All DRRoles
            var collatedDefinitionLinks = new List<DefinitionLink>();

            // First pass: gather every definitionLink across all linkbases into one list, merging
            // links that share a non-standard role.
            foreach (var dLinkbase in _taxonomy.DefinitionLinkBase.Keys)
            {
                var docLinkbase = _taxonomy.DefinitionLinkBase[dLinkbase];
                var relativeDirectoryPath = Path.GetDirectoryName(dLinkbase);

                foreach (var dLink in docLinkbase.Element(XNameHelper.GetXName(Namespaces.link, "linkbase")).Elements(XNameHelper.GetXName(Namespaces.link, "definitionLink")))
                {
                    var roleId = dLink.ParseStringType(XNameHelper.GetXName(Namespaces.xlink, "role"));

                    var arcs = dLink.Elements(XNameHelper.GetXName(Namespaces.link, "definitionArc"));
                    var rawLocators = dLink.Elements(XNameHelper.GetXName(Namespaces.link, "loc"));

                    // RawArcs and RawLocators are materialised into lists so that a later merge
                    // can append to them.
                    var link = new DefinitionLink
                    {
                        Role = roleId,
                        RawArcs = arcs.ToList(),
                        RawLocators = rawLocators.ToList()
                    };
                    // The Except removes nothing on a freshly built link, because
                    // ProcessedLocators starts out as whatever DefinitionLink provides; locators
                    // that fail to resolve are skipped.
                    link.ProcessedLocators.AddRange(
                        link.RawLocators.Select(rl => TryProcessXLinkLocator(relativeDirectoryPath, rl))
                            .Where(pl => pl != null)
                            .ToList()
                            .Except(link.ProcessedLocators));
                    
                    // Standard-role links are never merged. Each one is appended as its own entry,
                    // so several may coexist, and their arcs stay separate.
                    if (link.Role != "http://www.xbrl.org/2003/role/link")
                    {
                        // Whether a link is already present depends on DefinitionLink's equality.
                        // When it is, the existing entry is found by Role with Single, which
                        // throws unless exactly one entry has that role. Arcs and raw locators are
                        // appended, and only new processed locators are added.
                        if (!collatedDefinitionLinks.Contains(link))
                        {
                            collatedDefinitionLinks.Add(link);
                        }
                        else
                        {
                            var foundLink = collatedDefinitionLinks.Single(linkEntry => (linkEntry.Role == roleId));
                            foundLink.RawArcs.AddRange(link.RawArcs);
                            foundLink.RawLocators.AddRange(link.RawLocators);
                            foundLink.ProcessedLocators.AddRange(link.ProcessedLocators.Except(foundLink.ProcessedLocators));
                        }
                    }
                    else
                    {
                        collatedDefinitionLinks.Add(link);
                    }

                }
            }

            // Second pass: attach role nodes to the root and turn raw arcs into typed arcs.
            // Indexing by role throws KeyNotFoundException if the role was not registered by a
            // roleRef or roleType.
            foreach (var dLink in collatedDefinitionLinks)
            {
                // Each non-standard role may appear under the root only once; a second link whose
                // role node is already there throws. The standard role node is added once and
                // shared by every standard-role link.
                if (dLink.Role != "http://www.xbrl.org/2003/role/link")
                {
                    if (!_definitionRoot.Children.Contains(_rawHierarchyNodesByLabelId[dLink.Role]))
                    {
                        _definitionRoot.Children.Add(_rawHierarchyNodesByLabelId[dLink.Role]);
                    }
                    else
                    {
                        throw new ArgumentException("Duplicated definitionLink!");
                    }
                }
                else
                {
                    if (!_definitionRoot.Children.Contains(_rawHierarchyNodesByLabelId[dLink.Role]))
                    {
                        _definitionRoot.Children.Add(_rawHierarchyNodesByLabelId[dLink.Role]);
                    }
                }

                // Labels that are the target of some arc in this link. An arc's source is a root
                // when its label never appears as a 'to': for arcs a→b and b→c the set is {b, c},
                // so only the arc from a gets FromIsRoot.
                var to_locators = MoreEnumerable.ToHashSet(dLink.RawArcs.Select(x => x.Attribute(XNameHelper.GetXName(Namespaces.xlink, "to")).Value));

                // From and To become the LabelId of the first processed locator whose LabelId ends
                // with '#' plus the xlink label, or stay the bare label if none matches. Missing
                // attributes take defaults: order 0, preferredLabel the standard label role,
                // closed and usable true, contextElement NotSet, targetRole empty, use optional,
                // priority 0. order is parsed with the invariant culture, priority with the
                // current culture, and contextElement case-insensitively.
                var definitionArcs = dLink.RawArcs.Select(arc =>
                                {
                                    string from = arc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "from")).Value;
                                    string to = arc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "to")).Value;

                                    return new DimensionExtensionDefinitionArc
                                    {
                                        From = dLink.ProcessedLocators.FirstOrDefault(l => l.LabelId.EndsWith("#" + from))?.LabelId ?? from,
                                        To = dLink.ProcessedLocators.FirstOrDefault(l => l.LabelId.EndsWith("#" + to))?.LabelId ?? to,
                                        Order = (arc.Attribute("order") != null) ? double.Parse(arc.Attribute("order").Value, CultureInfo.InvariantCulture) : 0,
                                        PreferredLabel = arc.Attribute("preferredLabel")?.Value ?? "http://www.xbrl.org/2003/role/label",
                                        FromIsRoot = !to_locators.Contains(from),
                                        RoleId = dLink.Role,
                                        Arcrole = (arc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "arcrole")) != null) ? GetArcRole(arc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "arcrole")).Value) : DefinitionArcRole.NotSet,
                                        IsClosed = arc.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "closed")) == null || bool.Parse(arc.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "closed")).Value),
                                        ContextElement = (ContextElementType)((arc.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "contextElement")) != null) ? Enum.Parse(typeof(ContextElementType), arc.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "contextElement")).Value, true) : ContextElementType.NotSet),
                                        TargetRole = arc.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "targetRole"))?.Value ?? string.Empty,
                                        IsUsable = arc.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "usable")) == null || bool.Parse(arc.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "usable")).Value),
                                        Use = arc.Attribute("use") != null ? arc.Attribute("use").Value : "optional",
                                        Priority = arc.Attribute("priority") != null ? int.Parse(arc.Attribute("priority").Value) : 0
                                    };
                                }
                        ).ToList();

                // Pseudo prohibition processing
                var arcHrefs = definitionArcs
                    .Join(dLink.ProcessedLocators, arc1 => arc1.From, fromLocator => fromLocator.LabelId,
                        (arc1, fromLocator) => new { arc1, fromLocator })
                    .Join(dLink.ProcessedLocators, x => x.arc1.To, toLocator => toLocator.LabelId,
                        (x, toLocator) => new
                        {
                            Arc = x.arc1,
                            FromHref = x.fromLocator.HrefFilename + "#" + x.fromLocator.HrefId,
                            ToHref = toLocator.HrefFilename + "#" + toLocator.HrefId,
                            Use = x.arc1.Use
                        })
                    .Distinct()
                    .ToList();
                // arcHrefs pairs each arc with the hrefs of its endpoints. Arcs whose From or To
                // matches no processed locator drop out of the inner joins and are never tested.
                // The self-join on (FromHref, ToHref) removes every arc that shares an href pair
                // with a prohibited arc, including the prohibited arc itself; priority is not
                // compared. Example: optional X and prohibited Y, both from f#a to f#b, yield
                // (X,Y), (Y,X) and (Y,Y), so X and Y are both removed.
                var arcNameProhibitionArcs = arcHrefs
                    .Join(arcHrefs,
                        x => new { x.FromHref, x.ToHref },
                        x => new { x.FromHref, x.ToHref },
                        (arc1, arc2) => new { arc1, arc2 })
                    .Where(gl => gl.arc1.Use == "prohibited" || gl.arc2.Use == "prohibited")
                    .Select(gl => gl.arc1.Arc)
                    .Distinct()
                    .ToList();

                // Prohibited arcs are logged at debug level, one per line, before each is removed
                // from the arc list.
                if (arcNameProhibitionArcs.Count > 0)
                {
                    Logger.Debug("List of Dimensional Definition Prohibited Arcs");
                    foreach (var prohibitedArc in arcNameProhibitionArcs)
                    {
                        Logger.Debug(prohibitedArc.ToString());
                        definitionArcs.Remove(prohibitedArc);
                    }
                }

                // Arcs is set for every link before any rank is computed, because
                // DetermineDependencyRank also reads the Arcs of other links.
                dLink.Arcs = definitionArcs.Select(arc => (DefinitionArc)arc)
                    .ToList();
            }

            foreach (var link in collatedDefinitionLinks)
            {
                link.DependencyRank = DetermineDependencyRank(link, collatedDefinitionLinks);
            }

            // Links are built in ascending dependency rank. A link named by another link's
            // targetRole therefore has its tree under its role node before
            // LoadDefinitionArcNodeTarget searches that tree for clones. OrderBy is stable, so
            // equal ranks keep collation order.
            foreach (var dLink in collatedDefinitionLinks.OrderBy(link => link.DependencyRank).ToList())
            {
                // Per-link lookup tables: the first node per LabelId, and every node instance,
                // clones included, per UniqueId. They are reset for each link, so reuse of a node
                // by label only happens within one link.
                var linkDefinitionLinkBaseNodesById = new Dictionary<string, TaxonomyNode>();
                var linkDefinitionLinkNodesByUniqueId = new Dictionary<string, TaxonomyNode>();

                // time to fix up nodes before we link them up
                foreach (var definitionArc in GetTargetDefinitionArcs(dLink, shouldProcessNullableDefinitionArcs))
                {
                    //Make sure nodes are all there
                    var processArc = true;
                    // An arc is skipped with a warning when either endpoint resolves neither among
                    // the link's processed locators nor in the global dictionary. Both checks run,
                    // so both missing ends are logged.
                    if (GetRawHierarchyNode(definitionArc.From, dLink) == null)
                    {
                        Logger.WarnLow("definitionLink " + dLink.Role + " : Missing \"from\" definitionArc target element : " + definitionArc.From);
                        processArc = false;
                    }
                    if (GetRawHierarchyNode(definitionArc.To, dLink) == null)
                    {
                        Logger.WarnLow("definitionLink " + dLink.Role + " : Missing \"to\" definitionArc target element : " + definitionArc.To);
                        processArc = false;
                    }
                    if (!processArc) continue;
                    // From is loaded before To, and the arcrole is applied after both, because
                    // ProcessDefinitionArcRole sets the types of both nodes. It can also throw
                    // when the To node of an all or notAll arc is not a hypercube.
                    var fromNode = LoadDefinitionArcNodeTarget(DefinitionArcNodeTargetType.From,
                            definitionArc, ref linkDefinitionLinkBaseNodesById, ref linkDefinitionLinkNodesByUniqueId, dLink);
                    var toNode = LoadDefinitionArcNodeTarget(DefinitionArcNodeTargetType.To, definitionArc,
                            ref linkDefinitionLinkBaseNodesById, ref linkDefinitionLinkNodesByUniqueId, dLink);

                    ProcessDefinitionArcRole(definitionArc, ref fromNode, ref toNode);

                    // An arc from a node to itself is not linked and only logs a warning; label
                    // filling and root attachment below still run for it.
                    if (fromNode.UniqueId != toNode.UniqueId)
                    {
                        // Dimension-default arcs add no parent-child edge. Their only effect is
                        // the register entry made while the arcrole was processed.
                        if (definitionArc.Arcrole != DefinitionArcRole.DimensionToDefaultMember)
                        {
                            // The first parent to claim a node keeps it. A different parent later
                            // receives a clone instead, so one concept can appear under several
                            // parents, each copy with a single ParentUniqueId.
                            if (string.IsNullOrEmpty(toNode.ParentUniqueId))
                            {
                                toNode.ParentUniqueId = fromNode.UniqueId;
                            }
                            else
                            {
                                // Look to see if the parent has changed, since a node can only
                                // be related to one parent.  If changed, create a clone with the new parent Id
                                if (toNode.ParentUniqueId != fromNode.UniqueId)
                                {
                                    // Clone the node so that we can have the same href in multiple places
                                    toNode = toNode.Clone(true, false);

                                    // Add the node to the dictionary so that we can get it for another relationship
                                    linkDefinitionLinkNodesByUniqueId.Add(toNode.UniqueId, toNode);
                                    // The clone is registered by UniqueId before its parent is
                                    // set; Dictionary.Add throws if that UniqueId is already
                                    // present.
                                    toNode.ParentUniqueId = fromNode.UniqueId;
                                }
                            }
                            // Order and label come from this arc, so when the same node instance
                            // is reached by several arcs, the last one processed sets them.
                            toNode.Order = definitionArc.Order;
                            toNode.DisplayLabel = GetDisplayLabel(toNode, definitionArc.PreferredLabel);

                            // Every node instance in this link with the parent's LabelId gets the
                            // child, so parent copies made by cloning all show the same children.
                            // toNode is excluded by key so it never becomes its own child here,
                            // and the Contains check keeps repeated arcs from adding the child
                            // twice.
                            var foundNodeIds = linkDefinitionLinkNodesByUniqueId.Where(p => p.Value.LabelId == fromNode.LabelId
                                && p.Key != toNode.UniqueId).Select(p => p.Key).ToList();

                            foreach (var foundNodeId in foundNodeIds)
                            {
                                // Make sure the child isn't there before adding
                                if (!(linkDefinitionLinkNodesByUniqueId[foundNodeId].Children.Contains(toNode)))
                                    linkDefinitionLinkNodesByUniqueId[foundNodeId].Children.Add(toNode);
                            }
                        }
                    }
                    else
                    {
                        Logger.WarnHigh(string.Format("Node is added to itself as child!!!{0}Definition Link Role: {1}{2}{3}",
                            Environment.NewLine, dLink.Role, Environment.NewLine, definitionArc));
                    }
                    // Nodes still without a label get the standard label role. Indexing by
                    // UniqueId assumes the node was registered by LoadDefinitionArcNodeTarget or
                    // by the clone step above.
                    if (string.IsNullOrEmpty(fromNode.DisplayLabel))
                    {
                        linkDefinitionLinkNodesByUniqueId[fromNode.UniqueId].DisplayLabel = GetDisplayLabel(fromNode, "http://www.xbrl.org/2003/role/label");
                    }

                    if (string.IsNullOrEmpty(toNode.DisplayLabel))
                    {
                        linkDefinitionLinkNodesByUniqueId[toNode.UniqueId].DisplayLabel = GetDisplayLabel(toNode, "http://www.xbrl.org/2003/role/label");
                    }

                    // Only arcs whose source is never a target in this link hang their From node
                    // under the role node, once per instance.
                    if (definitionArc.FromIsRoot && (!_rawHierarchyNodesByLabelId[dLink.Role].Children.Contains(fromNode)))
                    {
                        fromNode.ParentUniqueId = _rawHierarchyNodesByLabelId[dLink.Role].UniqueId;
                        _rawHierarchyNodesByLabelId[dLink.Role].Children.Add(fromNode);
                    }

                }
            }

            // These passes run over every node in the global dictionary, not only those under the
            // root, and after all links are built, so types and defaults set by any link are
            // visible.
            ProcessHyperCubeHierarchyForCorrectness(_rawHierarchyNodesByLabelId.Values.ToList());

            // Populate dimension default values
            PopulateDimensionDefaultValues(_rawHierarchyNodesByLabelId.Values.ToList());
        }

        /// <summary>
        /// Walks each node's subtree top-down and forces the children's types from their parent. A
        /// hypercube's non-dimension children become Dimension, a dimension's children become
        /// Domain, and a domain's or member's children become DomainMember; primary items and typed
        /// nodes leave their children as they are. Because a parent is retyped before its children
        /// are visited, one change cascades: an untyped child under a hypercube becomes Dimension,
        /// its children Domain, and theirs DomainMember.
        /// </summary>
        private void ProcessHyperCubeHierarchyForCorrectness(List<TaxonomyNode> list)
        {
            
            foreach (var node in list)
            {
                switch(node.DefinitionNodeType)
                {
                    case DefinitionNodeType.Hypercube:
                        // Explicit and typed dimensions are both left untouched under a hypercube.
                        foreach (var child in node.Children.Where(child => child.DefinitionNodeType != DefinitionNodeType.Dimension & child.DefinitionNodeType != DefinitionNodeType.TypedDimension))
                        {
                            child.DefinitionNodeType = DefinitionNodeType.Dimension;
                        }
                        break;
                    case DefinitionNodeType.Dimension:
                        foreach (var child in node.Children)
                        {
                            child.DefinitionNodeType = DefinitionNodeType.Domain;
                        }
                        break;
                    case DefinitionNodeType.DomainMember:
                    case DefinitionNodeType.Domain:
                        foreach (var child in node.Children)
                        {
                            child.DefinitionNodeType = DefinitionNodeType.DomainMember;
                        }
                        break;
                    case DefinitionNodeType.PrimaryItem:
                        break;
                    case DefinitionNodeType.TypedDomain:
                        break;
                    case DefinitionNodeType.TypedDimension:
                        break;
                }

                // Children are copied with ToList before recursing. A node reachable through
                // several parents, or present both in the dictionary and below another node, is
                // visited once per path.
                ProcessHyperCubeHierarchyForCorrectness(node.Children.ToList());
            }
        }

        /// <summary>
        /// Applies the register to each node and its subtree. The register is complete here because
        /// it is only filled while links are processed.
        /// </summary>
        private void PopulateDimensionDefaultValues(List<TaxonomyNode> list)
        {
            foreach (var node in list)
            {
                PopulateDimensionDefaultValuesForNode(node);
            }
        }

        /// <summary>
        /// Only nodes typed Dimension get a default, matched by Name. Typed dimensions, and
        /// dimensions whose Name has no default arc, keep Default unchanged.
        /// </summary>
        private void PopulateDimensionDefaultValuesForNode(TaxonomyNode taxonomyNode)
        {
            if (taxonomyNode.DefinitionNodeType == DefinitionNodeType.Dimension &&
                _globalDimensionToDefaultRegister.ContainsKey(taxonomyNode.Name))
            {
                taxonomyNode.Default = _globalDimensionToDefaultRegister[taxonomyNode.Name];
            }

            // The child list is copied before recursion.
            foreach (var childNode in taxonomyNode.Children.ToList())
            {
                PopulateDimensionDefaultValuesForNode(childNode);
            }
        }

        /// <summary>
        /// Rank is the number of distinct target roles used by the link's arcs plus the ranks of
        /// all links having those roles, recursively. Example: L1 targets R2, the R2 link targets
        /// R3, and R3 targets nothing, so rank(R3)=0, rank(R2)=1 and rank(L1)=2. The recursion
        /// keeps no visited set, so targetRole references must not form a cycle; several
        /// standard-role links matching one role each add their rank.
        /// </summary>
        private int DetermineDependencyRank(DefinitionLink link, IList<DefinitionLink> collatedDefinitionLinks)
        {
            var uniqueTargetRoles = MoreEnumerable.ToHashSet(link.Arcs
                .Where(arc => !string.IsNullOrEmpty(((DimensionExtensionDefinitionArc)arc).TargetRole))
                .Select(arc => ((DimensionExtensionDefinitionArc)arc).TargetRole));
            
            var rank = uniqueTargetRoles.Count;

            var depLinks = collatedDefinitionLinks
                .Where(depLink =>
                uniqueTargetRoles.Contains(depLink.Role)).ToList();

            if (depLinks.Any())
            {
                rank += depLinks.Sum(deplink => DetermineDependencyRank(deplink, collatedDefinitionLinks));
            }

            return rank;
        }

        /// <summary>
        /// Resolves a label id first among the link's processed locators by exact LabelId, then in
        /// the global dictionary, and returns null when neither has it. An
        /// InvalidOperationException raised during the locator search counts as not found, so the
        /// dictionary is tried next.
        /// </summary>
        private TaxonomyNode GetRawHierarchyNode(string key, DefinitionLink dLink)
        {
            // Check if the key can be found by label id search
            TaxonomyNode node;

            try
            {
                node = dLink.ProcessedLocators.FirstOrDefault(rawNode => rawNode.LabelId == key);
            }
            catch (InvalidOperationException)
            {
                node = null;
            }

            // If not found, hit the dictionary for it
            if ((node == null) && _rawHierarchyNodesByLabelId.ContainsKey(key))
            {
                return _rawHierarchyNodesByLabelId[key];
            }
            return node;
        }

        /// <summary>
        /// Sets node types and dimensional attributes from the arc's arcrole and may throw.
        /// Arcroles without a case leave both nodes unchanged.
        /// </summary>
        internal override void ProcessDefinitionArcRole(DefinitionArc definitionArc, ref TaxonomyNode fromNode, ref TaxonomyNode toNode)
        {
            var arc = (DimensionExtensionDefinitionArc)definitionArc;

            switch (arc.Arcrole)
            {
                // Non-dimensional arcroles are handled by the base processor.
                case DefinitionArcRole.GeneralToSpecial:
                case DefinitionArcRole.EssenceToAlias:
                case DefinitionArcRole.SimilarTuple:
                case DefinitionArcRole.RequiresElement:
                    base.ProcessDefinitionArcRole(definitionArc, ref fromNode, ref toNode);
                    break;
                // A has-hypercube arc makes the source a primary item and requires the target to
                // be in the hypercube substitution group; any other target throws
                // ArgumentException. The arc's closed and contextElement values are copied onto
                // the hypercube.
                case DefinitionArcRole.All:
                    fromNode.DefinitionNodeType = DefinitionNodeType.PrimaryItem;
                    if (toNode.SubstitutionGroup == SubstitutionGroupType.HyperCube)
                    {
                        toNode.ConjunctionType = HypercubeReferenceType.All;
                        toNode.DefinitionNodeType = DefinitionNodeType.Hypercube;
                        toNode.IsClosed = arc.IsClosed;
                        toNode.ContextElementType = arc.ContextElement;
                    }
                    else
                    {
                        throw new ArgumentException("definitionArc \"to\" node : " + toNode.LabelId + " is not a hypercube in a has-hypercube relationship");
                    }
                    break;
                // Same as the all case, but records NotAll as the conjunction.
                case DefinitionArcRole.NotAll:
                    fromNode.DefinitionNodeType = DefinitionNodeType.PrimaryItem;
                    if (toNode.SubstitutionGroup == SubstitutionGroupType.HyperCube)
                    {
                        toNode.ConjunctionType = HypercubeReferenceType.NotAll;
                        toNode.DefinitionNodeType = DefinitionNodeType.Hypercube;
                        toNode.IsClosed = arc.IsClosed;
                        toNode.ContextElementType = arc.ContextElement;
                    }
                    else
                    {
                        throw new ArgumentException("definitionArc \"to\" node : " + toNode.LabelId + " is not a hypercube in a has-hypercube relationship");
                    }
                    break;
                // Only the first default per dimension Name is kept, across all links. The value
                // is the default member's href id, which PopulateDimensionDefaultValuesForNode
                // later copies into Default.
                case DefinitionArcRole.DimensionToDefaultMember:
                    if (!_globalDimensionToDefaultRegister.ContainsKey(fromNode.Name))
                    {
                        _globalDimensionToDefaultRegister.Add(fromNode.Name, toNode.HrefId);
                    }
                    break;
                // A domain-member arc continues whichever hierarchy its source belongs to. From a
                // primary item or an untyped source, both ends become primary items; from anything
                // else, both become domain members. Example: a source already typed Domain is
                // retyped DomainMember together with its target.
                case DefinitionArcRole.DomainToMember:
                    if (fromNode.DefinitionNodeType == DefinitionNodeType.PrimaryItem || fromNode.DefinitionNodeType == DefinitionNodeType.NotSet)
                    {
                        fromNode.DefinitionNodeType = DefinitionNodeType.PrimaryItem;
                        toNode.DefinitionNodeType = DefinitionNodeType.PrimaryItem;
                    }
                    else
                    {
                        fromNode.DefinitionNodeType = DefinitionNodeType.DomainMember;
                        toNode.DefinitionNodeType = DefinitionNodeType.DomainMember;
                    }
                    toNode.IsUsable = arc.IsUsable;
                    break;
                // An explicit dimension types its target Domain and retypes that target's already
                // attached descendants. A typed dimension gets TypedDimension and TypedDomain
                // without touching children. In both cases usable is copied from the arc.
                case DefinitionArcRole.DimensionToDomain:
                    if (!fromNode.IsTypedDimension)
                    {
                        fromNode.DefinitionNodeType = DefinitionNodeType.Dimension;
                        toNode.DefinitionNodeType = DefinitionNodeType.Domain;
                        UpdateDefinitionNodeType(toNode.Children);
                    }
                    else
                    {
                        fromNode.DefinitionNodeType = DefinitionNodeType.TypedDimension;
                        toNode.DefinitionNodeType = DefinitionNodeType.TypedDomain;
                    }
                    toNode.IsUsable = arc.IsUsable;
                    break;
                // A typed dimension reached from a hypercube also gets a TypedDomain child built
                // from its typed-domain reference, once per arc processed.
                case DefinitionArcRole.HypercubeToDimension:
                    fromNode.DefinitionNodeType = DefinitionNodeType.Hypercube;
                    if (!toNode.IsTypedDimension)
                    {
                        toNode.DefinitionNodeType = DefinitionNodeType.Dimension;
                    }
                    else
                    {
                        toNode.DefinitionNodeType = DefinitionNodeType.TypedDimension;
                        ProcessTypedDimensionForDomainStructure( ref toNode );
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Leaves become DomainMember, and nodes with children become Domain, recursively. Example:
        /// a domain with leaf M1 and with M2 whose child is M3 gives M1 DomainMember, M2 Domain and
        /// M3 DomainMember. Only children attached at the time of the call are reached.
        /// </summary>
        private void UpdateDefinitionNodeType(ObservableCollection<TaxonomyNode> observableCollection)
        {
            foreach (var node in observableCollection.ToList())
            {
                if (node.Children.Count == 0)
                {
                    node.DefinitionNodeType = DefinitionNodeType.DomainMember;
                }
                else
                {
                    node.DefinitionNodeType = DefinitionNodeType.Domain;
                    UpdateDefinitionNodeType(node.Children);
                }
            }
        }

        /// <summary>
        /// Builds a TypedDomain child for a typed dimension from its TypedDomainReference, which
        /// must contain '#'. The part before '#' names the schema and the part after it is the
        /// element id.
        /// </summary>
        private void ProcessTypedDimensionForDomainStructure(ref TaxonomyNode toNode)
        {
            var relativeDirectoryPath = Path.GetDirectoryName(toNode.HrefFilename);
            var indexOfAnchor = toNode.TypedDomainReference.IndexOf('#');
            var filename = toNode.TypedDomainReference.Substring(0, indexOfAnchor);
            string key;

            // The schema key is resolved against the directory of the dimension's own href. For a
            // protocol href, a reference that already contains that directory is used as is;
            // otherwise it is joined to it as a URI. For a local href, a reference with a protocol
            // is kept, and a relative one becomes a full file path. The key must exist in
            // ReferenceDocuments, or the indexer below throws.
            if (UriHelper.DoesContainProtocol(toNode.HrefFilename))
            {
                key = (toNode.TypedDomainReference.Contains(UriHelper.NormalizeSlashes(relativeDirectoryPath)))
                    ? filename : UriHelper.GetFullUriPath(relativeDirectoryPath, filename);
            }
            else
            {
                key = UriHelper.DoesContainProtocol(toNode.TypedDomainReference) ? 
                    filename : Path.GetFullPath(Path.Combine(relativeDirectoryPath, filename));
            }
            var typedDomainId = toNode.TypedDomainReference.Substring(indexOfAnchor + 1);
            // The node name is the element's name attribute prefixed with the alias of the
            // schema's target namespace; the name and id attributes are required.
            var xlinkNode = GetLinkedElement(key, typedDomainId);
            var ns = _taxonomy.ReferenceDocuments[key].TargetNamespace;
            var name = xlinkNode.Attribute("name").Value;
            var nodeName = ns.Alias + ":" + name;
            var id = xlinkNode.Attribute("id").Value;
            var type = xlinkNode.Attribute("type") != null ? xlinkNode.Attribute("type").Value : string.Empty;

            // A declared type without a prefix gets the alias of the referenced namespace whose
            // Uri equals the element's XML namespace, and stays unprefixed if none matches.
            // Without a type attribute, an inline simpleType supplies its base type; with neither,
            // the type is xbrli:stringItemType.
            if (!string.IsNullOrEmpty(type))
            {
                if (!type.Contains(":"))
                {
                    var refAlias = _taxonomy.ReferencedNamespaces.Where(ns1 => (XNamespace)ns1.Uri == xlinkNode.Name.Namespace).Select
                                                (ns2 => ns2.Alias).FirstOrDefault();

                    if (refAlias != null)
                    {
                        type = refAlias + ":" + type;
                    }
                }
            }
            else
            {
                var typeNode = xlinkNode.Element(XNameHelper.GetXName(Namespaces.Xsd, "simpleType"));
                if (typeNode != null)
                {
                    var baseTaxonomyElement = TaxonomyElementProcessor.GetXbrlCustomTypeFromXElement(
                        _taxonomy.ReferencedNamespaces.FirstOrDefault(
                            ns1 => (XNamespace) ns1.Uri == xlinkNode.Name.Namespace), typeNode, null, null);
                    type = baseTaxonomyElement.BaseType;
                }
                else
                {
                    type = "xbrli:stringItemType";
                }
            }
            // The qualified XSD type is mapped to the type name stored on the node.
            type = XNameHelper.GetPOCOTypeForXsdType(type, _taxonomy);

            // The display label falls back to the bare element name, and ParentUniqueId points at
            // the dimension the node is added to.
            var typedDimensionNode = new TaxonomyNode
            {
                Id = id,
                Name = nodeName,
                Type = type,
                DisplayLabel = name,
                DefinitionNodeType = DefinitionNodeType.TypedDomain,
                ParentUniqueId = toNode.UniqueId
            };

            toNode.Children.Add(typedDimensionNode);
        }

        /// <summary>
        /// Returns the node instance an arc endpoint refers to in this link. It reuses the link's
        /// node for a LabelId when one exists, and otherwise fetches or clones the raw node. It
        /// then registers the node in both per-link dictionaries and in the link's processed
        /// locators. A label that resolves nowhere leads to a NullReferenceException, which is why
        /// the caller checks resolution first.
        /// </summary>
        internal override TaxonomyNode LoadDefinitionArcNodeTarget(DefinitionArcNodeTargetType definitionArcNodeTargetType, DefinitionArc arc,
                                                                    ref Dictionary<string, TaxonomyNode> definitionLinkNodesByLabelId,
                                                                    ref Dictionary<string, TaxonomyNode> definitionLinkNodesByUniqueId, DefinitionLink dLink)
        {
            var definitionArc = (DimensionExtensionDefinitionArc) arc;
            TaxonomyNode definitionTargetTaxonomyNode = null;
            switch (definitionArcNodeTargetType)
            {
                case DefinitionArcNodeTargetType.From:
                    // A From label already used in this link maps to that same instance, so all
                    // arcs from it share one node.
                    if (ContainsLabelIdNode(ref definitionLinkNodesByLabelId, dLink, definitionArc.From))
                    {
                        definitionTargetTaxonomyNode = definitionLinkNodesByLabelId[definitionArc.From];
                    }
                    else
                    {
                        // Don't deep clone for hypercube declarations or hypercube dimensions
                        if (definitionArc.Arcrole == DefinitionArcRole.All ||
                            definitionArc.Arcrole == DefinitionArcRole.NotAll ||
                            definitionArc.Arcrole == DefinitionArcRole.HypercubeToDimension)
                        {
                            definitionTargetTaxonomyNode = GetRawHierarchyNode(definitionArc.From, dLink).Clone(false, false);
                        }
                        else
                        {
                            // Other arcroles use the raw node instance itself, so type changes
                            // made through it are seen wherever that instance is used.
                            definitionTargetTaxonomyNode = GetRawHierarchyNode(definitionArc.From, dLink);
                        }

                        if (!definitionLinkNodesByLabelId.ContainsKey(definitionTargetTaxonomyNode.LabelId))
                            definitionLinkNodesByLabelId.Add(definitionTargetTaxonomyNode.LabelId, definitionTargetTaxonomyNode);
                        if (!definitionLinkNodesByUniqueId.ContainsKey(definitionTargetTaxonomyNode.UniqueId))
                            definitionLinkNodesByUniqueId.Add(definitionTargetTaxonomyNode.UniqueId, definitionTargetTaxonomyNode);
                    }
                    // At this point we need to add it to the processed locators so that we can check for circular references
                    if (definitionTargetTaxonomyNode != null && !dLink.ProcessedLocators.Contains(definitionTargetTaxonomyNode))
                    {
                        dLink.ProcessedLocators.Add(definitionTargetTaxonomyNode);
                    }
                    break;
                case DefinitionArcNodeTargetType.To:
                    var toLabelId = definitionArc.To;
                    // With a targetRole, the target is taken from the target role's already built
                    // tree. The first node with the same Id found depth-first below the role node
                    // is cloned, which relies on the rank ordering. If nothing matches, the normal
                    // lookup below is used.
                    if (!string.IsNullOrEmpty(definitionArc.TargetRole))
                    {
                        // get the appropriate definition link
                        var roleTargetObject = GetRawHierarchyNode(definitionArc.TargetRole, dLink);
                        var targetObject = GetRawHierarchyNode(arc.To, dLink);

                        TaxonomyNode childNode = null;
                        childNode = FindChildNodeById(roleTargetObject, targetObject.Id);

                        if (childNode != null)
                        {
                            definitionTargetTaxonomyNode = childNode.Clone(true, false);
                        }
                        if (definitionTargetTaxonomyNode != null)
                        {
                            // Remove followed by Add moves the clone to the end of
                            // ProcessedLocators, replacing an entry equal to it if there is one.
                            dLink.ProcessedLocators.Remove(definitionTargetTaxonomyNode);
                            dLink.ProcessedLocators.Add(definitionTargetTaxonomyNode);
                        }

                    }
                    
                    // Without a target-role match, a label already used in this link is reused;
                    // otherwise the raw node is cloned so that the same href can appear under
                    // several parents.
                    if (definitionTargetTaxonomyNode == null)
                    {
                        if (ContainsLabelIdNode(ref definitionLinkNodesByLabelId, dLink, toLabelId))
                        {
                            definitionTargetTaxonomyNode = definitionLinkNodesByLabelId[toLabelId];
                        }
                        else if (definitionArc.Arcrole == DefinitionArcRole.All ||
                                 definitionArc.Arcrole == DefinitionArcRole.NotAll)
                        {
                            // Clone the node so that we can have the same href in multiple places
                            definitionTargetTaxonomyNode = GetRawHierarchyNode(toLabelId, dLink).Clone(false, false);
                        }
                        else
                        {
                            // Clone the node so that we can have the same href in multiple places
                            definitionTargetTaxonomyNode = GetRawHierarchyNode(toLabelId, dLink).Clone(true, false);
                        }
                    }

                    // The first registration per LabelId and per UniqueId wins.
                    if (!definitionLinkNodesByLabelId.ContainsKey(definitionTargetTaxonomyNode.LabelId))
                        definitionLinkNodesByLabelId.Add(definitionTargetTaxonomyNode.LabelId, definitionTargetTaxonomyNode);

                    
                    if (!definitionLinkNodesByUniqueId.ContainsKey(definitionTargetTaxonomyNode.UniqueId))
                        definitionLinkNodesByUniqueId.Add(definitionTargetTaxonomyNode.UniqueId, definitionTargetTaxonomyNode);
                    
                    // At this point we need to add it to the processed locators so that we can check for circular references
                    if (definitionTargetTaxonomyNode != null && !dLink.ProcessedLocators.Contains(definitionTargetTaxonomyNode))
                    {
                        dLink.ProcessedLocators.Add(definitionTargetTaxonomyNode);
                    }
                    break;
                default:
                    break;
            }
            return definitionTargetTaxonomyNode;
        }

        /// <summary>
        /// Searches the direct children first, then each child's subtree in order, and returns the
        /// first node whose Id matches, or null; the starting node itself is not compared. Select
        /// is lazy, so the search stops at the first hit.
        /// </summary>
        private TaxonomyNode FindChildNodeById(TaxonomyNode node, string nodeId)
        {
            TaxonomyNode foundNode = null;
            var directChildNode = node.Children.FirstOrDefault(child => child.Id == nodeId);

            if (directChildNode == null)
            {
                foreach (var childNode in node.Children.Select(child => FindChildNodeById(child, nodeId)).Where(foundValue => foundValue != null))
                {
                    foundNode = childNode;
                    break;
                }
            }
            else
            {
                foundNode = directChildNode;
            }

            return foundNode;
        }

        /// <summary>
        /// Reports whether labelId is already a key of the per-link dictionary.
        /// </summary>
        private static bool ContainsLabelIdNode(ref Dictionary<string, TaxonomyNode> definitionLinkNodesById, DefinitionLink dLink, string labelId)
        {
            return definitionLinkNodesById.ContainsKey(labelId);
        }
    }
}
