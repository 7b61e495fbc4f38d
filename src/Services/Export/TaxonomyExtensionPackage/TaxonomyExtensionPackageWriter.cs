/*
 * Builds the files of a taxonomy extension package by driving a set of writers: presentation,
 * calculation, definition and label linkbases, an optional second label linkbase, and META-INF
 * package and catalog writers. Initialize must run first, since every writer field is created
 * there. After that, the caller opens the documents, writes role references, section content, the
 * remaining definition sections and the labels, then closes the documents, writes META-INF data,
 * copies everything into a zip archive and disposes. The hypercube writer shares the presentation
 * and definition writers and collects extension domains, dimensions and hypercubes while sections
 * are written. The dimension-default and label steps read those sets, so they only see what
 * earlier section writes added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using Calculations.Contracts.Models;
using Common;
using Common.Helpers;
using Data;
using EnsureThat;
using Services.Export.Contracts.Models;
using TaxonomyData;
using TaxonomyData.Extensions;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class TaxonomyExtensionPackageWriter : ITaxonomyExtensionPackageWriter
    {
        /// <summary>
        /// Called once in Initialize with the same context the other writers receive.
        /// </summary>
        private readonly Func<ExtensionPackageWriterContext, IMetaInfTaxonomyPackageWriter> _metaInfTaxonomyPackageWriterFactory;
        /// <summary>
        /// Null until Initialize; public members other than the constructor dereference these
        /// fields without checks.
        /// </summary>
        private ITaxonomySectionHypercubesWriter _taxonomySectionHypercubesWriter;
        private IMetaInfTaxonomyPackageWriter _metaInfTaxonomyPackageWriter;
        private IMetaInfCatalogWriter _metaInfCatalogWriter;
        private IPresentationLinkbaseWriter _presentationLinkbaseWriter;
        private ICalculationLinkbaseWriter _calculationLinkbaseWriter;
        private IDefinitionLinkbaseWriter _definitionLinkbaseWriter;
        private ILabelLinkbaseWriter _labelLinkbaseWriter;

        /// <summary>
        /// Created only for multilingual taxonomies and null otherwise, which is why every use goes
        /// through the ?. operator.
        /// </summary>
        private ILabelLinkbaseWriter _defaultLabelLinkbaseWriter;

        private ApplicationTaxonomy _taxonomy;
        private string _packageFileNameBase;

        public TaxonomyExtensionPackageWriter(Func<ExtensionPackageWriterContext, IMetaInfTaxonomyPackageWriter> metaInfTaxonomyPackageWriterFactory)
        {
            _metaInfTaxonomyPackageWriterFactory = metaInfTaxonomyPackageWriterFactory;
        }

        /// <summary>
        /// Both properties forward to the hypercube writer, so they fail before Initialize and hold
        /// only what sections written so far have added.
        /// </summary>
        public ISet<DefinitionNode> LinkbaseExtensionDomains => _taxonomySectionHypercubesWriter.LinkbaseExtensionDomains;

        public ISet<DefinitionNode> LinkbaseExtensionHypercubes => _taxonomySectionHypercubesWriter.LinkbaseExtensionHypercubes;

        public void Initialize(
            ExtensionPackageWriterContext context,
            ISet<string> reportedDomainNames,
            ISet<string> reportedExtensionDimensionNames,
            string extensionPrefix)
        {
            _packageFileNameBase = context.ExtensionPackageFileNameBase;
            _taxonomy = context.Taxonomy;
            _metaInfTaxonomyPackageWriter = _metaInfTaxonomyPackageWriterFactory(context);
            _metaInfCatalogWriter = new MetaInfCatalogWriter(context);
            _calculationLinkbaseWriter = new CalculationLinkbaseWriter(context);
            _presentationLinkbaseWriter = new PresentationLinkbaseWriter(context);
            _definitionLinkbaseWriter = new DefinitionLinkbaseWriter(context);
            // The main label writer receives false, while the optional writer below receives "en"
            // and true.
            _labelLinkbaseWriter = new LabelLinkbaseWriter(context, false);
            // Receives the same presentation and definition writer instances this class starts and
            // ends, so hypercube arcs land in those documents.
            _taxonomySectionHypercubesWriter = new TaxonomySectionHypercubesWriter(
                _presentationLinkbaseWriter,
                _definitionLinkbaseWriter,
                reportedDomainNames,
                reportedExtensionDimensionNames,
                extensionPrefix);

            // For a taxonomy that is not multilingual, the early return leaves
            // _defaultLabelLinkbaseWriter null.
            if (!context.IsTaxonomyMultilingual)
            {
                return;
            }

            _defaultLabelLinkbaseWriter = new LabelLinkbaseWriter(context, "en", true);
        }

        /// <summary>
        /// Opens each document. areAnyExtensionDimensionsReported is passed only to the definition
        /// writer.
        /// </summary>
        public void WriteLinkbaseStart(bool areAnyExtensionDimensionsReported)
        {
            _presentationLinkbaseWriter.WriteStart();
            _calculationLinkbaseWriter.WriteStart();
            _definitionLinkbaseWriter.WriteStart(areAnyExtensionDimensionsReported);
            _labelLinkbaseWriter.WriteStart();
            _defaultLabelLinkbaseWriter?.WriteStart();
        }

        public void PrepareLinkbaseDocumentsForSectionsWriting(
            IEnumerable<TaxonomyNode> sectionNodes,
            IDictionary<string, List<CalculationNode>> calculationNodesBySectionUri)
        {
            foreach (var sectionNode in sectionNodes)
            {
                // The anchor is the second colon-separated piece of the section name. For example,
                // base "pkg" and name "ext:Balance" give "pkg.xsd#Balance".
                var schemaRefLink = _packageFileNameBase + ".xsd#" + StringHelper.Split(sectionNode.Name, ":")[1];
                _presentationLinkbaseWriter.WriteRoleRefElement(sectionNode.Id, schemaRefLink);

                // Calculation role references are written only for sections that have
                // calculations. A subsection URI is referenced only when its parent section also
                // has calculations, and it uses the same anchor with "_a" appended.
                if (calculationNodesBySectionUri.ContainsKey(sectionNode.Id))
                {
                    _calculationLinkbaseWriter.WriteRoleRefElement(sectionNode.Id, schemaRefLink);

                    var subsectionUri = TaxonomyExtensionPackageHelper.GetSubsectionUri(sectionNode.Id);
                    if (calculationNodesBySectionUri.ContainsKey(subsectionUri))
                    {
                        _calculationLinkbaseWriter.WriteRoleRefElement(subsectionUri, schemaRefLink + "_a");
                    }
                }

                // A definition role reference is written only when the extension taxonomy holds a
                // hypercube for this role id.
                if (IsDefinitionSectionExist(sectionNode.Id))
                {
                    _definitionLinkbaseWriter.WriteRoleRefElement(sectionNode.Id, schemaRefLink);
                }
            }
        }

        public void WriteCalculationSection(IReadOnlyCollection<CalculationNode> calculations, string sectionUri)
        {
            _calculationLinkbaseWriter.WriteCalculationSection(calculations, sectionUri);
        }

        public void WritePresentationSectionWithDimensionality(
            TaxonomyNode section,
            ISet<string> sectionDimensionallyQualifiedNodeNames,
            IReadOnlyCollection<TaxonomyNode> sectionTaxonomyNodes)
        {
            // The presentation writer returns the nodes that are not dimensionally qualified and
            // the order at which the hypercube arcs continue.
            var (sectionNotDimensionallyQualifiedNodes, presentationOrder) =
                _presentationLinkbaseWriter.WritePresentationSection(sectionTaxonomyNodes, section);

            // With no dimensionally qualified names, no hypercube or line items are written, but
            // the presentation element is still closed.
            if (sectionDimensionallyQualifiedNodeNames.Any())
            {
                _taxonomySectionHypercubesWriter.WriteSectionHypercubes(
                    _taxonomy,
                    section.Children.First(),
                    presentationOrder,
                    section.Id);
                _definitionLinkbaseWriter.WriteDefinitionSectionLineItems(
                    sectionNotDimensionallyQualifiedNodes,
                    sectionDimensionallyQualifiedNodeNames);
            }

            // Closes the element left open by WritePresentationSection, after any hypercube arcs
            // have gone into the same writer.
            _presentationLinkbaseWriter.WriteEndElement();
        }

        public void WriteRequiredDefinitionLinkbaseSections(
            IEnumerable<TaxonomyNode> reportedNodes,
            IEnumerable<TaxonomyNode> extensionNodes)
        {
            _definitionLinkbaseWriter.WriteNotDimensionallyQualifiedDefinitionLinkbaseSection(reportedNodes);
            // Uses the extension dimensions collected during section writes, so this gives
            // complete results only after all sections are written.
            _definitionLinkbaseWriter.WriteDimensionDefaultDefinitionLinkbaseSection(
                _taxonomySectionHypercubesWriter.LinkbaseExtensionDimensions);
            _definitionLinkbaseWriter.WriteAnchoringHierarchy(extensionNodes);
        }

        /// <summary>
        /// Both label writers receive the same reported nodes and the same three collected sets.
        /// </summary>
        public void WriteLabelLinkbase(IReadOnlyCollection<TaxonomyNode> reportedNodes)
        {
            var linkbaseExtensionDomains = _taxonomySectionHypercubesWriter.LinkbaseExtensionDomains;
            var linkbaseExtensionDimensions = _taxonomySectionHypercubesWriter.LinkbaseExtensionDimensions;
            var linkbaseExtensionHypercubes = _taxonomySectionHypercubesWriter.LinkbaseExtensionHypercubes;

            _labelLinkbaseWriter.Write(
                reportedNodes,
                linkbaseExtensionDomains,
                linkbaseExtensionDimensions,
                linkbaseExtensionHypercubes);

            _defaultLabelLinkbaseWriter?.Write(
                reportedNodes,
                linkbaseExtensionDomains,
                linkbaseExtensionDimensions,
                linkbaseExtensionHypercubes);
        }

        /// <summary>
        /// Closes the same documents WriteLinkbaseStart opened, including the optional label
        /// document when it exists.
        /// </summary>
        public void WriteLinkbaseEnd()
        {
            _presentationLinkbaseWriter.WriteEndDocument();
            _calculationLinkbaseWriter.WriteEndDocument();
            _definitionLinkbaseWriter.WriteEndDocument();
            _labelLinkbaseWriter.WriteEndDocument();
            _defaultLabelLinkbaseWriter?.WriteEndDocument();
        }

        public void WriteMetaInfData(ExportSettings exportSettings)
        {
            _metaInfTaxonomyPackageWriter.WriteTaxonomyPackage(exportSettings);
            _metaInfCatalogWriter.WriteCatalog();
        }

        /// <summary>
        /// META-INF files go under metaInfPath and all linkbase documents go under linkbasePath.
        /// </summary>
        public void WriteToZipArchive(ZipArchive archive, string linkbasePath, string metaInfPath)
        {
            _metaInfTaxonomyPackageWriter.WriteToZipArchive(archive, metaInfPath);
            _metaInfCatalogWriter.WriteToZipArchive(archive, metaInfPath);

            _presentationLinkbaseWriter.WriteToZipArchive(archive, linkbasePath);
            _calculationLinkbaseWriter.WriteToZipArchive(archive, linkbasePath);
            _definitionLinkbaseWriter.WriteToZipArchive(archive, linkbasePath);
            _labelLinkbaseWriter.WriteToZipArchive(archive, linkbasePath);
            _defaultLabelLinkbaseWriter?.WriteToZipArchive(archive, linkbasePath);
        }

        /// <summary>
        /// Requires Initialize, because every writer except the optional label writer is disposed
        /// without a null check.
        /// </summary>
        public void Dispose()
        {
            _metaInfTaxonomyPackageWriter.Dispose();
            _metaInfCatalogWriter.Dispose();
            _presentationLinkbaseWriter.Dispose();
            _calculationLinkbaseWriter.Dispose();
            _definitionLinkbaseWriter.Dispose();
            _labelLinkbaseWriter.Dispose();
            _defaultLabelLinkbaseWriter?.Dispose();
        }

        /// <summary>
        /// Hypercubes yields key/value pairs. When no key has this role id, FirstOrDefault returns
        /// the default pair with a null Value, so the method returns false. A matching entry with a
        /// null Value also gives false.
        /// </summary>
        private bool IsDefinitionSectionExist(string sectionId)
        {
            return _taxonomy.ExtensionTaxonomy.Definition.Hypercubes
                .FirstOrDefault(h => h.Key.HypercubeRoleId == sectionId).Value != null;
        }
    }
}
