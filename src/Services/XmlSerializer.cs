/*
 * Reads and writes the XML files behind taxonomies: taxonomy node trees, dimensional definitions,
 * custom and typed domain types, validation rules, countries, measures and currency symbols. The
 * stream overloads walk the input with an XmlTextReader and use XNode.ReadFrom to turn one subtree
 * at a time into an XElement. The path overloads parse the whole file into an XDocument first, and
 * both kinds pass elements to the same converters. Exported trees are built by
 * GetXElementFromTaxonomyNode or GetXElementForDefinitionTaxonomyNode. They are read back by
 * GetTaxonomyNodeFromXElement and by the ProcessDefinition chain, which runs from DefinitionItem
 * through primary items and hypercubes down to dimensions and domains. The only state held is the
 * injected collaborators, and each call builds a new result.
 */
namespace Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Common;
    using Common.Extensions;
    using Common.Helpers;
    using global::Data;
    using EnsureThat;
    using Prism.Logging;
    using Services.Serialization.Contracts;
    using Services.Serialization.Contracts.TaxonomyLoading;
    using SuccincT.Functional;
    using TaxonomyData;
    using TaxonomyData.Enums;
    using Validation.Contracts.DpmValidation;

    internal sealed partial class XmlSerializer : IXmlSerializer
    {
        /// <summary>
        /// Invoked once for every ValidationRule element parsed, nested ones included, so each rule
        /// gets its own instance from the factory.
        /// </summary>
        private readonly Func<IAuthorityValidationRule> _authorityValidationRuleFactory;
        /// <summary>
        /// Builds one rule for each DpmValidationRule element in LoadDpmValidationsXml.
        /// </summary>
        private readonly IDpmValidationRuleFactory _dpmValidationRuleFactory;
        /// <summary>
        /// Used in both directions: FromXElement when loading type declarations and overridden type
        /// definitions, and ToXElement when writing the Types export and node overrides.
        /// </summary>
        private readonly IXbrlCustomTypeSerializer _xbrlCustomTypeSerializer;
        /// <summary>
        /// Used only by LoadTaxonomyConfiguration.
        /// </summary>
        private readonly ITaxonomyLoadingService _taxonomyLoadingService;
        private readonly ITransformationRuleRegistryReader _transformationRuleRegistryReader;
        /// <summary>
        /// Parses each Measure element in LoadMeasures.
        /// </summary>
        private readonly IXbrlMeasureSerializer _xbrlMeasureSerializer;
        /// <summary>
        /// Receives entry and exit debug traces from the larger load and export methods.
        /// </summary>
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// Every dependency is checked with EnsureThat, which throws on null, so the members below
        /// use the fields without their own null checks.
        /// </summary>
        public XmlSerializer(Func<IAuthorityValidationRule> authorityValidationRuleFactory, IDpmValidationRuleFactory dpmValidationRuleFactory, IXbrlCustomTypeSerializer xbrlCustomTypeSerializer, ITaxonomyLoadingService taxonomyLoadingService, ITransformationRuleRegistryReader transformationRuleRegistryReader, IXbrlMeasureSerializer xbrlMeasureSerializer, ILoggerFacade logger)
        {
            Ensure.That(authorityValidationRuleFactory, "authorityValidationRuleFactory").IsNotNull();
            Ensure.That(dpmValidationRuleFactory, "dpmValidationRuleFactory").IsNotNull();
            Ensure.That(xbrlCustomTypeSerializer, "xbrlCustomTypeSerializer").IsNotNull();
            Ensure.That(taxonomyLoadingService, "taxonomyLoadingService").IsNotNull();
            Ensure.That(transformationRuleRegistryReader, "transformationRuleRegistryReader").IsNotNull();
            Ensure.That(xbrlMeasureSerializer, "xbrlMeasureSerializer").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();

            _authorityValidationRuleFactory = authorityValidationRuleFactory;
            _dpmValidationRuleFactory = dpmValidationRuleFactory;
            _xbrlCustomTypeSerializer = xbrlCustomTypeSerializer;
            _taxonomyLoadingService = taxonomyLoadingService;
            _transformationRuleRegistryReader = transformationRuleRegistryReader;
            _xbrlMeasureSerializer = xbrlMeasureSerializer;
            _logger = logger;
        }

        /// <summary>
        /// Passes the path through unchanged; the registry format is handled entirely by the
        /// injected reader.
        /// </summary>
        public XbrlTransformationRuleRegistry LoadTransformationRuleRegistry(string filePath)
        {
            return _transformationRuleRegistryReader.LoadTransformationRuleRegistry(filePath);
        }

        /// <summary>
        /// Stream version of the taxonomy loader. It reads the root taxonomyNode's id, name, type
        /// and namespace declarations straight from the reader. Those are read whatever the export
        /// type, and the root's labels are not read on this path. Child subtrees go through
        /// GetTaxonomyNodeFromXElement.
        /// </summary>
        public TaxonomyNode LoadGeneratedXml(ExportType exportType, Stream stream)
        {
            _logger.Debug($"Entering LoadGeneratedXml(ExportType={exportType}, Stream)");

            // If the stream holds no taxonomyNode element, this empty node is what comes back.
            TaxonomyNode returnValue = new TaxonomyNode();

            using (XmlReader reader = new XmlTextReader(stream))
            {
                // Skips the XML declaration, comments and whitespace, so the first check below
                // sees the root element.
                reader.MoveToContent();

                // Set after any node that is not the root taxonomyNode, so the next pass advances
                // the reader by one node.
                bool doRead = false;

                while (!(reader.EOF))
                {
                    // The reader is advanced only after a node that is not a taxonomyNode element,
                    // so a taxonomyNode found by MoveToContent is processed without being skipped.
                    if (doRead)
                    {
                        reader.Read();
                        doRead = false;
                    }

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "taxonomyNode")
                        {
                            doRead = false;
                            // GetAttribute returns null for a missing attribute. Id and Type may
                            // therefore stay null, while a missing name is turned into an empty
                            // string below.
                            returnValue.Id = reader.GetAttribute("id");
                            string name = reader.GetAttribute("name");
                            returnValue.Name = name == null ? string.Empty : name;
                            returnValue.Type = reader.GetAttribute("type");

                            // GetAttribute does not move the reader, so the first
                            // MoveToNextAttribute lands on the element's first attribute and the
                            // loop visits all of them.
                            while (reader.MoveToNextAttribute())
                            {
                                // Only namespace declarations are kept; Substring(6) strips the
                                // "xmlns:" prefix, so "xmlns:ifrs" gives alias "ifrs". A default
                                // "xmlns" attribute is five characters long and would make
                                // Substring throw.
                                if (reader.NamespaceURI == "http://www.w3.org/2000/xmlns/")
                                {
                                    returnValue.NamespaceReferences.Add(new NamespaceReference
                                    {
                                        Alias = reader.Name.Substring(6),
                                        Uri = reader.Value
                                    });
                                }
                            }

                            // This loop runs to the end of the stream, so once the root
                            // taxonomyNode is found everything after it is read here, and the
                            // outer loop ends because the reader reaches EOF.
                            while (reader.Read())
                            {
                                // Read descends into elements of any other name, so a taxonomyNode
                                // nested inside a non-taxonomyNode wrapper is also found here and
                                // added to the root's Children.
                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    // A loop rather than an if, because ReadFrom leaves the reader
                                    // on the node after the subtree. A sibling taxonomyNode
                                    // sitting there is handled at once; with an if, the next Read
                                    // would step past that sibling and lose it.
                                    while (reader.NodeType == XmlNodeType.Element && reader.Name == "taxonomyNode")
                                    {
                                        // ReadFrom consumes the whole child subtree and leaves the
                                        // reader on the node after it, so the enclosing Read loop
                                        // does not descend into nested taxonomyNode elements; they
                                        // are handled by the recursive XElement conversion
                                        // instead.
                                        XElement node = XNode.ReadFrom(reader) as XElement;

                                        // Children are built with withChildren true, so each
                                        // direct child brings its whole subtree.
                                        TaxonomyNode childNode = GetTaxonomyNodeFromXElement(node, exportType, true);
                                        // Children are added in document order, with no sorting on
                                        // load.
                                        returnValue.Children.Add(childNode);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other element before the root taxonomyNode is passed over one
                            // node at a time.
                            doRead = true;
                        }
                    }
                    else
                    {
                        doRead = true;
                    }
                }
            }

            // Forces a full collection after a large document has been read, so the memory held by
            // the parsed trees is released before returning.
            GC.GetTotalMemory(true);

            _logger.Debug("Exiting LoadGeneratedXml(ExportType=" + exportType.ToString() + ", Stream)");

            return returnValue;
        }

        /// <summary>
        /// File version of the taxonomy loader. Unlike the stream version, the root goes through
        /// GetTaxonomyNodeFromXElement, so the root's labels are read and exportType decides which
        /// of its attributes are read.
        /// </summary>
        public TaxonomyNode LoadGeneratedXml(ExportType exportType, string filePath)
        {
            _logger.Debug("Entering LoadGeneratedXml(ExportType, string)");

            // Each phase gets its own token, and the matching Stop call records how long that
            // phase took.
            string readPerfToken = PerformanceHelper.Start(
                $"xmlSerializer.LoadGeneratedXml({exportType.ToString()}) - Get XML document");
            XDocument xDocument;
            // StreamReader picks the encoding from a byte order mark, with UTF-8 as the default.
            // XDocument.Parse then works on the decoded string, so the encoding named in the XML
            // declaration has no effect here.
            using (StreamReader sr = new StreamReader(filePath))
            {
                xDocument = XDocument.Parse(sr.ReadToEnd());
            }
            PerformanceHelper.Stop(readPerfToken, "");

            string nodePerfToken = PerformanceHelper.Start(
                $"xmlSerializer.LoadGeneratedXml({exportType.ToString()}) - GetTaxonomyNodeForXElement");
            // Single() throws unless the document has exactly one top-level taxonomyNode element.
            TaxonomyNode returnValue =
                GetTaxonomyNodeFromXElement(xDocument.Elements("taxonomyNode").Single(), exportType);
            PerformanceHelper.Stop(nodePerfToken, "");

            string namespacesPerfToken = PerformanceHelper.Start(
                $"xmlSerializer.LoadGeneratedXml({exportType.ToString()}) - GetNamespaceReferencesForXElement");
            // Namespace references are read from the root element only; declarations on
            // descendants are ignored.
            returnValue.NamespaceReferences =
                GetNamespaceReferencesForXElement(xDocument.Elements("taxonomyNode").Single()).ToList();
            PerformanceHelper.Stop(namespacesPerfToken, "");

            _logger.Debug("Exiting LoadGeneratedXml(ExportType, string)");

            return returnValue;
        }

        /// <summary>
        /// Returns a list in attribute order. Callers turn it into a List again with ToList.
        /// </summary>
        private IEnumerable<NamespaceReference> GetNamespaceReferencesForXElement(XElement xElement)
        {
            List<NamespaceReference> returnValue = new List<NamespaceReference>();

            foreach (var item in xElement.Attributes())
            {
                // True for both prefixed xmlns:prefix declarations and the default xmlns
                // declaration. Ordinary attributes are skipped.
                if (item.IsNamespaceDeclaration)
                {
                    // For a prefixed declaration LocalName is the prefix itself, for example
                    // "ifrs" for xmlns:ifrs; a default declaration yields the alias "xmlns".
                    returnValue.Add(new NamespaceReference { Alias = item.Name.LocalName, Uri = item.Value });
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Single throws unless the file has exactly one top-level Definition element. Namespace
        /// references come from that element only.
        /// </summary>
        public DimensionalDefinition LoadDimensionDefinitionXml(string filePath)
        {
            _logger.Debug("Entering LoadDimensionDefinitionXml()");

            DimensionalDefinition returnValue = new DimensionalDefinition();

            XDocument xDocument;
            using (StreamReader sr = new StreamReader(filePath))
            {
                xDocument = XDocument.Parse(sr.ReadToEnd());
            }

            // Every DefinitionItem child is processed, as on the stream path, so one holding only
            // Dimension children still gives its dimensions without hypercube.
            ProcessDefinitionStructure(xDocument.Elements("Definition").Single(), ref returnValue);

            string perfToken = PerformanceHelper.Start(
                $"xmlSerializer.LoadDimensionDefinitionXml() - GetNamespaceReferencesForXElement");
            returnValue.NamespaceReferences =
                GetNamespaceReferencesForXElement(xDocument.Elements("Definition").Single()).ToList();
            PerformanceHelper.Stop(perfToken, "");

            _logger.Debug("Exiting LoadDimensionDefinitionXml()");

            return returnValue;
        }

        /// <summary>
        /// Stream version of the definition loader. If the root is not a Definition element, the
        /// attribute loop is skipped and no namespace references are collected. The structure pass
        /// still runs over the whole stream.
        /// </summary>
        public DimensionalDefinition LoadDimensionDefinitionXml(Stream stream)
        {
            _logger.Debug("Entering LoadDimensionDefinitionXml(Stream)");

            DimensionalDefinition returnValue = new DimensionalDefinition();

            using (XmlReader reader = new XmlTextReader(stream))
            {
                reader.MoveToContent();

                if (reader.Name == "Definition" && reader.NodeType == XmlNodeType.Element)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        // Same rule as the taxonomy stream reader: only prefixed declarations are
                        // expected, since Substring(6) drops "xmlns:" and a bare "xmlns" would
                        // throw.
                        if (reader.NamespaceURI == "http://www.w3.org/2000/xmlns/")
                        {
                            returnValue.NamespaceReferences.Add(new NamespaceReference
                            {
                                Alias = reader.Name.Substring(6),
                                Uri = reader.Value
                            });
                        }
                    }
                }

                // Called after the attribute loop, so the reader sits on the root's last attribute
                // and the first Read moves into the content.
                ProcessDefinitionStructure(reader, ref returnValue);
            }

            // Same forced collection as the taxonomy stream loader. It runs after the reader has
            // been disposed.
            GC.GetTotalMemory(true);

            _logger.Debug("Exiting LoadDimensionDefinitionXml(Stream)");

            return returnValue;
        }

        /// <summary>
        /// Keeps the presentation export in its normal form by passing false for the
        /// definition-as-presentation flag.
        /// </summary>
        public XDocument GetExportDataXDocument(Taxonomy taxonomy, ExportableData hierarchyType,
            ExportType exportType)
        {
            return GetExportDataXDocument(taxonomy, hierarchyType, exportType, false);
        }

        /// <summary>
        /// Builds a one-element document whose root depends on hierarchyType. The taxonomy's
        /// referenced namespaces are then declared on that root.
        /// </summary>
        public XDocument GetExportDataXDocument(Taxonomy taxonomy, ExportableData hierarchyType, ExportType exportType,
            bool useDefinitionAsPresentationHierarchy)
        {
            _logger.Debug("Entering GetHierarchyXDocument()");

            XDocument returnValue = new XDocument();

            XElement root = null;

            switch (hierarchyType)
            {
                case ExportableData.Presentation:
                    // With the flag set, the definition tree is written in the plain taxonomyNode
                    // format instead of the dimensional Definition format.
                    root = useDefinitionAsPresentationHierarchy
                        ? GetXElementFromTaxonomyNode(taxonomy.DefinitionHierarchy, true, exportType)
                        : GetXElementFromTaxonomyNode(taxonomy.PresentationHierarchy, true, exportType);
                    break;

                // The definition tree uses the dimensional builder, which names each element after
                // its node type and writes no labels other than "label".
                case ExportableData.Definition:
                    root = GetXElementForDefinitionTaxonomyNode(taxonomy.DefinitionHierarchy, true, exportType);
                    break;

                // The Types export ignores exportType and writes every custom type through the
                // custom type serializer.
                case ExportableData.Types:
                    root = ToTypesElement(taxonomy.Types.Values);
                    break;
            }

            // Taxonomy namespaces are added only when the prefix is not already declared on the
            // root, so a declaration written by the element builder is never duplicated or
            // overwritten.
            foreach (var item in taxonomy.ReferencedNamespaces)
            {
                // root is null when hierarchyType is none of the three handled cases, and this
                // line would then throw.
                if (root.Attribute(XNamespace.Xmlns + item.Alias) == null)
                {
                    root.Add(new XAttribute(XNamespace.Xmlns + item.Alias, item.Uri));
                }
            }

            // The root, with the namespace declarations added above, becomes the only top-level
            // element of the returned document.
            returnValue.Add(root);

            _logger.Debug("Exiting GetHierarchyXDocument()");

            return returnValue;
        }

        public IEnumerable<XbrlCustomType> LoadCustomTypes(string filePath)
        {
            // Need to use XML formatted in a specific way (e.g. all nodes in one namespace) because some
            // of our XML files will not have the correct formatting when saved in XBRL Express. First we
            // simply need to read the XML file with the parser, which ignores the namespace formatting.
            return LoadCustomTypes(XmlFileHelper.LoadForPathNotMatchingUriFormat(filePath));
        }

        /// <summary>
        /// XDocument.Load reads the whole stream, and the encoding named in the XML declaration
        /// applies here.
        /// </summary>
        public IEnumerable<XbrlCustomType> LoadCustomTypes(Stream stream)
        {
            return LoadCustomTypes(XDocument.Load(stream));
        }

        /// <summary>
        /// Reads the type declarations that ToTypesElement writes.
        /// </summary>
        private IEnumerable<XbrlCustomType> LoadCustomTypes(XDocument document)
        {
            // Expects a Types root with TypeDeclaration children, and each child is turned into a
            // type by the custom type serializer. The result is fully built before it is returned.
            return ParseConfigurationFile(document, "Types", "TypeDeclaration", _xbrlCustomTypeSerializer.FromXElement);
        }

        /// <summary>
        /// Converts one taxonomyNode element into a TaxonomyNode. Labels are read for every export
        /// type. Concept attributes, enum members, tuple items and the overridden type are read
        /// only for the complex types. The method is the reading side of
        /// GetXElementFromTaxonomyNode.
        /// </summary>
        public TaxonomyNode GetTaxonomyNodeFromXElement(XElement node, ExportType exportType, bool withChildren = true)
        {
            TaxonomyNode returnValue = new TaxonomyNode();

            returnValue.DisplayLabel = node.ParseStringTypeOrDefault("label");
            returnValue.StandardLabel = node.ParseStringTypeOrDefault("standardLabel");
            returnValue.DocumentationLabel = node.ParseStringTypeOrDefault("documentation");

            // result is the same object as returnValue, not a copy, so changes made through either
            // name land on the node that is returned.
            var result = returnValue;

            // Label fallback chain: an empty standard label takes the display label, and an empty
            // documentation label then takes the resolved standard label, so a node with only
            // "label" gets that text in all three.
            if (string.IsNullOrEmpty(result.StandardLabel))
            {
                result.StandardLabel = result.DisplayLabel;
            }

            if (string.IsNullOrEmpty(result.DocumentationLabel))
            {
                result.DocumentationLabel = result.StandardLabel;
            }

            // Concept attributes are read only for the complex export types; a simple export carries
            // only labels and children.
            if (exportType == ExportType.Complex || exportType == ExportType.ComplexUsingShortenedLabels)
            {
                result.Id = node.ParseStringTypeOrDefault("id");
                result.Name = node.ParseStringTypeOrDefault("name");
                // Order is a double, so nodes written with fractional orders such as 1.5 keep
                // their position between 1 and 2.
                result.Order = node.ParseDoubleTypeOrDefault("order");
                result.Type = node.ParseStringTypeOrDefault("type");
                // Missing attributes pass null to the unchecked enum conversion.
                result.PeriodType = EnumHelper.ToEnumUnsafely<PeriodType>(node.Attribute("periodType")?.Value);
                result.Balance = EnumHelper.ToEnumUnsafely<BalanceType>(node.Attribute("balance")?.Value);
                result.IsAbstract = node.ParseBoolTypeOrDefault("isAbstract");
                result.SubstitutionGroup =
                    EnumHelper.ToEnumUnsafely<SubstitutionGroupType>(node.Attribute("substitutionGroup")?.Value);

                result.LabelType = EnumHelper.ToEnumUnsafely<PeriodRole>(node.Attribute("labelType")?.Value);
                result.LabelRole = EnumHelper.ToEnumUnsafely<LabelRole>(node.Attribute("labelRole")?.Value);
                // For complex exports the list is replaced with a new empty one before any members
                // are added, so a node without isEnumOverride still gets an empty list.
                result.EnumMembers = new List<EnumMember>();

                if (node.ParseBoolTypeOrDefault("isEnumOverride"))
                {
                    // The name comparison uses XName with no namespace, which matches
                    // Elements("EnumMember") and finds only direct children.
                    var enumMemberNodes = node.Elements()
                        .Where(el => el.Name == "EnumMember")
                        .ToList();

                    foreach (var enumMemberNode in enumMemberNodes)
                    {
                        // Members are skipped only when usable is exactly "false"; a missing
                        // attribute or any other value keeps them.
                        if (enumMemberNode.Attribute("usable") == null
                            || enumMemberNode.Attribute("usable").Value != "false")
                        {
                            // Exports using shortened labels prefer ShortLabel when it exists;
                            // otherwise Label is used, and a member without a Label element throws.
                            var label = exportType == ExportType.ComplexUsingShortenedLabels &&
                                        TryGetShortLabelForEnumMember(enumMemberNode, out var shortLabel)
                                ? shortLabel
                                : enumMemberNode.Element("Label").Value;

                            // Value is read from the member's Value child element, and a member
                            // without one throws.
                            result.EnumMembers.Add(new EnumMember(label,
                                enumMemberNode.Element("Value").Value));
                        }
                    }
                }

                // Tuple items are read only when the substitution group is Tuple; itemName, order,
                // minOccurs and maxOccurs are required, and a missing one throws.
                if (result.SubstitutionGroup == SubstitutionGroupType.Tuple)
                {
                    // A tuple node without a TupleDefinition element keeps whatever
                    // TupleDefinition list TaxonomyNode starts with.
                    var tupleDefinitionNode = node.Element("TupleDefinition");

                    if (tupleDefinitionNode != null)
                    {
                        foreach (var tupleItem in tupleDefinitionNode.Elements("TupleDefinitionItem"))
                        {
                            TupleItemDefinition newTupleItem = new TupleItemDefinition();
                            newTupleItem.ItemName = tupleItem.Attribute("itemName").Value;
                            // Integers are parsed with the invariant culture, so the file format
                            // does not depend on the machine locale.
                            newTupleItem.Order =
                                int.Parse(tupleItem.Attribute("order").Value,
                                    CultureInfo.InvariantCulture);
                            newTupleItem.MinOccurs =
                                int.Parse(tupleItem.Attribute("minOccurs").Value,
                                    CultureInfo.InvariantCulture);
                            newTupleItem.MaxOccurs =
                                int.Parse(tupleItem.Attribute("maxOccurs").Value,
                                    CultureInfo.InvariantCulture);

                            result.TupleDefinition.Add(newTupleItem);
                        }
                    }
                }

                // Reads back what GetXElementFromTaxonomyNode writes for an override: the type
                // declaration produced by the serializer's ToXElement, wrapped in
                // OverriddenTypeDefinition.
                result.OverriddenTypeDefinition = node.Element("OverriddenTypeDefinition") != null
                    ? _xbrlCustomTypeSerializer.FromXElement(
                        node.Element("OverriddenTypeDefinition").Element("TypeDeclaration"))
                    : null;
            }

            // When withChildren is false, the node's taxonomyNode children are left unread and
            // Children stays as constructed.
            if (withChildren)
            {
                foreach (var item in node.Elements("taxonomyNode"))
                {
                    // Recursion uses the default withChildren of true, so a call with withChildren
                    // false skips only the whole subtree of this node.
                    returnValue.Children.Add(GetTaxonomyNodeFromXElement(item, exportType));
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true whenever a ShortLabel element exists, even an empty one, so an empty
        /// ShortLabel gives an empty label instead of falling back to Label.
        /// </summary>
        private static bool TryGetShortLabelForEnumMember(XElement sourceXmlElement, out string shortLabel)
        {
            var shortLabelElement = sourceXmlElement.Element("ShortLabel");

            shortLabel = shortLabelElement?.Value;
            return shortLabelElement != null;
        }

        /// <summary>
        /// Writes one TaxonomyNode as a taxonomyNode element in the format
        /// GetTaxonomyNodeFromXElement reads. isRootNode changes only how the children are sorted.
        /// shouldConvertChildren set to false writes this node alone, and recursive calls leave it
        /// at its default of true.
        /// </summary>
        public XElement GetXElementFromTaxonomyNode(TaxonomyNode taxonomyNode, bool isRootNode, ExportType exportType,
            bool shouldConvertChildren = true)
        {
            XElement taxonomyNodeElement = new XElement("taxonomyNode");

            // Label is always written and is the only attribute present for a simple export.
            taxonomyNodeElement.Add(new XAttribute("label", taxonomyNode.DisplayLabel));

            // User labels
            if (!string.IsNullOrEmpty(taxonomyNode.StandardLabel))
            {
                // Empty labels are not written, so on load the fallback chain fills them. For
                // example, a node with display label "Revenue" and an empty standard label is read
                // back with "Revenue" as its standard label.
                taxonomyNodeElement.SetAttributeValue("standardLabel", taxonomyNode.StandardLabel);
            }

            if (!string.IsNullOrEmpty(taxonomyNode.DocumentationLabel))
            {
                taxonomyNodeElement.SetAttributeValue("documentation", taxonomyNode.DocumentationLabel);
            }

            if (exportType == ExportType.Complex || exportType == ExportType.ComplexUsingShortenedLabels)
            {
                // Written even when Id is null or empty. XAttribute throws on a null value, so
                // complex exports need every node to have an Id.
                taxonomyNodeElement.Add(new XAttribute("id", taxonomyNode.Id));

                if (!string.IsNullOrEmpty(taxonomyNode.Name))
                {
                    taxonomyNodeElement.Add(new XAttribute("name", taxonomyNode.Name));
                }

                // Order is a double written by XAttribute in XML format, so it reads back with the
                // invariant parse used on load.
                taxonomyNodeElement.Add(new XAttribute("order", taxonomyNode.Order));

                if (!string.IsNullOrEmpty(taxonomyNode.Type))
                {
                    taxonomyNodeElement.Add(new XAttribute("type", taxonomyNode.Type));
                }

                taxonomyNodeElement.Add(new XAttribute("periodType", taxonomyNode.PeriodType.ToString()));
                taxonomyNodeElement.Add(new XAttribute("balance", taxonomyNode.Balance.ToLegacyString()));
                // XAttribute writes booleans in XML form as "true" or "false", which the bool
                // parsing on load accepts.
                taxonomyNodeElement.Add(new XAttribute("isAbstract", taxonomyNode.IsAbstract));
                taxonomyNodeElement.Add(new XAttribute("substitutionGroup",
                    taxonomyNode.SubstitutionGroup));

                taxonomyNodeElement.Add(new XAttribute("labelType", taxonomyNode.LabelType.ToString()));
                taxonomyNodeElement.Add(new XAttribute("labelRole", taxonomyNode.LabelRole.ToString()));

                // Tuple items are written only for tuple nodes, matching the rule on load, where
                // TupleDefinition is read only when the substitution group is Tuple.
                if (taxonomyNode.SubstitutionGroup == SubstitutionGroupType.Tuple)
                {
                    var tupleDefinitionNode = new XElement("TupleDefinition");

                    foreach (var tupleDefinitionItem in taxonomyNode.TupleDefinition)
                    {
                        var tupleDefinitionItemNode = new XElement("TupleDefinitionItem");
                        tupleDefinitionItemNode.Add(new XAttribute("itemName", tupleDefinitionItem.ItemName));
                        tupleDefinitionItemNode.Add(new XAttribute("order", tupleDefinitionItem.Order.ToString()));
                        tupleDefinitionItemNode.Add(new XAttribute("minOccurs",
                            tupleDefinitionItem.MinOccurs.ToString()));
                        tupleDefinitionItemNode.Add(new XAttribute("maxOccurs",
                            tupleDefinitionItem.MaxOccurs.ToString()));
                        tupleDefinitionNode.Add(tupleDefinitionItemNode);
                    }

                    taxonomyNodeElement.Add(tupleDefinitionNode);
                }

                if (taxonomyNode.OverriddenTypeDefinition != null)
                {
                    taxonomyNodeElement.Add(new XElement("OverriddenTypeDefinition",
                        _xbrlCustomTypeSerializer.ToXElement(taxonomyNode.OverriddenTypeDefinition)));
                }
            }

            // Extension-only attributes are written but never read back by
            // GetTaxonomyNodeFromXElement.
            if (taxonomyNode.IsExtension)
            {
                // These attributes are written only for extension nodes.
                taxonomyNodeElement.SetAttributeValue("IsManuallyCreated", taxonomyNode.IsManuallyCreated);
                taxonomyNode.CoreSectionCode.MatchExec(sc => taxonomyNodeElement.SetAttributeValue("CoreSectionCode", sc));
                taxonomyNodeElement.SetAttributeValue("LabelInEnglish", taxonomyNode.LabelInEnglish);
                taxonomyNodeElement.SetAttributeValue("TagState", taxonomyNode.TagState);
                taxonomyNode.WiderAnchoringTagName.MatchExec(watn => taxonomyNodeElement.SetAttributeValue("WiderAnchoringTagName", watn));
                // Narrower anchoring tag names are joined with ";", so a name that contains ";"
                // cannot be split apart again.
                taxonomyNode.NarrowerAnchoringTagNames.MatchExec(natns => taxonomyNodeElement.SetAttributeValue("NarrowerAnchoringTagNames", string.Join(";", natns)));
            }

            if (shouldConvertChildren)
            {
                // Root children are sorted by label and deeper levels by Order, so the output is
                // deterministic for equal input.
                foreach (var item in isRootNode
                    ? taxonomyNode.Children.OrderBy(x => x.DisplayLabel)
                    : taxonomyNode.Children.OrderBy(x => x.Order))
                {
                    // Children are converted with isRootNode false, so every level below the root
                    // is sorted by Order. OrderBy is stable, so two children with Order 2 keep
                    // their relative position from Children.
                    taxonomyNodeElement.Add(GetXElementFromTaxonomyNode(item, false, exportType));
                }
            }

            return taxonomyNodeElement;
        }

        /// <summary>
        /// Writes the definition tree, choosing each element's name from DefinitionNodeType, the
        /// parent id and the root flag. Unlike the presentation writer, it always converts children
        /// and writes no standard or documentation labels.
        /// </summary>
        private static XElement GetXElementForDefinitionTaxonomyNode(TaxonomyNode taxonomyNode, bool isRootNode,
            ExportType exportType)
        {
            // Kept only for node types the switch does not list.
            string elementName = "DomainMember";

            // Set element name
            switch (taxonomyNode.DefinitionNodeType)
            {
                case DefinitionNodeType.General:
                case DefinitionNodeType.PrimaryItem:
                case DefinitionNodeType.Domain:
                case DefinitionNodeType.TypedDimension:
                case DefinitionNodeType.TypedDomain:
                case DefinitionNodeType.Special:
                case DefinitionNodeType.Hypercube:
                case DefinitionNodeType.Essence:
                case DefinitionNodeType.Alias:
                case DefinitionNodeType.Dimension:
                case DefinitionNodeType.SimilarTuple:
                case DefinitionNodeType.RequiresElement:
                    // The enum name becomes the element name, so a Hypercube node is written as a
                    // Hypercube element and a Dimension node as a Dimension element.
                    elementName = taxonomyNode.DefinitionNodeType.ToString();
                    break;
                case DefinitionNodeType.DomainMember:
                    // A domain member with children becomes Domain and a leaf becomes DomainMember,
                    // matching the element names ProcessDomainOrMember reads back.
                    if (taxonomyNode.Children.Count > 0)
                    {
                        elementName = "Domain";
                    }
                    else
                    {
                        elementName = "DomainMember";
                    }

                    break;
            }

            // A node with no parent is written as DefinitionItem whatever its node type, and the
            // root override below takes precedence over both.
            if (string.IsNullOrEmpty(taxonomyNode.ParentUniqueId))
            {
                elementName = "DefinitionItem";
            }

            if (isRootNode)
            {
                elementName = "Definition";
            }

            XElement addedNode = new XElement(elementName);
            // label is written for every node and export type. XAttribute throws if DisplayLabel
            // is null.
            addedNode.Add(new XAttribute("label", taxonomyNode.DisplayLabel));

            if (exportType == ExportType.Complex || exportType == ExportType.ComplexUsingShortenedLabels)
            {
                addedNode.Add(new XAttribute("id", taxonomyNode.Id));

                if (!string.IsNullOrEmpty(taxonomyNode.Name))
                {
                    addedNode.Add(new XAttribute("name", taxonomyNode.Name));
                }

                addedNode.Add(new XAttribute("order", taxonomyNode.Order));
                addedNode.Add(new XAttribute("isAbstract", taxonomyNode.IsAbstract));
                // isUsable is written only on this definition path. The presentation writer does
                // not write it.
                addedNode.Add(new XAttribute("isUsable", taxonomyNode.IsUsable));

                switch (taxonomyNode.DefinitionNodeType)
                {
                    case DefinitionNodeType.Dimension:
                        // The default attribute is left out when empty. On load, a missing default
                        // gives an empty DimensionDefaultMemberId, so no member matches it.
                        if (!string.IsNullOrEmpty(taxonomyNode.Default))
                        {
                            addedNode.Add(new XAttribute("default", taxonomyNode.Default));
                        }

                        break;
                    case DefinitionNodeType.Hypercube:
                        // Enum names written here are read back with Enum.Parse in
                        // ProcessHypercube. IsClosed.ToString() gives "True" or "False", which
                        // bool.Parse accepts because it ignores case.
                        addedNode.Add(new XAttribute("contextElement",
                            taxonomyNode.ContextElementType.ToString()));
                        addedNode.Add(new XAttribute("isClosed", taxonomyNode.IsClosed.ToString()));
                        addedNode.Add(new XAttribute("conjunction", taxonomyNode.ConjunctionType.ToString()));

                    break;

                case DefinitionNodeType.TypedDimension:
                    // Typed dimensions always write "type"; XAttribute throws if Type is null.
                    addedNode.Add(new XAttribute("type", taxonomyNode.Type));
                    break;
                }
            }

            IEnumerable<TaxonomyNode> children = null;

            if (isRootNode)
            {
                // The same ordering as the presentation writer: the root's children are sorted by
                // label and every deeper level by Order.
                children = taxonomyNode.Children.OrderBy(x => x.DisplayLabel);
            }
            else
            {
                children = taxonomyNode.Children.OrderBy(x => x.Order);
            }

            foreach (var item in children)
            {
                XElement childNode = GetXElementForDefinitionTaxonomyNode(item, false, exportType);
                addedNode.Add(childNode);
            }

            return addedNode;
        }

        /// <summary>
        /// The element version looks only at direct DefinitionItem children of the root. Other
        /// elements and anything nested deeper are ignored.
        /// </summary>
        private static void ProcessDefinitionStructure(XElement definitionRoot, ref DimensionalDefinition definition)
        {
            foreach (var node in definitionRoot.Elements()
                .Where(node => node.Name == "DefinitionItem"))
            {
                ProcessDefinitionItem(node, ref definition);
            }
        }

        /// <summary>
        /// The reader version takes a DefinitionItem at any depth, since Read descends into every
        /// other element. Each DefinitionItem found is consumed whole by ReadFrom.
        /// </summary>
        private static void ProcessDefinitionStructure(XmlReader reader, ref DimensionalDefinition definition)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // A loop for the same reason as in the taxonomy stream reader: ReadFrom leaves
                    // the reader on the next sibling, which a plain Read would skip.
                    while (reader.NodeType == XmlNodeType.Element && reader.Name == "DefinitionItem")
                    {
                        XElement node = XNode.ReadFrom(reader) as XElement;
                        ProcessDefinitionItem(node, ref definition);
                    }
                }
            }
        }

        /// <summary>
        /// label and id are required, and a missing one throws. The DefinitionItem's id serves as
        /// the role id for every hypercube reference below it. definitionNode is not stored in
        /// definition; it reaches the model only as the Parent of primary items created here.
        /// </summary>
        private static void ProcessDefinitionItem(XElement node, ref DimensionalDefinition definition)
        {
            DefinitionNode definitionNode = new DefinitionNode
            {
                DisplayLabel = node.Attribute("label").Value,
                Id = node.Attribute("id").Value
            };

            foreach (var item in node.Elements("PrimaryItem"))
            {
                // Each top-level primary item starts with an empty reference list, so hypercubes
                // from one primary item never reach its siblings or other definition items.
                ProcessPrimaryItemNodes(new List<HypercubeReference>(), item, ref definition,
                    node.Attribute("id").Value, definitionNode);
            }

            foreach (var item in node.Elements("Dimension"))
            {
                // Dimensions placed directly under a DefinitionItem go to a separate list and are
                // not tied to any hypercube or primary item.
                definition.DimensionsWithoutHypercube.Add(ProcessDimensionItem(item));
            }
        }

        /// <summary>
        /// Registers a primary item and its hypercubes in definition, then recurses into child
        /// primary items. It returns the node shared by id, so callers can link it as a child.
        /// </summary>
        private static PrimaryItemNode ProcessPrimaryItemNodes(IEnumerable<HypercubeReference> hcRefs, XElement node,
            ref DimensionalDefinition definition, string roleId, DefinitionNode parentNode)
        {
            // Copies the inherited references so hypercubes found on this item are added only to
            // this item and its descendants, never to siblings.
            List<HypercubeReference> references = new List<HypercubeReference>(hcRefs);

            foreach (var item in node.Elements("Hypercube"))
            {
                HypercubeNode hypercube = ProcessHypercube(item);
                // The href joins the role id and the hypercube id with a slash. For example, role
                // "role1" and hypercube "hc" give "role1/hc".
                HypercubeReference cubeReference = new HypercubeReference
                {
                    HypercubeRoleId = roleId,
                    HypercubeHrefId = roleId + "/" + hypercube.Id,
                    HypercubeReferenceType = hypercube.ConjunctionType
                };

                // The key is taken from the reference after all three fields are set, so changing
                // the fields afterwards would leave the key out of date.
                hypercube.ReferenceKey = cubeReference.ToString();

                // The first hypercube registered under a reference wins; later ones with an equal
                // key are dropped.
                if (!definition.Hypercubes.Keys.Contains(cubeReference))
                {
                    definition.Hypercubes.Add(cubeReference, hypercube);
                }

                // The reference is added to this item's list even when the hypercube itself was
                // dropped as a duplicate above.
                references.Add(cubeReference);
            }

            string id = node.ParseStringType("id");

            // A primary item already seen under another role is reused by id, so its attributes
            // come from its first occurrence and only its hypercube references and children grow.
            PrimaryItemNode primaryItemNode = definition.PrimaryItems.TryGetValue(id);

            if (primaryItemNode == null)
            {
                primaryItemNode = new PrimaryItemNode();
                primaryItemNode.Id = id;
                primaryItemNode.Name = node.ParseStringTypeOrDefault("name");
                primaryItemNode.DisplayLabel = node.ParseStringTypeOrDefault("label");
                primaryItemNode.IsAbstract = node.ParseBoolTypeOrDefault("isAbstract");
                primaryItemNode.IsUsable = node.ParseBoolTypeOrDefault("isUsable");
                primaryItemNode.Order = node.ParseDoubleTypeOrDefault("order");
                // Parent is set only when the node is created, so an item reused under another
                // role keeps the parent from its first occurrence.
                primaryItemNode.Parent = parentNode;
            }

            var currentPrimaryItemNode = primaryItemNode;

            foreach (var item in references)
            {
                // No reference is added twice to one item, judged by HypercubeReference equality.
                // An item reached from two paths that inherit the same hypercube lists it once.
                if (!currentPrimaryItemNode.Hypercubes.Contains(item))
                {
                    currentPrimaryItemNode.Hypercubes.Add(item);
                }
            }

            // Entries are added only the first time an id is seen. Later occurrences change the
            // stored node in place, through the shared reference.
            if (!definition.PrimaryItems.Keys.Contains(id))
            {
                definition.PrimaryItems.Add(id, currentPrimaryItemNode);
            }

            foreach (var item in node.Elements("PrimaryItem"))
            {
                // The child receives this item's accumulated references, so it inherits every
                // hypercube of its ancestors plus those declared on itself.
                PrimaryItemNode childNode =
                    ProcessPrimaryItemNodes(references, item, ref definition, roleId, currentPrimaryItemNode);

                // Duplicate children are skipped, so processing the same item twice under one
                // parent does not add it twice.
                if (!currentPrimaryItemNode.Children.Contains(childNode))
                {
                    currentPrimaryItemNode.Children.Add(childNode);
                }
            }

            return currentPrimaryItemNode;
        }

        /// <summary>
        /// Builds a hypercube from its attributes and its dimensions. Only id is required. Missing
        /// bool attributes give false, a missing order gives 0, and missing enum attributes give
        /// NotSet.
        /// </summary>
        private static HypercubeNode ProcessHypercube(XElement node)
        {
            HypercubeNode returnValue = new HypercubeNode();

            returnValue.Id = node.Attribute("id").Value;
            returnValue.Name = node.Attribute("name") != null ? node.Attribute("name").Value : string.Empty;
            returnValue.DisplayLabel = node.Attribute("label") != null ? node.Attribute("label").Value : string.Empty;
            returnValue.IsAbstract = node.Attribute("isAbstract") != null
                ? bool.Parse(node.Attribute("isAbstract").Value)
                : false;
            returnValue.IsUsable = node.Attribute("isUsable") != null
                ? bool.Parse(node.Attribute("isUsable").Value)
                : false;
            returnValue.Order = node.Attribute("order") != null
                ? double.Parse(node.Attribute("order").Value, CultureInfo.InvariantCulture)
                : 0;
            // Enum.Parse here is case-sensitive, so the value must match an enum name exactly as
            // written, for example "NotSet".
            returnValue.ConjunctionType = node.Attribute("conjunction") != null
                ? (HypercubeReferenceType)Enum.Parse(typeof(HypercubeReferenceType),
                    node.Attribute("conjunction").Value)
                : HypercubeReferenceType.NotSet;
            returnValue.ContextElement = node.Attribute("contextElement") != null
                ? (ContextElementType)Enum.Parse(typeof(ContextElementType),
                    node.Attribute("contextElement").Value)
                : ContextElementType.NotSet;
            returnValue.IsClosed = node.Attribute("isClosed") != null
                ? bool.Parse(node.Attribute("isClosed").Value)
                : false;
            // Called after the scalar attributes are set and before dimensions are added.
            returnValue.SetIsNullHypercube();

            // All Dimension children are added before any TypedDimension children, so document
            // order between the two kinds is not kept in Dimensions.
            foreach (var item in node.Elements("Dimension"))
            {
                returnValue.Dimensions.Add(ProcessDimensionItem(item));
            }

            foreach (var item in node.Elements("TypedDimension"))
            {
                returnValue.Dimensions.Add(ProcessTypedDimensionItem(item));
            }

            return returnValue;
        }

        /// <summary>
        /// Builds a typed dimension. It has no default member, and its TypedDomain children become
        /// its domains.
        /// </summary>
        private static IDimensionNode ProcessTypedDimensionItem(XElement node)
        {
            TypedDimensionNode dimension = new TypedDimensionNode();
            dimension.Id = node.Attribute("id").Value;
            dimension.Name = node.Attribute("name")?.Value ?? string.Empty;
            dimension.DisplayLabel = node.Attribute("label")?.Value ?? string.Empty;
            dimension.IsAbstract = node.Attribute("isAbstract") != null
                ? bool.Parse(node.Attribute("isAbstract").Value)
                : false;
            dimension.IsUsable = node.Attribute("isUsable") != null
                ? bool.Parse(node.Attribute("isUsable").Value)
                : false;
            dimension.Order = node.Attribute("order") != null
                ? double.Parse(node.Attribute("order").Value, CultureInfo.InvariantCulture)
                : 0;

            foreach (var item in node.Elements("TypedDomain"))
            {
                // The dimension's name, not its id, is passed and stored as DimensionId on each
                // domain.
                dimension.Domains.Add(ProcessTypedDomain(item, dimension.Name));
            }

            return dimension;
        }

        private static TypedDomainMemberNode ProcessTypedDomain(XElement node, string dimensionId)
        {
            TypedDomainMemberNode returnVal = new TypedDomainMemberNode();
            returnVal.Id = node.Attribute("id").Value;
            returnVal.Name = node.Attribute("name") != null ? node.Attribute("name").Value : string.Empty;
            returnVal.DisplayLabel = node.Attribute("label") != null ? node.Attribute("label").Value : string.Empty;
            returnVal.IsAbstract = node.Attribute("isAbstract") != null
                ? bool.Parse(node.Attribute("isAbstract").Value)
                : false;
            returnVal.IsUsable = node.Attribute("isUsable") != null
                ? bool.Parse(node.Attribute("isUsable").Value)
                : false;
            returnVal.Order = node.Attribute("order") != null
                ? double.Parse(node.Attribute("order").Value, CultureInfo.InvariantCulture)
                : 0;
            returnVal.DimensionId = dimensionId;
            // type is required on every typed domain, and a missing one throws.
            returnVal.Type = node.Attribute("type").Value;
            return returnVal;
        }

        /// <summary>
        /// Builds an explicit dimension. Only its Domain children are read; DomainMember elements
        /// placed directly under a Dimension are not.
        /// </summary>
        private static DimensionNode ProcessDimensionItem(XElement node)
        {
            DimensionNode returnValue = new DimensionNode();

            returnValue.Id = node.Attribute("id").Value;
            returnValue.Name = node.Attribute("name") != null ? node.Attribute("name").Value : string.Empty;
            returnValue.DisplayLabel = node.Attribute("label") != null ? node.Attribute("label").Value : string.Empty;
            returnValue.IsAbstract = node.Attribute("isAbstract") != null
                ? bool.Parse(node.Attribute("isAbstract").Value)
                : false;
            returnValue.IsUsable = node.Attribute("isUsable") != null
                ? bool.Parse(node.Attribute("isUsable").Value)
                : false;
            returnValue.Order = node.Attribute("order") != null
                ? double.Parse(node.Attribute("order").Value, CultureInfo.InvariantCulture)
                : 0;
            returnValue.DimensionDefaultMemberId = node.Attribute("default") != null
                ? node.Attribute("default").Value
                : string.Empty;

            foreach (var item in node.Elements("Domain"))
            {
                // The default id and the dimension's Name are passed down to every level of the
                // domain tree.
                returnValue.Domains.Add(ProcessDomainOrMember(item, returnValue.DimensionDefaultMemberId,
                    returnValue.Name));
            }

            return returnValue;
        }

        /// <summary>
        /// Builds one domain or member and, recursively, all its Domain and DomainMember
        /// descendants. Every node shares the dimension's default id and name.
        /// </summary>
        private static DomainMemberNode ProcessDomainOrMember(XElement node, string defaultId, string dimensionId)
        {
            DomainMemberNode returnValue = new DomainMemberNode();

            returnValue.Id = node.Attribute("id").Value;
            returnValue.Name = node.Attribute("name") != null ? node.Attribute("name").Value : string.Empty;
            returnValue.DisplayLabel = node.Attribute("label") != null ? node.Attribute("label").Value : string.Empty;
            returnValue.IsAbstract = node.Attribute("isAbstract") != null
                ? bool.Parse(node.Attribute("isAbstract").Value)
                : false;
            returnValue.IsUsable = node.Attribute("isUsable") != null
                ? bool.Parse(node.Attribute("isUsable").Value)
                : false;
            returnValue.Order = node.Attribute("order") != null
                ? double.Parse(node.Attribute("order").Value, CultureInfo.InvariantCulture)
                : 0;
            // As with typed domains, DimensionId holds the dimension's name, not its id.
            returnValue.DimensionId = dimensionId;

            // The member whose id equals the dimension default is flagged both default and
            // selected; with no default attribute the default id is empty.
            if (returnValue.Id == defaultId)
            {
                returnValue.IsDefault = true;
                returnValue.IsSelected = true;
            }

            // Union removes duplicate elements and lists Domain children before DomainMember
            // children, so document order between the two kinds is not kept.
            foreach (var item in
                node.Elements("Domain")
                    .Select(dom => dom)
                    .Union(node.Elements("DomainMember").Select(domm => domm)))
            {
                returnValue.Children.Add(ProcessDomainOrMember(item, defaultId, dimensionId));
            }

            return returnValue;
        }

        /// <summary>
        /// Writes one serializer-produced element per custom type, in the order customTypes
        /// enumerates them.
        /// </summary>
        private XElement ToTypesElement(IEnumerable<XbrlCustomType> customTypes)
        {
            XElement root = new XElement("Types");

            foreach (var customType in customTypes)
            {
                root.Add(_xbrlCustomTypeSerializer.ToXElement(customType));
            }

            return root;
        }

        /// <summary>
        /// The file is opened read-only. XDocument.Load reads the whole stream before parsing
        /// begins, so disposing it when LoadValidationsXml returns does not affect the result.
        /// </summary>
        public IEnumerable<ValidationEntryPoint> LoadValidationsXml(string filePath)
        {
            using (Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
            {
                return LoadValidationsXml(stream);
            }
        }

        public IEnumerable<ValidationEntryPoint> LoadValidationsXml(Stream stream)
        {
            var xmlElement = XDocument.Load(stream).GetRoot();

            // Only ValidationRule elements directly under the root count as loose rules. Rules
            // nested in EntryPoint elements are parsed by the entry point parser.
            var rules = xmlElement.Elements("ValidationRule")
                .Select(ParseValidationRuleElement)
                .ToList();

            var entryPoints = xmlElement.Elements("EntryPoint")
                .Select(ParseValidationEntryPointElement)
                .ToList();

            // A file holds either top-level rules or entry points, never both. Loose rules are
            // wrapped in one entry point with no ids, and an empty file gives an empty result.
            if (rules.Any() && !entryPoints.Any())
            {
                // The single wrapping entry point has an empty id list.
                return new ValidationEntryPoint(Enumerable.Empty<string>(), rules)
                    .Yield();
            }

            if (entryPoints.Any() && !rules.Any())
            {
                return entryPoints;
            }

            if (!entryPoints.Any() && !rules.Any())
            {
                return Enumerable.Empty<ValidationEntryPoint>();
            }

            // Reached only when both rules and entry points are present.
            throw new InvalidOperationException("Unsupported validation rules file structure");
        }

        /// <summary>
        /// Each DpmValidationRule under a DpmValidationRules root is built by the factory, in
        /// document order. If that root is missing, Element returns null and the following Elements
        /// call throws.
        /// </summary>
        public IEnumerable<IDpmValidationRule> LoadDpmValidationsXml(Stream stream)
        {
            var returnValue = new List<IDpmValidationRule>();

            using (XmlReader reader = new XmlTextReader(stream))
            {
                reader.MoveToContent();

                var xDoc = XDocument.Load(reader);
                var xmlElements = xDoc.Element("DpmValidationRules").Elements("DpmValidationRule");

                foreach (var xmlElement in xmlElements)
                {
                    returnValue.Add(_dpmValidationRuleFactory.FromXml(xmlElement));
                }
            }

            return returnValue;
        }

        private IAuthorityValidationRule ParseValidationRuleElement(XElement ruleElement)
        {
            // A new rule instance from the factory for every element, so nested children never
            // share an object with their parent.
            IAuthorityValidationRule returnValue = _authorityValidationRuleFactory();
            // Trim throws if the helper returns null for a missing attribute.
            returnValue.Category = ruleElement.ParseStringTypeOrDefault("Category").Trim();
            // The condition type and the field must parse as enum values, and ToEnum is used here
            // instead of the unchecked variant used for taxonomy nodes.
            returnValue.ConditionType = EnumHelper.ToEnum<ValidationConditionType>(ruleElement.ParseStringTypeOrDefault("ConditionType").Trim());
            returnValue.XbrlFieldValue = ruleElement.ParseStringTypeOrDefault("XbrlFieldValue").Trim();
            returnValue.XbrlItemTypeAndField = EnumHelper.ToEnum<ValidationXbrlItemTypeAndField>(ruleElement.ParseStringTypeOrDefault("XbrlItemTypeAndField").Trim());
            returnValue.XbrlReadableName = ruleElement.ParseStringTypeOrDefault("XbrlReadableName").Trim();
            returnValue.PassMessage = ruleElement.ParseStringTypeOrDefault("PassMessage").Trim();
            returnValue.FailMessage = ruleElement.ParseStringTypeOrDefault("FailMessage").Trim();
            returnValue.XbrlFieldDataType = ruleElement.ParseStringTypeOrDefault("XbrlFieldDataType").Trim();
            returnValue.ConditionOverride = ruleElement.ParseStringTypeOrDefault("ConditionOverride").Trim();

            // Nested ValidationRule elements become children of this rule, recursively to any
            // depth.
            foreach (var childEl in ruleElement.Elements("ValidationRule"))
            {
                returnValue.Children.Add(ParseValidationRuleElement(childEl));
            }

            return returnValue;
        }

        /// <summary>
        /// The Ids attribute is split into a list of ids by ValueListHelper.Split. The rules are
        /// passed as a Select over the element's direct ValidationRule children that has not yet
        /// been run.
        /// </summary>
        private ValidationEntryPoint ParseValidationEntryPointElement(XElement validationEntryPointElement)
        {
            return new ValidationEntryPoint(
                validationEntryPointElement.ParseStringTypeOrDefault("Ids")
                    .Into(ValueListHelper.Split),
                validationEntryPointElement
                    .Elements("ValidationRule")
                    .Select(ParseValidationRuleElement));
        }

        public IEnumerable<Country> LoadCountriesXml(string filePath)
        {
            // code and name are required, and a missing one throws. isEea is read with the
            // optional bool helper.
            Country ParseCountry(XElement countryElement)
            {
                return new Country
                {
                    Code = countryElement.Attribute("code").Value,
                    Name = countryElement.Attribute("name").Value,
                    IsEea = countryElement.ParseBoolTypeOrDefault("isEea")
                };
            }

            return ParseConfigurationFile(filePath, "Countries", "Country", ParseCountry);
        }

        /// <summary>
        /// Expects a Measures root whose Measure children are each parsed by the measure
        /// serializer.
        /// </summary>
        public IEnumerable<XbrlMeasure> LoadMeasures(string filePath)
        {
            return ParseConfigurationFile(filePath, "Measures", "Measure", _xbrlMeasureSerializer.FromXElement);
        }

        public TaxonomySelectorItem LoadTaxonomyConfiguration(string filePath)
        {
            // The file path is not used; configuration comes from the loading service.
            return _taxonomyLoadingService.Load();
        }

        /// <summary>
        /// Path version of the typed domain loader. It decodes the file with StreamReader and needs
        /// a top-level Types element.
        /// </summary>
        public IEnumerable<XbrlTypedDomainTypeDefinition> LoadTypedDomainDefinitionsXml(string filePath)
        {
            using (StreamReader sr = new StreamReader(filePath))
            {
                XDocument xDocument = XDocument.Parse(sr.ReadToEnd());
                // Returned inside the using block, but the list is fully built before the reader
                // is disposed.
                return GetTypedDomainDeclarationsForXElement(xDocument.Element("Types"));
            }
        }

        /// <summary>
        /// Stream version. XDocument.Load reads the rest of the stream from the reader's position
        /// after MoveToContent.
        /// </summary>
        public IEnumerable<XbrlTypedDomainTypeDefinition> LoadTypedDomainDefinitionsXml(Stream stream)
        {
            List<XbrlTypedDomainTypeDefinition> returnValue = new List<XbrlTypedDomainTypeDefinition>();

            using (XmlReader reader = new XmlTextReader(stream))
            {
                reader.MoveToContent();

                XDocument xDocument = XDocument.Load(reader);
                // Replaces the empty list created above with the parsed one. If the Types element
                // is missing, rootNode is null and the parse throws.
                returnValue = GetTypedDomainDeclarationsForXElement(xDocument.Element("Types"));
            }

            // Forces a full collection after the stream is disposed, as the other stream loaders
            // do.
            GC.GetTotalMemory(true);

            return returnValue;
        }

        /// <summary>
        /// Only direct TypedDomainTypeDeclaration children are read, in document order.
        /// </summary>
        private static List<XbrlTypedDomainTypeDefinition> GetTypedDomainDeclarationsForXElement(XElement rootNode)
        {
            var returnValue = new List<XbrlTypedDomainTypeDefinition>();

            foreach (var xbrlTypedDomainTypeDefinitionElement in rootNode.Elements("TypedDomainTypeDeclaration"))
            {
                var xbrlTypedDomainTypeDefinition = GetXbrlTypedDomainTypeDefinitionForXElement(xbrlTypedDomainTypeDefinitionElement);
                returnValue.Add(xbrlTypedDomainTypeDefinition);
            }

            return returnValue;
        }

        private static XbrlTypedDomainTypeDefinition GetXbrlTypedDomainTypeDefinitionForXElement(XElement xbrlTypedDomainTypeDefinitionElement)
        {
            // name is required, and a missing one throws.
            var typedDomainTypeDefinition = new XbrlTypedDomainTypeDefinition() { TypeName = xbrlTypedDomainTypeDefinitionElement.Attribute("name").Value };

            var typedDomainDefinitionItems = xbrlTypedDomainTypeDefinitionElement.Element("TypedDomainDefinitionItems");

            // A declaration without a TypedDomainDefinitionItems element throws here, before the
            // null check below can help.
            typedDomainTypeDefinition.SequenceMembers = GetTypedDomainDefinitionItemsForXElements(typedDomainDefinitionItems.Elements("TypedDomainDefinitionItem"));

            return typedDomainTypeDefinition;
        }

        private static List<XbrlTypedDomainItemDefinition> GetTypedDomainDefinitionItemsForXElements(IEnumerable<XElement> xbrlTypedDomainDefinitionItems)
        {
            var returnValue = new List<XbrlTypedDomainItemDefinition>();

            if (xbrlTypedDomainDefinitionItems != null)
            {
                // itemName, minOccurs, maxOccurs and type are all required. The occurrence counts
                // are parsed with the invariant culture, so "1" or "10" read the same on any
                // machine.
                xbrlTypedDomainDefinitionItems.ToList().ForEach(itemDefElement =>
                {
                    var def = new XbrlTypedDomainItemDefinition();
                    def.ItemName = itemDefElement.Attribute("itemName").Value;
                    def.MinOccurs = int.Parse(itemDefElement.Attribute("minOccurs").Value, CultureInfo.InvariantCulture);
                    def.MaxOccurs = int.Parse(itemDefElement.Attribute("maxOccurs").Value, CultureInfo.InvariantCulture);
                    def.Type = itemDefElement.Attribute("type").Value;
                    returnValue.Add(def);
                });
            }

            return returnValue;
        }

        public IEnumerable<CurrencySymbolService.CurrencySymbolPair> LoadCurrencySymbols(string filePath)
        {
            // The element text is the symbol and the iso attribute is the currency code. A missing
            // iso attribute throws.
            CurrencySymbolService.CurrencySymbolPair ParseCurrencySymbolPair(XElement currencySymbolElement)
            {
                return new CurrencySymbolService.CurrencySymbolPair
                {
                    Symbol = currencySymbolElement.Value,
                    CurrencyCode = currencySymbolElement.Attribute("iso").Value
                };
            }

            return ParseConfigurationFile(filePath, "CurrencySymbols", "CurrencySymbol", ParseCurrencySymbolPair);
        }

        /// <summary>
        /// Loads the file through XmlFileHelper.LoadForPathNotMatchingUriFormat, the same helper
        /// LoadCustomTypes uses for paths, and then parses it with the document overload.
        /// </summary>
        private static IReadOnlyCollection<T> ParseConfigurationFile<T>(string filePath, string rootElementName, string childElementName, Func<XElement, T> parseChild)
        {
            return ParseConfigurationFile(XmlFileHelper.LoadForPathNotMatchingUriFormat(filePath), rootElementName, childElementName, parseChild);
        }

        private static IReadOnlyCollection<T> ParseConfigurationFile<T>(XContainer document, string rootElementName, string childElementName, Func<XElement, T> parseChild)
        {
            // Throws when the root element is missing; the result is materialised into a read-only
            // collection, so parse errors surface here and not later.
            return document.Element(rootElementName)
                .Elements(childElementName)
                .Select(parseChild)
                .ToReadOnly();
        }
    }
}
