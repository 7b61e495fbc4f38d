/*
 * Builds a taxonomy's presentation tree from its presentation linkbase documents and stores it on
 * the taxonomy. Process runs two passes in a fixed order. GetReferencedNodes first fills the
 * shared _rawHierarchyNodes index with role nodes and locator nodes from every linkbase file.
 * ConstructPresentationHierarchy then reads that index to merge links by role, resolve arc labels,
 * drop prohibited arcs and attach nodes under per-role nodes. The role nodes hang under a
 * synthetic root, which becomes PresentationHierarchy, and second-pass indexer lookups throw if
 * the first pass has not indexed the keys they need.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TaxonomyData;
using Prism.Logging;
using System.Diagnostics;
using TaxonomyData.Enums;
using Common.Extensions;

namespace TaxonomyParser
{
    /// <summary>
    /// Works on the _taxonomy field and the locator, role and label helpers inherited from
    /// ProcessorBase; the index below is instance state, so both passes of one Process call share
    /// it.
    /// </summary>
    public class PresentationLinkBaseProcessor: ProcessorBase
    {
        /// <summary>
        /// Static, so every instance writes through the same logger.
        /// </summary>
        public static readonly ILoggerFacade Logger = new Common.Logging.NLogLogger();
        /// <summary>
        /// Synthetic top of the tree; its children are the role nodes of links whose role is not
        /// the default link role.
        /// </summary>
        private readonly TaxonomyNode _presentationRoot;
        /// <summary>
        /// Holds two kinds of keys: role nodes keyed by Id from roleRef and roleType elements, and
        /// locator nodes keyed by LabelId. The first node added for a key is kept and later ones
        /// with the same key are ignored.
        /// </summary>
        private readonly Dictionary<string, TaxonomyNode> _rawHierarchyNodes = new Dictionary<string, TaxonomyNode>();

        public PresentationLinkBaseProcessor(Taxonomy taxonomy) : base(taxonomy)
        {
            // The label comes from the entry schema file name, so a root schema path of
            // "dir/entry.xsd" gives "entry-XStat-Presentation".
            _presentationRoot = new TaxonomyNode
            {
                Id = "root",
                DisplayLabel = Path.GetFileNameWithoutExtension(_taxonomy.TaxonomyRootSchemaPath) + "-XStat-Presentation"
            };
        }

        public void Process()
        {
            //Get linkbase locator elements and schema role ref/type elements and add them to global index
            GetReferencedNodes();

            //Get direct pLink content and walk hierarchy of each arc starting at pLink roots
            ConstructPresentationHierarchy();

            // Assigned only after both passes finish, so if either pass throws,
            // PresentationHierarchy is left as it was.
            _taxonomy.PresentationHierarchy = _presentationRoot;
        }

        /// <summary>
        /// Works in three stages: collect one PresentationLink per role across all files, turn each
        /// link's raw arcs into LinkbaseArc objects minus prohibited ones, then build cloned nodes
        /// per link and wire parents and children.
        /// </summary>
        private void ConstructPresentationHierarchy()
        {
            // After the loop below this holds one entry per role, with the content of later links
            // of the same role merged into the first.
            List<PresentationLink> processedPresentationLinks = new List<PresentationLink>();

            foreach (string pLinkFileKey in _taxonomy.PresentationLinkBase.Keys)
            {
                XDocument pLinkDocument = _taxonomy.PresentationLinkBase[pLinkFileKey];
                string relativeDirectoryPath = Path.GetDirectoryName(pLinkFileKey);

                XElement linkbase = pLinkDocument.Element(XNameHelper.GetXName(Namespaces.link, "linkbase"));

                foreach (XElement rawLink in linkbase.Elements(XNameHelper.GetXName(Namespaces.link, "presentationLink")))
                {
                    // A presentationLink without an xlink:role attribute makes .Value throw here.
                    string roleId = rawLink.Attribute(XNameHelper.GetXName(Namespaces.xlink, "role")).Value;
                    IEnumerable<XElement> rawArcs = rawLink.Elements(XNameHelper.GetXName(Namespaces.link, "presentationArc"));
                    IEnumerable<XElement> rawLocators = rawLink.Elements(XNameHelper.GetXName(Namespaces.link, "loc"));

                    PresentationLink newLink = new PresentationLink
                    {
                        Role = roleId,
                        RawArcs = rawArcs.ToList(),
                        RawLocators = rawLocators.ToList()
                    };

                    // Each locator is parsed again only to get its LabelId, and the instance
                    // already stored in the index under that LabelId is what gets kept. Processed
                    // locators therefore are index entries, and the Contains checks and later
                    // LabelId lookups match against them.
                    foreach (TaxonomyNode processedLocator in newLink.RawLocators.Select(rawLoc => TryProcessXLinkLocator(relativeDirectoryPath, rawLoc)).Where(node => node != null && !newLink.ProcessedLocators.Contains(_rawHierarchyNodes[node.LabelId])))
                    {
                        newLink.ProcessedLocators.Add(_rawHierarchyNodes[processedLocator.LabelId]);
                    }

                        // The else branch finds the earlier link by Role with Single, so it relies
                        // on exactly one stored link having that role; Single throws otherwise.
                        if (!processedPresentationLinks.Contains(newLink))
                        {
                            processedPresentationLinks.Add(newLink);
                        }
                        else
                        {
                            // A link with the same role was already processed: merge this link's content into it
                            PresentationLink pLink = processedPresentationLinks.Single(link => link.Role == roleId);

                            // Raw arcs and locators are appended as they are, duplicates included,
                            // while processed locators are added only when not already present.
                            pLink.RawArcs.AddRange(newLink.RawArcs);
                            pLink.RawLocators.AddRange(newLink.RawLocators);

                            foreach(TaxonomyNode linkLocator in newLink.ProcessedLocators.Where(linkLocator => !pLink.ProcessedLocators.Contains(linkLocator)))
                            {
                                pLink.ProcessedLocators.Add(linkLocator);
                            }
                        }
                }
            }

            List<LinkbaseArc> locatorArcs = new List<LinkbaseArc>();

            foreach (PresentationLink presentationLink in processedPresentationLinks)
            {
                // Put publicly available pLink roots into taxonomy structure
                if (presentationLink.Role != "http://www.xbrl.org/2003/role/link" && !_presentationRoot.Children.Contains(_rawHierarchyNodes[presentationLink.Role]))
                {
                    // The role node is the same instance that later receives the link's root
                    // nodes, so children attached to it further down show up under the
                    // presentation root.
                    _presentationRoot.Children.Add(_rawHierarchyNodes[presentationLink.Role]);
                }

                List<XElement> rawArcs = presentationLink.RawArcs;
                // Raw xlink:to labels of this link, used to flag arcs whose source is never the
                // target of another arc in the same link.
                List<string> toNodes = rawArcs.Select(x => x.Attribute(XNameHelper.GetXName(Namespaces.xlink, "to")).Value).ToList();
                List<LinkbaseArc> presentationArcs = rawArcs.Select(arc =>
                {
                    String from = arc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "from")).Value;
                    String to = arc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "to")).Value;

                    // Ends are resolved to the LabelId of the first processed locator ending in
                    // "#" plus the arc label, for example from "Assets" matching a LabelId ending
                    // in "#Assets"; otherwise the raw label stays. Order is parsed with the
                    // invariant culture, priority with the current culture, and missing order,
                    // priority, use and preferredLabel default to 0, 0, "optional" and the
                    // standard label role.
                    return new LinkbaseArc()
                    {
                        From = presentationLink.ProcessedLocators.FirstOrDefault(l => l.LabelId.EndsWith("#" + from))?.LabelId ?? from,
                        To = presentationLink.ProcessedLocators.FirstOrDefault(l => l.LabelId.EndsWith("#" + to))?.LabelId ?? to,
                        Order = arc.Attribute("order") != null ? double.Parse(arc.Attribute("order").Value, CultureInfo.InvariantCulture) : 0,
                        PreferredLabel = arc.Attribute("preferredLabel")?.Value ?? "http://www.xbrl.org/2003/role/label",
                        FromIsRoot = !toNodes.Contains(from),
                        RoleId = presentationLink.Role,
                        Use = arc.Attribute("use")?.Value ?? "optional",
                        Priority = arc.Attribute("priority") != null ? int.Parse(arc.Attribute("priority").Value) : 0
                    };
                }).ToList();

                // Only arcs whose both ends resolved to a processed locator survive this join, so
                // unresolved arcs can never be found prohibited below. Hrefs are built as
                // "file#id" so that locators with different labels pointing at the same element
                // compare equal.
                var arcsWithHrefs = (from arc in presentationArcs
                                     join fromLocator in presentationLink.ProcessedLocators
                                         on arc.From equals fromLocator.LabelId

                                     join toLocator in presentationLink.ProcessedLocators
                                         on arc.To equals toLocator.LabelId

                                     select new
                                     {
                                         Arc = arc,
                                         FromHref = $"{fromLocator.HrefFilename}#{fromLocator.HrefId}",
                                         ToHref = $"{toLocator.HrefFilename}#{toLocator.HrefId}",
                                         arc.Use
                                     }).Distinct().ToList();

                // Self-join on the href pair picks every arc that shares both endpoints with a
                // prohibited arc, the prohibited one included. For example, an optional arc A and
                // a prohibited arc B both from Assets to Cash produce the pairs (A,B), (B,A) and
                // (B,B), so A and B are both removed.
                List<LinkbaseArc> prohibitedArcs = (from arc1 in arcsWithHrefs
                                                    join arc2 in arcsWithHrefs
                                                        on new
                                                        {
                                                            arc1.FromHref,
                                                            arc1.ToHref
                                                        } equals new
                                                        {
                                                            arc2.FromHref,
                                                            arc2.ToHref
                                                        }
                                                    where arc1.Use == "prohibited" || arc2.Use == "prohibited"
                                                    select arc1.Arc).Distinct().ToList();

                foreach (LinkbaseArc prohibitedArc in prohibitedArcs)
                {
                    presentationArcs.Remove(prohibitedArc);
                }

                // The link keeps only the surviving arcs, and the third stage below iterates
                // presentationLink.Arcs rather than the raw list.
                presentationLink.Arcs = presentationArcs;
                locatorArcs.AddRange(presentationArcs);
            }

            IEnumerable<string> fromLocators = locatorArcs.Select(x => x.From);
            IEnumerable<string> toLocators = locatorArcs.Select(x => x.To); // all the toLabel


            Dictionary<string, int> references = fromLocators.Union(toLocators).Distinct().ToDictionary(id => id, id => 0);

            foreach (LinkbaseArc arc in locatorArcs)
            {
                int toDepth = references[arc.To];
                int fromDepth = references[arc.From] + 1;
                if (fromDepth > toDepth)
                {
                    references[arc.To] = fromDepth;
                }
            }

            foreach (PresentationLink presentationLink in processedPresentationLinks)
            {
                // nodeMap maps an arc label to the node first created for it in this link;
                // taxonomyNodeMap holds every node created in this link by UniqueId, including
                // extra copies for labels that appear under more than one parent.
                Dictionary<string, TaxonomyNode> nodeMap = new Dictionary<string, TaxonomyNode>();
                Dictionary<string, TaxonomyNode> taxonomyNodeMap = new Dictionary<string, TaxonomyNode>();

                foreach (LinkbaseArc arc in presentationLink.Arcs)
                {
                    // Set when either end is missing from the index but is found through a locator
                    // Id. Each end is looked up by Id below only when it is missing from the index.
                    bool useIdAsKey = false;
                    // Cleared when either end can be found neither in the index nor through a
                    // locator Id, and the arc is then skipped after the warnings.
                    bool allGood = true;
                    if (!_rawHierarchyNodes.ContainsKey(arc.From))
                    {
                        // The Id lookup returns null when no processed locator of this link has
                        // that Id or when no indexed node shares that locator's LabelId.
                        if (GetRawHierarchyNode(arc.From, true, presentationLink) == null)
                        {
                            Logger.WarnLow("presentationLink " + presentationLink.Role + " : Missing \"from\" presentationArc target element : " + arc.From);
                            allGood = false;
                        }
                        else
                        {
                            useIdAsKey = true;
                        }
                    }

                    if (!_rawHierarchyNodes.ContainsKey(arc.To))
                    {
                        if (GetRawHierarchyNode(arc.To, true, presentationLink) == null)
                        {
                            Logger.WarnLow("presentationLink " + presentationLink.Role + " : Missing \"to\" presentationArc target element : " + arc.To);
                            allGood = false;
                        }
                        else
                        {
                            useIdAsKey = true;
                        }
                    }

                    if (allGood)
                    {
                        // Each end is taken from nodeMap when this link already created it, so
                        // repeated labels reuse one node; otherwise it is fetched from the index
                        // and Clone is called on it.
                        TaxonomyNode fromNode = null;
                        TaxonomyNode toNode = null;

                        if (nodeMap.ContainsKey(arc.From))
                        {
                            fromNode = nodeMap[arc.From];
                        }
                        else
                        {
                            // The Id path is chosen only for an end missing from the index, since
                            // useIdAsKey may have been set by the other end.
                            fromNode = GetRawHierarchyNode(arc.From, useIdAsKey && !_rawHierarchyNodes.ContainsKey(arc.From), presentationLink).Clone();
                            nodeMap.Add(arc.From, fromNode);

                            // The UniqueId check keeps a second label that clones to a node with
                            // an existing UniqueId from making Add throw.
                            if (!taxonomyNodeMap.Keys.Contains(fromNode.UniqueId))
                                taxonomyNodeMap.Add(fromNode.UniqueId, fromNode);
                        }

                        if (nodeMap.ContainsKey(arc.To))
                        {
                            toNode = nodeMap[arc.To];
                        }
                        else
                        {
                            toNode = GetRawHierarchyNode(arc.To, useIdAsKey && !_rawHierarchyNodes.ContainsKey(arc.To), presentationLink).Clone();
                            nodeMap.Add(arc.To, toNode);

                            if (!taxonomyNodeMap.Keys.Contains(toNode.UniqueId))
                                taxonomyNodeMap.Add(toNode.UniqueId, toNode);
                        }

                        // The first arc into a node sets its parent. A later arc into the same
                        // label, meaning the same element under a second parent, gets a fresh copy
                        // so the first placement keeps its parent and order.
                        if (string.IsNullOrEmpty(toNode.ParentUniqueId))
                        {
                            toNode.ParentUniqueId = fromNode.UniqueId;
                        }
                        else
                        {
                            // creation of a new node avoids propagation of values like Order and parent UniqueId, which comes along with
                            // reused node
                            toNode = toNode.Clone(true, false);
                            // Add throws if the copy's UniqueId already exists in this link's map.
                            // nodeMap still points at the first node, so later arcs from this
                            // label find the copy only through the loop further down.
                            taxonomyNodeMap.Add(toNode.UniqueId, toNode);

                            if (toNode.ParentUniqueId != fromNode.UniqueId)
                                toNode.ParentUniqueId = fromNode.UniqueId;
                        }

                        // Order, labels and roles come from the arc, so each placement of an
                        // element can show a different label; for example a totalLabel arc gives
                        // LabelRole.Total.
                        toNode.Order = arc.Order;
                        toNode.DisplayLabel = GetDisplayLabel(toNode, arc.PreferredLabel);
                        toNode.LabelType = GetPeriodRoleFromPreferredLabel(arc.PreferredLabel);
                        toNode.LabelRole = GetLabelRoleFromPreferredLabel(arc.PreferredLabel);

                        // The standard label is looked up separately only when the arc asks for
                        // another label role, so it can be shown next to the chosen label.
                        if (toNode.LabelRole != LabelRole.Standard)
                        {
                            toNode.StandardLabel = GetDisplayLabel(toNode, "http://www.xbrl.org/2003/role/label");

                            if (String.IsNullOrEmpty(toNode.StandardLabel))
                            {
                                Logger.Info($"Standard label was not found for '{toNode.Name}' taxonomy node");
                            }
                        }

                        toNode.DocumentationLabel = GetDisplayLabel(toNode, "http://www.xbrl.org/2003/role/documentation");

                        if (String.IsNullOrEmpty(toNode.DocumentationLabel))
                        {
                            Logger.Info($"Documentation label was not found for '{toNode.Name}' taxonomy node");
                        }

                        // Documentation text is dropped when it only repeats the standard label,
                        // or repeats the display label when the display label is the standard one.
                        if ((string.Equals(toNode.DocumentationLabel, toNode.StandardLabel, StringComparison.InvariantCulture)) ||
                            (toNode.LabelRole == LabelRole.Standard && string.Equals(toNode.DocumentationLabel, toNode.DisplayLabel, StringComparison.InvariantCulture)))
                        {
                            toNode.DocumentationLabel = string.Empty;
                        }

                        // StandardLabel is kept only when it differs from the label actually
                        // displayed.
                        if (string.Equals(toNode.StandardLabel, toNode.DisplayLabel, StringComparison.InvariantCulture))
                        {
                            toNode.StandardLabel = string.Empty;
                        }

                        // adjust parent of all dependent nodes
                        foreach (TaxonomyNode node in taxonomyNodeMap.Values)
                        {
                            // Every node of this link whose Id or LabelId equals the arc source
                            // gets the child. For example, if element X was placed twice under two
                            // parents, an arc from X adds its child to both copies.
                            if (node.Id == arc.From || node.LabelId == arc.From)
                            {
                                if (!node.Children.Contains(toNode))
                                {
                                    node.Children.Add(toNode);
                                }
                            }
                        }

                        // A node that never appears as an arc target in this link is a top-level
                        // entry of the link, so it is attached to the role node instead of to a
                        // parent node.
                        if (arc.FromIsRoot)
                        {
                            if (String.IsNullOrEmpty(nodeMap[arc.From].DisplayLabel))
                            {
                                nodeMap[arc.From].DisplayLabel = GetDisplayLabel(fromNode, "http://www.xbrl.org/2003/role/label");
                            }

                            // Root entries of the default link role are not attached to any role
                            // node, and that role's node is not put under the presentation root
                            // either.
                            if (presentationLink.Role != "http://www.xbrl.org/2003/role/link" && !_rawHierarchyNodes[presentationLink.Role].Children.Contains(nodeMap[arc.From]))
                                _rawHierarchyNodes[presentationLink.Role].Children.Add(nodeMap[arc.From]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the period start and end label roles carry a period role; every other preferred
        /// label gives NotApplicable.
        /// </summary>
        private static PeriodRole GetPeriodRoleFromPreferredLabel(string preferredLabel)
        {
            switch (preferredLabel)
            {
                case "http://www.xbrl.org/2003/role/periodStartLabel":
                    return PeriodRole.StartDate;
                case "http://www.xbrl.org/2003/role/periodEndLabel":
                    return PeriodRole.EndDate;
                default:
                    return PeriodRole.NotApplicable;
            }
        }

        /// <summary>
        /// Maps the nine known label role URIs to LabelRole values; any other URI, including custom
        /// roles, gives Other.
        /// </summary>
        private static LabelRole GetLabelRoleFromPreferredLabel(string preferredLabel)
        {
            switch (preferredLabel)
            {
                case "http://www.xbrl.org/2003/role/label":
                    return LabelRole.Standard;
                case "http://www.xbrl.org/2009/role/negatedLabel":
                    return LabelRole.NegatedStandard;
                case "http://www.xbrl.org/2003/role/terseLabel":
                    return LabelRole.ShortStandard;
                case "http://www.xbrl.org/2009/role/negatedTerseLabel":
                    return LabelRole.NegatedShortStandard;
                case "http://www.xbrl.org/2003/role/periodStartLabel":
                    return LabelRole.PeriodStart;
                case "http://www.xbrl.org/2003/role/periodEndLabel":
                    return LabelRole.PeriodEnd;
                case "http://www.xbrl.org/2009/role/netLabel":
                    return LabelRole.Net;
                case "http://www.xbrl.org/2003/role/totalLabel":
                    return LabelRole.Total;
                case "http://www.xbrl.org/2009/role/negatedTotalLabel":
                    return LabelRole.NegatedTotal;
                default:
                    return LabelRole.Other;
            }
        }

        /// <summary>
        /// Gets a TaxonomyNode from _rawHierarchyNodes. If _rawHierarchyNodes does not contain <paramref name="key"/>, we
        /// check if a PresentationLink contains a locator for <paramref name="key"/>.
        /// If pLink does not contain locator, a null value is returned.
        /// </summary>
        /// <param name="key">Lookup key</param>
        /// <param name="useIdAsLookupKey">Is a TaxonomyNode.Id value as <paramref name="key"/> </param>
        /// <param name="pLink"></param>
        /// <returns></returns>
        private TaxonomyNode GetRawHierarchyNode(string key, bool useIdAsLookupKey, PresentationLink pLink)
        {
            // Stays null when the Id path finds no locator or no indexed node with the same
            // LabelId.
            TaxonomyNode rawNode = null;

            if (useIdAsLookupKey)
            {
                try
                {
                    // Get the locator with given ID
                    TaxonomyNode locatorNode = pLink.ProcessedLocators.FirstOrDefault(locator => locator.Id == key);

                    // Get the entry in taxonomy that wraps the above locator
                    if (locatorNode != null)
                        rawNode = _rawHierarchyNodes.Values.FirstOrDefault(node => node.LabelId == locatorNode.LabelId);
                }
                catch (InvalidOperationException)
                {
                    rawNode = null;
                }

            }
            else
            {
                // The indexer throws KeyNotFoundException on a missing key, so callers take this
                // path only after ContainsKey has confirmed the key.
                rawNode = _rawHierarchyNodes[key];
            }

            return rawNode;
        }

        /// <summary>
        /// Must run before ConstructPresentationHierarchy, which looks role nodes up by role and
        /// locator nodes by LabelId in the index filled here. Every file is visited once, taking
        /// roleRef, then roleType, then loc elements of its presentation links.
        /// </summary>
        private void GetReferencedNodes()
        {
            foreach (string linkbaseFileName in _taxonomy.PresentationLinkBase.Keys)
            {
                // relative paths are used by XLink:href element evaluator methods to provide complete absolute paths for the linkbase file
                string relativeDirectoryPath = Path.GetDirectoryName(linkbaseFileName);

                XDocument document = _taxonomy.PresentationLinkBase[linkbaseFileName];
                XElement linkbase = document.Element(XNameHelper.GetXName(Namespaces.link, "linkbase"));

                foreach (XElement rawRoleRef in linkbase.Elements(XNameHelper.GetXName(Namespaces.link, "roleRef")))
                {
                    // A roleRef that yields no node is only logged, and the file is still
                    // processed.
                    TaxonomyNode refRawNode = TryProcessXLinkRoleRef(relativeDirectoryPath, rawRoleRef);

                    if (refRawNode != null)
                    {
                        if (!_rawHierarchyNodes.ContainsKey(refRawNode.Id))
                            _rawHierarchyNodes.Add(refRawNode.Id, refRawNode);
                    }
                    else
                    {
                        Logger.WarnLow("No node for roleref found : " + rawRoleRef.ToString(SaveOptions.None));
                    }
                }

                foreach (TaxonomyNode refRawNode in linkbase.Elements(XNameHelper.GetXName(Namespaces.link, "roleType")).Select(rt => TryProcessXLinkRoleType(relativeDirectoryPath, rt, null)))
                {
                    if (refRawNode != null)
                    {
                        if (!_rawHierarchyNodes.ContainsKey(refRawNode.Id))
                            _rawHierarchyNodes.Add(refRawNode.Id, refRawNode);
                    }
                    else
                    {
                        // A roleType that yields no node stops the whole pass with an exception
                        // instead of a warning.
                        throw new ArgumentException("No node for roleType found");
                    }
                }

                foreach (XElement presentationLink in linkbase.Elements(XNameHelper.GetXName(Namespaces.link, "presentationLink")))
                {
                    // process all labels into raw hierarchy nodes
                    // Locators are always looked at from the perspective of the xlink:presentationLink
                    // http://www.xbrl.org/Specification/xlink-semantics/REC-2003-12-31/xlink-semantics-REC-2003-12-31+corrected-errata-2012-01-25.html

                    foreach (XElement locElement in presentationLink.Elements(XNameHelper.GetXName(Namespaces.link, "loc")))
                    {
                        TaxonomyNode refRawNode = TryProcessXLinkLocator(relativeDirectoryPath, locElement);

                        // Locators are keyed by LabelId, so a locator with the same LabelId in
                        // another file reuses the first node instead of adding a second.
                        if (refRawNode != null && !_rawHierarchyNodes.ContainsKey(refRawNode.LabelId))
                            _rawHierarchyNodes.Add(refRawNode.LabelId, refRawNode);
                    }
                }
            }
        }
    }
}
