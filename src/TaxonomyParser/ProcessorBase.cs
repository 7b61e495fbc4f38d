/*
 * Base class for linkbase processors that share one Taxonomy. It turns xlink locators and roleRefs
 * into TaxonomyNode objects. It resolves each href either as a URI (when a protocol is present) or
 * as a full file path. It then finds the target schema element or roleType in the taxonomy's
 * ReferenceDocuments, RawElementsByFile and RawRoleTypesByFile indexes, which are keyed "file#id".
 * Label text comes from LabelsResource, whose keys have the shape that ProcessLabelLinkbase
 * writes: href, then role, then language. Lookups fall back step by step to other roles, to
 * English, and finally to a substring scan over all keys.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common.Extensions;
using Common.Helpers;
using JetBrains.Annotations;
using Prism.Logging;
using TaxonomyData;
using TaxonomyData.Enums;

namespace TaxonomyParser
{
    public class ProcessorBase
    {
        /// <summary>
        /// One static logger is shared by every instance and derived processor.
        /// </summary>
        private static readonly ILoggerFacade Logger = new Common.Logging.NLogLogger();
        /// <summary>
        /// Internal, so derived processors and the rest of the assembly read and modify the same
        /// taxonomy.
        /// </summary>
        internal Taxonomy _taxonomy;

        public ProcessorBase([NotNull] Taxonomy taxonomy)
        {
            _taxonomy = taxonomy;
        }

        /// <summary>
        /// Creates a taxonomy node from the element that the locator refers to.
        /// </summary>
        internal TaxonomyNode TryProcessXLinkLocator(string relativeDirectoryPath, XElement locator)
        {
            // A locator without xlink:href throws here. The href must also contain '#', because
            // IndexOf returns -1 otherwise and Substring throws.
            var hrefValue = locator.Attribute(XNameHelper.GetXName(Namespaces.xlink, "href")).Value;

            var hrefIndex = hrefValue.IndexOf('#');
            var path = hrefValue.Substring(0, hrefIndex);

            string fullPath;

            // The path includes a transport protocol like https: - only for testing (run locally).
            // Or relative path is transport protocol like https:
            // Or relative path linkbase\ESMA\ESEF\presentation\rts\2018-01-09\r1.xml
            if (UriHelper.DoesContainProtocol(path) || UriHelper.DoesContainProtocol(relativeDirectoryPath))
            {
                // An absolute URI in the href wins; otherwise the path is resolved as a URI
                // against the directory.
                fullPath = UriHelper.DoesContainProtocol(path) ? path : UriHelper.GetFullUriPath(relativeDirectoryPath, path);
            }
            else
            {
                // GetFullPath collapses ".." segments, so the result matches the absolute file
                // keys used by ReferenceDocuments.
                fullPath = Path.GetFullPath(Path.Combine(relativeDirectoryPath, path));
            }

            // Takes the fragment after '#' without the '#' itself, then decodes it.
            var id = UriHelper.Decode(hrefValue.Substring(hrefIndex + 1));
            // Throws if the file or the "file#id" element is not indexed. Because that check runs
            // first, the ReferenceDocuments lookup on the next line cannot miss.
            var linkedElement = GetLinkedElement(fullPath, id);
            var nsReference = _taxonomy.ReferenceDocuments[fullPath].TargetNamespace;
            var label = GetLabelFromNode(linkedElement);

            if (string.IsNullOrEmpty(label))
            {
                // When the schema element has no xlink:label, the label is derived from the
                // locator. With id "ifrs-full_Assets", a locator label "Assets" is used as is,
                // while "loc_1" gives "ifrs-full_Assets#loc_1". A missing locator label gives
                // "ifrs-full_Assets#", because null concatenates as empty.
                var locatorValue = locator.Attribute(XNameHelper.GetXName(Namespaces.xlink, "label"))?.Value;
                // if the locator value is null or does not belong to the returned element id, treat locator value as erroneous element id
                label = locatorValue != null && id.EndsWith(locatorValue) ? locatorValue : id + "#" + locatorValue;
            }

            // Requires a name attribute and prefixes it with the referenced schema's namespace
            // alias, giving alias:name.
            var name = nsReference.Alias + ":" + linkedElement.Attribute("name").Value;
            var isAbstract = GetAbstractFromNode(linkedElement);
            var type = linkedElement.Attribute("type")?.Value ?? string.Empty;
            // Missing periodType or balance attributes become the text "NotApplicable" before the
            // enum conversion below.
            var periodType = linkedElement.Attribute(XNameHelper.GetXName(Namespaces.Xbrli, "periodType"))?.Value ?? "NotApplicable";
            var balance = linkedElement.Attribute(XNameHelper.GetXName(Namespaces.Xbrli, "balance"))?.Value ?? "NotApplicable";
            // substitutionGroup is required; GetSubstitutionGroupType throws on any value it does
            // not list.
            var substitutionGroup = linkedElement.Attribute("substitutionGroup").Value;
            var typedDomainRef = linkedElement.Attribute(XNameHelper.GetXName(Namespaces.xbrldt, "typedDomainRef"));
            var isTypedDimension = typedDomainRef != null;
            var typedDomainReference = typedDomainRef?.Value ?? string.Empty;

            var concept = new TaxonomyNode
            {
                Id = linkedElement.Attribute("id").Value,
                LabelId = label,
                HrefId = id,
                HrefFilename = fullPath,
                IsAbstract = isAbstract,
                Type = type,
                PeriodType = EnumHelper.ToEnumUnsafely<PeriodType>(periodType),
                Balance = EnumHelper.ToEnumUnsafely<BalanceType>(balance),
                SubstitutionGroup = GetSubstitutionGroupType(substitutionGroup),
                IsTypedDimension = isTypedDimension,
                TypedDomainReference = typedDomainReference,
                Name = name
            };

            // For a tuple, the member sequence is read from its inline complexType, either under
            // complexContent/restriction or directly. A tuple with no inline complexType throws
            // when the next element is read from null.
            if (concept.SubstitutionGroup == SubstitutionGroupType.Tuple)
            {
                // Take tuple type from element definition.
                var xmlTypeElement = linkedElement.Element(XNameHelper.GetXName(Namespaces.Xsd, "complexType"));
                XElement sequence = null;
                if (xmlTypeElement.Element(XNameHelper.GetXName(Namespaces.Xsd, "complexContent")) != null)
                {
                    sequence = xmlTypeElement.Element(XNameHelper.GetXName(Namespaces.Xsd, "complexContent")).Element(XNameHelper.GetXName(Namespaces.Xsd, "restriction")).Element(XNameHelper.GetXName(Namespaces.Xsd, "sequence"));
                }
                else
                {
                    sequence = xmlTypeElement.Element(XNameHelper.GetXName(Namespaces.Xsd, "sequence"));
                }

                
                if (sequence != null)
                {
                    // Order is 1-based in document order, so three xsd:element children get 1, 2
                    // and 3.
                    var order = 0;
                    foreach (var element in sequence.Elements(XNameHelper.GetXName(Namespaces.Xsd, "element")))
                    {
                        order++;
                        var tupItemDefinition = new TupleItemDefinition { ItemName = element.Attribute("ref").Value, Order = order };
                        if (element.Attribute("minOccurs") != null)
                        {
                            tupItemDefinition.MinOccurs = int.Parse(element.Attribute("minOccurs").Value);
                        }

                        if (element.Attribute("maxOccurs") != null)
                        {
                            // "unbounded" maps to int.MaxValue; any other value must parse as an
                            // integer.
                            tupItemDefinition.MaxOccurs = element.Attribute("maxOccurs").Value != "unbounded" ?
                                int.Parse(element.Attribute("maxOccurs").Value) : int.MaxValue;
                        }

                        concept.TupleDefinition.Add(tupItemDefinition);
                    }
                }
                else
                {
                    // Without a sequence, the node is still returned with no tuple members; only a
                    // debug message is logged.
                    Logger.Debug($"The tuple : {concept.Name} has an invalid definition.\n {linkedElement}");
                }
            }

            // An item with no type attribute gets its type from the inline complexType instead.
            // The full definition is kept in OverriddenTypeDefinition.
            if (concept.SubstitutionGroup == SubstitutionGroupType.Item && string.IsNullOrEmpty(concept.Type))
            {
                // Take type definition from element and compare it later with the real one.
                var xmlTypeElement = linkedElement.Element(XNameHelper.GetXName(Namespaces.Xsd, "complexType"));
                var xbrlCustomType = TaxonomyElementProcessor.GetXbrlCustomTypeFromXElement(null, xmlTypeElement, null, _taxonomy);
                concept.Type = xbrlCustomType.TypeName;
                concept.OverriddenTypeDefinition = xbrlCustomType;
            }

            return concept;
        }

        internal SubstitutionGroupType GetSubstitutionGroupType(string substitutionGroup)
        {
            // Matching is exact and prefix-sensitive, so the same group written with another
            // namespace prefix throws.
            switch (substitutionGroup)
            {
                case "xbrli:item":
                    return SubstitutionGroupType.Item;
                case "xbrli:tuple":
                    return SubstitutionGroupType.Tuple;
                case "xbrldt:hypercubeItem":
                    return SubstitutionGroupType.HyperCube;
                case "xbrldt:dimensionItem":
                    return SubstitutionGroupType.Dimension;                
                default:
                    throw new InvalidOperationException("Unknown substitution group: " + substitutionGroup);
            }
        }

        internal string GetLabelFromNode(XElement xlinkNode)
        {
            // Returns an empty string rather than null when the attribute is absent, so callers
            // test with IsNullOrEmpty.
            return xlinkNode.Attribute(XNameHelper.GetXName(Namespaces.xlink, "label"))?.Value ?? string.Empty;
        }

        internal bool GetAbstractFromNode(XElement xlinkNode)
        {
            var attribute = xlinkNode.Attribute("abstract");
            // Only "true" in any letter case counts; "1", a missing attribute or any other value
            // gives false.
            return attribute != null && string.Equals(attribute.Value, "true", StringComparison.OrdinalIgnoreCase);
        }

        internal TaxonomyNode TryProcessXLinkRoleRef(string relativeDirectoryPath, XElement roleRef)
        {
            // The roleRef's href goes through the same resolution as locators. A missing href
            // throws, and an href without '#' makes Substring throw.
            var hrefAttribute = roleRef.Attribute(XNameHelper.GetXName(Namespaces.xlink, "href"));
            if (hrefAttribute == null)
            {
                throw new InvalidOperationException($"href attribute is null for roleRef: {roleRef.Value}");
            }

            var value = hrefAttribute.Value;

            var hrefIndex = value.IndexOf('#');
            var path = value.Substring(0, hrefIndex);

            string fullPath;

            // The path includes a transport protocol like https: - only for testing (run locally).
            // Or relative path is transport protocol like https:
            // Or relative path linkbase\ESMA\ESEF\presentation\rts\2018-01-09\r1.xml
            if (UriHelper.DoesContainProtocol(relativeDirectoryPath) || UriHelper.DoesContainProtocol(path))
            {
                fullPath = UriHelper.DoesContainProtocol(path) ? path : UriHelper.GetFullUriPath(relativeDirectoryPath, path);
            }
            else
            {
                fullPath = Path.GetFullPath(Path.Combine(relativeDirectoryPath, path));
            }

            var id = UriHelper.Decode(value.Substring(hrefIndex + 1));
            var roleType = TryGetLinkedRoleType(fullPath, id);
            if (roleType == null)
            {
                // An unknown file or roleType id yields null after a warning, so callers must
                // handle a missing root.
                return null;
            }

            // Passes the raw, unresolved href value on, because the label key in
            // TryProcessXLinkRoleType is built from it.
            return TryProcessXLinkRoleType(relativeDirectoryPath, roleType, value);
        }

        internal TaxonomyNode TryProcessXLinkRoleType(string relativeDirectoryPath, XElement roleType, string roleRefHrefAttributeValue)
        {
            var roleUri = roleType.Attribute("roleURI");
            if (roleUri != null)
            {
                // The label key combines the directory with the raw href, the 2008 label role and
                // the taxonomy language. A blank href gives an empty key.
                var labelKeyPath = !string.IsNullOrWhiteSpace(roleRefHrefAttributeValue) ?
                    Path.Combine(relativeDirectoryPath, roleRefHrefAttributeValue) + "http://www.xbrl.org/2008/role/label" + _taxonomy.LabelLanguage :
                    string.Empty;

                // Falls back from the linkbase label to the roleType's link:definition text, and
                // finally to the roleURI itself.
                var displayLabel =
                    _taxonomy.LabelsResource.TryGetValue(labelKeyPath) ??
                    roleType.Element(XNameHelper.GetXName(Namespaces.link, "definition"))?.Value ??
                    roleUri.Value;

                // A role becomes an abstract root node whose Id and LabelId are both the roleURI.
                var treeRootNode = new TaxonomyNode();
                treeRootNode.Id = roleUri.Value;
                treeRootNode.LabelId = roleUri.Value;
                treeRootNode.DisplayLabel = displayLabel;
                treeRootNode.IsAbstract = true;

                return treeRootNode;
            }

            // Without roleURI, only a warning is logged and null is returned.
            Logger.WarnLow("roleURI attribute is null");
            return null;
        }

        /// <summary>
        /// Finds the element inside the specified file.
        /// </summary>
        internal XElement GetLinkedElement(string hrefFilename, string hrefId)
        {
            // Example of key: IFRSID-Abstracts.xsd#Abstracts_TradeAndOtherCurrentReceivablesAbstract
            var key = $"{hrefFilename}#{hrefId}";
            // Both checks use the same "file#id" shape as the RawElementsByFile keys. A missing
            // file throws ArgumentException; a missing element throws NullReferenceException.
            if (!_taxonomy.ReferenceDocuments.ContainsKey(hrefFilename))
            {
                throw new ArgumentException("Taxonomy does not contain referenced file : " + hrefFilename);
            }

            if (!_taxonomy.RawElementsByFile.ContainsKey(key))
            {
                throw new NullReferenceException("Element with id " + hrefId + " could not be found in file " + hrefFilename + ".");
            }

            return _taxonomy.RawElementsByFile[key];
        }

        /// <summary>
        /// Finds the element inside the specified file.
        /// </summary>
        internal XElement TryGetLinkedRoleType(string hrefFilename, string hrefId)
        {
            // Example of key: ifrs-2003-03-31.xsd#r14109705
            var key = $"{hrefFilename}#{hrefId}";
            // Same lookup as GetLinkedElement, but each miss is logged and returns null instead of
            // throwing.
            if (!_taxonomy.ReferenceDocuments.ContainsKey(hrefFilename))
            {
                Logger.WarnLow("Taxonomy does not contain referenced file : " + hrefFilename);
                return null;
            }

            if (!_taxonomy.RawRoleTypesByFile.ContainsKey(key))
            {
                Logger.WarnLow("RoleType with id " + hrefId + " could not be found in file " + hrefFilename + ".");
                return null;
            }

            return _taxonomy.RawRoleTypesByFile[key];
        }

        internal string GetDisplayLabel(TaxonomyNode taxonomyNode, string labelRole)
        {
            // Lookups are tried from most to least specific, and the first hit wins. First comes
            // the requested role in the taxonomy language, then the standard label role in that
            // language. Next come the requested role and then the standard role in English, then a
            // substring scan. The last resort is the tail of the href id.
            var labelKeyPath = GetHrefId(taxonomyNode);

            // Used in ESMA
            // Example of key: IFRSET/ifrs_2018-03-16/taxonomy/2018-03-16/full_ifrs/labels/lab_ifrs-en_2018-03-16.xml#label_ifrs-full_BlocksOfTimeAxis_lang_en
            var key = labelKeyPath + labelRole + _taxonomy.LabelLanguage;
            if (_taxonomy.LabelsResource.ContainsKey(key))
            {
                return _taxonomy.LabelsResource[key];
            }

            // Used in ESMA
            // Example of key: ifrs-2003-11-01.xsd#r19630068http://www.xbrl.org/2003/role/labelen
            key = labelKeyPath + "http://www.xbrl.org/2003/role/label" + _taxonomy.LabelLanguage;
            if (_taxonomy.LabelsResource.ContainsKey(key))
            {
                return _taxonomy.LabelsResource[key];
            }

            // Used in ESMA
            // Example of key: xbrl_test\xbrl\2005-12-31\RestatementTaxonomy2006.xsd#r14026793http://www.xbrl.org/2003/role/labelen
            key = labelKeyPath + labelRole + "en";
            if (_taxonomy.LabelsResource.ContainsKey(key))
            {
                return _taxonomy.LabelsResource[key];
            }

            // Example of key: xbrl_test\xbrl\2005-12-31\RestatementTaxonomy2006.xsd#r14026793http://www.xbrl.org/2003/role/labelen
            key = labelKeyPath + "http://www.xbrl.org/2003/role/labelen";
            if (_taxonomy.LabelsResource.ContainsKey(key))
            {
                return _taxonomy.LabelsResource[key];
            }

            // The key .\ifrs-2003-11-01\full_ifrs\full_ifrs-cor_2003-11-01.xsd is HrefFilename + r19630068
            // where the .\ifrs-2003-11-01\full_ifrs\full_ifrs-cor_2003-11-01.xsd#r19630068
            // we need to reverses it.
            // http://www.xbrl.org/2003/role/lab keyword lab|r in the labelsResource
            var keyWithSlashes = UriHelper.ReplaceAllSlashesWithDoubleBackslashes(labelKeyPath.Substring(7));
            var searchKey = keyWithSlashes + labelRole + _taxonomy.LabelLanguage;
            // Scans every key on each call. A result is used only when exactly one key matches;
            // none or several fall through.
            var keysToCheck = _taxonomy.LabelsResource.Keys.Where(labelKey => labelKey.Contains(searchKey)).ToList();
            if (keysToCheck.Count == 1)
            {
                return _taxonomy.LabelsResource[keysToCheck.Single()];
            }

            // Returns the text after the last underscore, so "ifrs-full_Assets" gives "Assets". An
            // id with no underscore gives LastIndexOf -1, so Substring(0) returns the whole id.
            return taxonomyNode.HrefId.Substring(taxonomyNode.HrefId.LastIndexOf('_') + 1);
        }

        internal string GetLabel(TaxonomyNode taxonomyNode, string labelRole)
        {
            // Unlike GetDisplayLabel, this method never substitutes the standard label role. It
            // tries the taxonomy language then English, first by exact key and then by substring
            // scan, and returns an empty string when nothing matches.
            var labelKeyPath = GetHrefId(taxonomyNode);
            if (_taxonomy.LabelsResource.TryGetValue(labelKeyPath + labelRole + _taxonomy.LabelLanguage, out string label))
            {
                return label;
            }
          
            if (_taxonomy.LabelsResource.TryGetValue(labelKeyPath + labelRole + "en", out label))
            {
                return label;
            }

            // the key '.\integration\092-set-condensed-set-of-financial-statements\full_ifrs\full_ifrs-cor_2008-03-05.xsd' is HrefFilename + r19630068
            // where the '.\integration\092-set-condensed-set-of-financial-statements\full_ifrs\full_ifrs-cor_2008-03-05.xsd#r19630068'
            // we need to reverses it.
            // http://www.xbrl.org/2003/role/lab keyword lab|r in the labelsResource
            var keyWithSlashes = UriHelper.ReplaceAllSlashesWithDoubleBackslashes(labelKeyPath.Substring(7));
            var searchKey = keyWithSlashes + labelRole + _taxonomy.LabelLanguage;            
            var keysToCheck = _taxonomy.LabelsResource.Keys.Where(lk => lk.Contains(searchKey)).ToList();
            if (keysToCheck.Count == 1)
            {
                return _taxonomy.LabelsResource[keysToCheck.Single()];
            }

            // Try to take name in English if no label was found for the default language
            searchKey = keyWithSlashes + labelRole + "en";
            keysToCheck = _taxonomy.LabelsResource.Keys.Where(lk => lk.Contains(searchKey)).ToList();

            // Zero or several matches in English both end in an empty string, never an arbitrary
            // pick.
            return keysToCheck.Count == 1 ? _taxonomy.LabelsResource[keysToCheck.Single()] : string.Empty;
        }

        /// <summary>
        /// Builds the href of a node from its file name and id, joined by '#'.
        /// </summary>
        private static string GetHrefId(TaxonomyNode taxonomyNode)
        {
            // Produces the same "path#fragment" prefix that ProcessLabelLinkbase puts before the
            // role and language in LabelsResource keys.
            return taxonomyNode.HrefFilename + "#" + taxonomyNode.HrefId;
        }
    }
}
