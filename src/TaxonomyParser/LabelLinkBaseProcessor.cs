/*
 * Fills taxonomy.LabelsResource with label text from each document in taxonomy.LabelLinkBase. It
 * collects label, locator and arc elements from both link:labelLink and gen:link containers, then
 * joins locator to arc to label through their xlink attributes. Each locator href is resolved to
 * an absolute path or URI, and the label is stored under a key made of that href, the role and the
 * language. GetLabel and GetDisplayLabel in ProcessorBase read these keys back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common.Extensions;
using Common.Helpers;
using TaxonomyData;

namespace TaxonomyParser
{
    public static class LabelLinkBaseProcessor
    {
        public static void ProcessLabelLinkbase(this Taxonomy taxonomy)
        {
            foreach (var filePath in taxonomy.LabelLinkBase.Keys)
            {
                // The document must contain a link:linkbase element, or the whole run stops with
                // an exception instead of skipping the file.
                var rootElement = taxonomy.LabelLinkBase[filePath].Element(XNameHelper.GetXName(Namespaces.link, "linkbase"));
                if (rootElement == null)
                {
                    throw new InvalidOperationException("Linkbase element should not be null");
                }

                // Elements from every container in one document go into these shared lists, so a
                // locator in one link can join an arc in another when their xlink labels match.
                var labels = new List<XElement>();
                var locators = new List<XElement>();
                var labelArcs = new List<XElement>();

                // Standard label links - this is most frequently used. It is used by IFRS taxonomy.
                foreach (var node in rootElement.Elements(XNameHelper.GetXName(Namespaces.link, "labelLink")))
                {
                    labels.AddRange(node.Elements(XNameHelper.GetXName(Namespaces.link, "label")));
                    locators.AddRange(node.Elements(XNameHelper.GetXName(Namespaces.link, "loc")));
                    labelArcs.AddRange(node.Elements(XNameHelper.GetXName(Namespaces.link, "labelArc")));
                }

                // Generic links - used in ESEF taxonomy.
                foreach (var node in rootElement.Elements(XNameHelper.GetXName(Namespaces.gen, "link")))
                {
                    labels.AddRange(node.Elements(XNameHelper.GetXName(Namespaces.label, "label")));
                    locators.AddRange(node.Elements(XNameHelper.GetXName(Namespaces.link, "loc")));
                    labelArcs.AddRange(node.Elements(XNameHelper.GetXName(Namespaces.gen, "arc")));
                }

                // Inner joins match loc xlink:label to arc xlink:from, and arc xlink:to to label
                // xlink:label. For example, loc "loc_1", arc from "loc_1" to "lab_1" and two
                // labels labelled "lab_1" yield two rows. A missing attribute on any joined
                // element throws when its .Value is read.
                var labelFiles = from loc in locators
                                 join labelArc in labelArcs on loc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "label")).Value equals labelArc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "from")).Value
                                 join label in labels on labelArc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "to")).Value equals label.Attribute(XNameHelper.GetXName(Namespaces.xlink, "label")).Value
                                 select new
                                 {
                                     // A missing role defaults to the standard label role and a
                                     // missing xml:lang to "en". A priority that is present must
                                     // be an integer, or int.Parse throws.
                                     RefLabel = label.Value,
                                     Id = loc.Attribute(XNameHelper.GetXName(Namespaces.xlink, "href")).Value, //*.xsd#id or en/??-lab-??.xml#label
                                     Role = label.Attribute(XNameHelper.GetXName(Namespaces.xlink, "role")) == null ? "http://www.xbrl.org/2003/role/label" : label.Attribute(XNameHelper.GetXName(Namespaces.xlink, "role")).Value,
                                     Language = label.Attribute(XNameHelper.GetXName(Namespaces.xml, "lang")) == null ? "en" : label.Attribute(XNameHelper.GetXName(Namespaces.xml, "lang")).Value,
                                     Use = labelArc.Attribute("use") == null ? "optional" : labelArc.Attribute("use").Value,
                                     Priority = labelArc.Attribute("priority") == null ? 0 : int.Parse(labelArc.Attribute("priority").Value)
                                 };

                var labelFolder = Path.GetDirectoryName(filePath);
                foreach (var labelFile in labelFiles)
                {
                    string fullPath;
                    // The file path includes a transport protocol like https: - only for testing (run locally).
                    // Or route is relative.
                    if (UriHelper.DoesContainProtocol(labelFolder) || UriHelper.DoesContainProtocol(labelFile.Id))
                    {
                        // An href that carries a protocol is used unchanged; otherwise it is
                        // resolved as a URI against the linkbase document's folder.
                        fullPath = UriHelper.DoesContainProtocol(labelFile.Id) ? labelFile.Id : UriHelper.GetFullUriPath(UriHelper.NormalizeSlashes(labelFolder), labelFile.Id);
                    }
                    else
                    {
                        // The href must contain '#', or Substring throws. The fragment keeps its
                        // '#', so folder C:\t and href "lab.xml#x" give C:\t\lab.xml#x.
                        var hrefIndex = labelFile.Id.IndexOf("#", System.StringComparison.Ordinal);
                        var path = labelFile.Id.Substring(0, hrefIndex);
                        var id = labelFile.Id.Substring(hrefIndex);
                        fullPath = Path.GetFullPath(Path.Combine(labelFolder, path)) + id;
                    }

                    var key = UriHelper.Decode(fullPath) + labelFile.Role + labelFile.Language;
                    // On a repeated key, within one document or across documents, the first label
                    // read is kept.
                    if (!taxonomy.LabelsResource.ContainsKey(key))
                    {
                        taxonomy.LabelsResource.Add(key, labelFile.RefLabel);
                    }
                }
            }
        }
    }
}
