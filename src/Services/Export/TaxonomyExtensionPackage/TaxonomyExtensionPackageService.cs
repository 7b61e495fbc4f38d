/*
 * Builds an XBRL taxonomy extension package for a document and adds it to a zip archive next to
 * the export path. First, Initialize collects, from the document's tags, the reported taxonomy
 * nodes, their sections, per-section calculation trees, domain member names and extension
 * dimension names into instance fields. The package writer is then initialized from those fields,
 * writes the linkbase, and a separate service writes the schema to a temporary file. Finally, the
 * writer's output and that schema are placed in the zip. Later steps read the fields filled
 * earlier, so the call order inside CreateTaxonomyExtensionPackage matters.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Common.Comparers;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Interfaces;
using static MoreLinq.Extensions.DistinctByExtension;
using Services.Contracts;
using Services.Export.Contracts.Models;
using Services.Export.Encoding;
using TaxonomyData;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class TaxonomyExtensionPackageService : ITaxonomyExtensionPackageService
    {
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly ITaxonomyExtensionPackageWriter _taxonomyExtensionPackageWriter;
        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;
        private readonly ITaxonomyExtensionPackageSchemaCreationService _taxonomyExtensionPackageSchemaCreationService;

        /// <summary>
        /// Keys are section ids plus, for sections with repeated calculation lines, the subsection
        /// URI from GetSubsectionUri; the key set is also handed to schema creation.
        /// </summary>
        private readonly IDictionary<string, List<CalculationNode>> _calculationNodesBySectionUri = new Dictionary<string, List<CalculationNode>>();
        private IReadOnlyCollection<TaxonomyNode> _reportedNodes;
        private ISet<string> _reportedDomainNames;
        private ISet<string> _reportedExtensionDimensionNames;
        private IReadOnlyCollection<TaxonomyNode> _sectionNodes;
        private IDictionary<string, List<TaxonomyNode>> _sectionTaxonomyNodesBySectionId;
        /// <summary>
        /// Created in CreateTaxonomyExtensionPackage, then copied into the zip and deleted in
        /// AddTaxonomyPackageFilesToZip.
        /// </summary>
        private string _schemaTmpFilePath;

        public TaxonomyExtensionPackageService(IDocumentTaxonomyFinder documentTaxonomyFinder, ITaxonomyExtensionPackageWriter taxonomyExtensionPackageWriter,
            IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository, ITaxonomyExtensionPackageSchemaCreationService taxonomyExtensionPackageSchemaCreationService)
        {
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _taxonomyExtensionPackageWriter = taxonomyExtensionPackageWriter;
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
            _taxonomyExtensionPackageSchemaCreationService = taxonomyExtensionPackageSchemaCreationService;
        }

        public void CreateTaxonomyExtensionPackage(IRatDocument document, XmlFormatSettings settings, ExportSettings exportSettings, string exportPath)
        {
            // Must run first: InitializePackageWriter and WriteLinkbase read the fields it fills.
            Initialize(document);

            var taxonomy = _documentTaxonomyFinder.GetTaxonomy(document);

            // The same settings are passed to both the package writer and the schema service, so
            // all generated XML shares one encoding and byte order mark choice.
            var xmlWriterSettings = new XmlWriterSettings { Encoding = new UpperCaseUTF8Encoding(settings.UseByteOrderMark), Indent = true };
            InitializePackageWriter(document, taxonomy, xmlWriterSettings, exportSettings.ExtensionPackageFileNameBase);

            using (_taxonomyExtensionPackageWriter)
            {
                // Schema creation reads the writer's LinkbaseExtensionDomains and
                // LinkbaseExtensionHypercubes, so it runs only after the linkbase has been
                // written.
                WriteLinkbase(_taxonomyExtensionPackageWriter, document, exportSettings);

                // GetTempFileName creates an empty file on disk, which the schema service then
                // fills.
                _schemaTmpFilePath = Path.GetTempFileName();
                _taxonomyExtensionPackageSchemaCreationService.CreateTaxonomyExtensionSchema(document, _schemaTmpFilePath, exportSettings.ExtensionPackageFileNameBase, taxonomy, xmlWriterSettings, _calculationNodesBySectionUri.Keys.ToHashSet(), 
                    _taxonomyExtensionPackageWriter.LinkbaseExtensionDomains, _reportedExtensionDimensionNames, _taxonomyExtensionPackageWriter.LinkbaseExtensionHypercubes, _reportedNodes);

                // Runs inside the using block, so the writer is still undisposed when its content
                // goes into the archive.
                AddTaxonomyPackageFilesToZip(exportSettings, _taxonomyExtensionPackageWriter, document.AuthorSettings.GetExtensionNamespaceOrDefault(), exportPath);
            }
        }

        private void Initialize(IRatDocument document)
        {
            InitializeUsedPrimaryItemsCollections(document);
            InitializeUsedSecondaryItemsCollections(document);
        }

        private void InitializeUsedPrimaryItemsCollections(IRatDocument document)
        {
            var actuallyReportedTags = GetReportedTags(document).ToList();
            var taxonomy = _documentTaxonomyFinder.GetTaxonomy(document);

            // An element name can match nodes in several sections, so only the node whose section
            // id equals the tag's ExtensionSectionNodeId is kept. Distinct collapses a node
            // reported by several tags into one entry.
            _reportedNodes = actuallyReportedTags
                .SelectMany(t => taxonomy.GetExtensionTaxonomyNodesByElementName(t.ElementName)
                    .Where(n => n.GetSectionNode().Id == t.ExtensionSectionNodeId))
                .Distinct()
                .ToReadOnly(); 
            _sectionNodes = _reportedNodes
                .Select(n => n.GetSectionNode())
                .Distinct()
                .ToReadOnly();
            // Built from the same nodes as _sectionNodes, so every section id there has a key and
            // the indexers in GetReportedCalculationSubtrees and WriteLinkbaseSections find it.
            _sectionTaxonomyNodesBySectionId = _reportedNodes
                .GroupBy(n => n.GetSectionNode())
                .ToDictionary(g => g.Key.Id, g => g.ToList());

            InitializeCalculationsCollection();
        }

        private void InitializeCalculationsCollection()
        {
            foreach (var section in _sectionNodes)
            {
                // Sections with no calculation section get no map entry, and
                // WriteSectionCalculationsIfNeeded then skips them.
                if (_extensionCalculationHierarchyRepository.TryFindCalculationSection(section.Id).Match(out var calculationSection))
                {
                    var reportedCalculationSubtrees = GetReportedCalculationSubtrees(calculationSection);
                    // DistinctBy keeps the first root for each concept Value. For example, roots
                    // A, B, A2 with A2.Value equal to A.Value keep A and B here.
                    var reportedInParentMemberCalculationLines = reportedCalculationSubtrees
                        .DistinctBy(c => c.Value).ToList();
                    var likelyReportedInSegmentCalculationLines = reportedCalculationSubtrees.Except(reportedInParentMemberCalculationLines).ToList();

                    // Dictionary.Add throws if the key is already present.
                    _calculationNodesBySectionUri.Add(section.Id, reportedInParentMemberCalculationLines);

                    if (likelyReportedInSegmentCalculationLines.Any())
                    {
                        // The subsection entry is added only when the section entry exists, which
                        // WriteSectionCalculationsIfNeeded relies on.
                        _calculationNodesBySectionUri.Add(TaxonomyExtensionPackageHelper.GetSubsectionUri(section.Id), likelyReportedInSegmentCalculationLines);
                    }
                }
            }
        }

        private IReadOnlyCollection<CalculationNode> GetReportedCalculationSubtrees(CalculationSection calculationSection)
        {
            var reportedNodeNames = _sectionTaxonomyNodesBySectionId[calculationSection.Id].Select(tn => tn.Name).ToHashSet();
            // Works on CloneSubtree results and flattens every node of every tree into one set.
            // The reference comparer keeps nodes with equal values as separate entries.
            var tempCalculationSubtrees = calculationSection.Calculations.Select(c => c.CloneSubtree()).SelectMany(cn => cn.GetAllNodesFromSubtree())
                .ToHashSet(ReferenceEqualityComparer<CalculationNode>.Instance);

            // Iterates a snapshot, because the loop removes items from the set it walks.
            foreach (var childNode in tempCalculationSubtrees.ToList())
            {
                if (!reportedNodeNames.Contains(childNode.Value))
                {
                    // An unreported root is dropped and its children become roots by clearing
                    // their parent link.
                    if (childNode.ParentNode == null)
                    {
                        foreach (var grandChild in childNode.Children)
                        {
                            grandChild.ParentNode = null;
                        }
                    }
                    else
                    {
                        // An unreported inner node is removed from its parent's child list.
                        childNode.Remove(childNode.ParentNode.Children);
                    }

                    tempCalculationSubtrees.Remove(childNode);
                }
            }

            // Roots are the nodes left with no parent after pruning. For example, with A(B, C)
            // where only B and C are reported, A is removed and B and C are returned as two roots.
            return tempCalculationSubtrees.Where(cn => cn.ParentNode == null).ToReadOnly();
        }

        private void InitializeUsedSecondaryItemsCollections(IRatDocument document)
        {
            // Reads segment and scenario references from every tag in the document, not only tags
            // placed on anchors.
            var usedDomainMemberReferences = GetDomainMemberReferences(document.XbrlTags.Items);

            // Only dimensions whose name starts with the extension prefix count as extension
            // dimensions. Member names are kept whatever their prefix.
            _reportedExtensionDimensionNames = usedDomainMemberReferences
                .Select(r => r.Dimension)
                .Where(d => d.StartsWith(document.AuthorSettings.GetExtensionPrefixOrDefault()))
                .ToHashSet();

            _reportedDomainNames = usedDomainMemberReferences
                .Select(r => r.Member)
                .ToHashSet();
        }

        private static IEnumerable<IXbrlTag> GetReportedTags(IRatDocument document)
        {
            // Yields one entry per tag id per anchor, so a tag used on several anchors appears
            // several times.
            return document.TagAnchors.Items.SelectMany(a => a.Tags.Select(t => GetTagById(document, t)));
        }

        private static IXbrlTag GetTagById(IRatDocument document, string tagId)
        {
            return document.XbrlTags.Find(tagId);
        }

        private void WriteLinkbase(ITaxonomyExtensionPackageWriter packageWriter, IRatDocument document, ExportSettings exportSettings)
        {
            // The flag tells the writer whether any extension dimension is used.
            packageWriter.WriteLinkbaseStart(_reportedExtensionDimensionNames.Any());

            // The writer receives the sections and the calculation map before any section content
            // is written.
            packageWriter.PrepareLinkbaseDocumentsForSectionsWriting(_sectionNodes, _calculationNodesBySectionUri);
            WriteLinkbaseSections(packageWriter, document);
            
            packageWriter.WriteLabelLinkbase(_reportedNodes);

            packageWriter.WriteLinkbaseEnd();

            packageWriter.WriteMetaInfData(exportSettings);
        }

        private void InitializePackageWriter(IRatDocument document, ApplicationTaxonomy taxonomy, XmlWriterSettings xmlWriterSettings, string extensionPackageFileNameBase)
        {
            // A copy, so the taxonomy's own dictionary is left unchanged. The later Add calls
            // throw on a duplicate alias or prefix.
            var usedSchemaLocationsByPrefix = new Dictionary<string, string>(taxonomy.UsedSchemaLocationsByPrefix);
            foreach (var ns in document.XmlNamespaces)
            {
                // A document namespace whose URI is a prefix of the taxonomy's schema reference is
                // mapped to that schema.
                if (taxonomy.SchemaReference.StartsWith(ns.Uri))
                {
                    usedSchemaLocationsByPrefix.Add(ns.Alias, taxonomy.SchemaReference);
                }
            }

            var prefix = document.AuthorSettings.GetExtensionPrefixOrDefault();
            // The extension prefix points to the package's own schema. For example, base name
            // "abc" gives "abc.xsd", the same name used for the zip entry in
            // AddTaxonomyPackageFilesToZip.
            usedSchemaLocationsByPrefix.Add(prefix, extensionPackageFileNameBase + ".xsd");

            // Collects names shared by more than one reported node, such as one element reported
            // in two sections.
            var duplicatelyNamedNodesByName =  _reportedNodes.GroupBy(n => n.Name).Where(g => g.ToList().Count > 1)
                .ToDictionary(g => g.Key, g => g.ToList());

            var context = new ExtensionPackageWriterContext(document.AuthorSettings.GetExtensionNamespaceOrDefault(), taxonomy, xmlWriterSettings, extensionPackageFileNameBase, usedSchemaLocationsByPrefix, duplicatelyNamedNodesByName);

            _taxonomyExtensionPackageWriter.Initialize(context, _reportedDomainNames, _reportedExtensionDimensionNames, prefix);
        }

        private void WriteLinkbaseSections(ITaxonomyExtensionPackageWriter packageWriter, IRatDocument document)
        {
            var dimensionallyQualifiedNodeNames = new HashSet<string>();

            // Every section in _sectionNodes came from a tag with that ExtensionSectionNodeId, so
            // the indexer inside the loop finds a group.
            var usedPrimaryAndSecondaryItemsBySectionId = document.XbrlTags.Items
                .GroupBy(t => t.ExtensionSectionNodeId)
                .ToDictionary(
                    g => g.Key,
                    g => g.ToList());

            foreach (var sectionNode in _sectionNodes)
            {
                // Each section's calculations are written before its presentation section.
                WriteSectionCalculationsIfNeeded(packageWriter, sectionNode.Id);

                var sectionTaxonomyNodes = _sectionTaxonomyNodesBySectionId[sectionNode.Id];
                var sectionDimensionallyQualifiedNodeNames =
                    GetDimensionallyQualifiedTagNames(usedPrimaryAndSecondaryItemsBySectionId[sectionNode.Id]);
                // Collects names across all sections so the definition linkbase step below can
                // exclude them.
                dimensionallyQualifiedNodeNames.AddRange(sectionDimensionallyQualifiedNodeNames);

                packageWriter.WritePresentationSectionWithDimensionality(sectionNode, sectionDimensionallyQualifiedNodeNames, sectionTaxonomyNodes);
            }

            // The first argument holds nodes whose name is never dimensionally qualified in any
            // section. The second holds manually created nodes.
            packageWriter.WriteRequiredDefinitionLinkbaseSections(_reportedNodes.Where(n => !dimensionallyQualifiedNodeNames.Contains(n.Name)),
                _reportedNodes.Where(n => n.IsManuallyCreated).Distinct());  //Distinct to cover for duplicate nodes
        }

        private void WriteSectionCalculationsIfNeeded(ITaxonomyExtensionPackageWriter packageWriter, string sectionId)
        {
            if (!_calculationNodesBySectionUri.TryGetValue(sectionId, out var sectionCalculationNodes))
            {
                return;
            }

            // The subsection is looked up only after the section entry is found, matching how
            // InitializeCalculationsCollection adds them.
            packageWriter.WriteCalculationSection(sectionCalculationNodes, sectionId);

            var subsectionUri = TaxonomyExtensionPackageHelper.GetSubsectionUri(sectionId);
            if (!_calculationNodesBySectionUri.TryGetValue(subsectionUri, out var subsectionCalculationNodes))
            {
                return;
            }

            packageWriter.WriteCalculationSection(subsectionCalculationNodes, subsectionUri);
        }

        private static ISet<string> GetDimensionallyQualifiedTagNames(IEnumerable<IXbrlTag> tags)
        {
            // A tag counts as dimensional when its segment content is non-empty or its scenario
            // content has any entry.
            return tags.Where(t => t.SegmentContent.IsNotEmpty() || t.ScenarioContent.Any()).Select(t => t.ElementName).ToHashSet();
        }

        private static IReadOnlyCollection<ExplicitDomainMemberReference> GetDomainMemberReferences(IReadOnlyCollection<IXbrlTag> tags)
        {
            // Cast throws InvalidCastException if any segment or scenario item is not an
            // ExplicitDomainMemberReference.
            return tags.SelectMany(t => t.SegmentContent).Cast<ExplicitDomainMemberReference>()
                .Concat(tags.SelectMany(t => t.ScenarioContent).Cast<ExplicitDomainMemberReference>())
                .ToReadOnly();
        }

        private void AddTaxonomyPackageFilesToZip(ExportSettings exportSettings, ITaxonomyExtensionPackageWriter packageWriter, string extensionNamespace, string exportPath)
        {
            // The archive path is exportPath with its extension replaced by .zip. Update mode adds
            // entries to an existing archive, or creates a new one if none exists.
            using (var archive = ZipFile.Open(Path.ChangeExtension(exportPath, ".zip"), ZipArchiveMode.Update))
            {
                var currentFolder = Path.Combine(exportSettings.DefaultExportFileName, new System.Uri(extensionNamespace).Host, "xbrl", exportSettings.Year);
                var metaInfFolder = Path.Combine(exportSettings.DefaultExportFileName, "META-INF");
                packageWriter.WriteToZipArchive(archive, currentFolder, metaInfFolder);
                archive.CreateEntryFromFile(_schemaTmpFilePath, Path.Combine(currentFolder, exportSettings.ExtensionPackageFileNameBase + ".xsd"));
            }

            // The temporary schema file is deleted only after the archive has been disposed, so
            // the file is no longer in use.
            File.Delete(_schemaTmpFilePath);
        }
    }
}
