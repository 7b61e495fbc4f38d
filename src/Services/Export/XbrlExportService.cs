/*
 * Exports a tagged document as an XBRL instance file, optionally inside a zip archive and with a
 * taxonomy extension package. The public Export snapshots the document's tags and then prepares
 * the document in a fixed sequence: entity identifiers are randomised without a full licence, tags
 * get shared contexts, invalid tuples are removed, inline tag data is filled in, continuous tags
 * are combined and taxonomy namespaces are merged. The private Export then writes the instance to
 * a temporary file and copies it to a second one, dropping root attributes for unused prefixes.
 * That second file goes to the extension package builder and is then published. The tag snapshot
 * is restored in a finally block, so the tag edits made here do not outlive the call.
 */
using Common;
using Common.Extensions;
using Common.Helpers;
using EnsureThat;
using FormatProviders.Xbrl.Contracts;
using Kent.Boogaart.HelperTrinity.Extensions;
using CommonServiceLocator;
using Prism.Logging;
using Services.Application;
using Services.Application.Contracts.MessageService;
using Services.Export.Contracts;
using Services.Export.Contracts.Models;
using Services.Export.Encoding;
using Services.Export.Properties;
using Services.Export.TaxonomyExtensionPackage;
using Services.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Data;
using Data.Enums;
using MoreLinq;
using Services.Contracts;
using Tagging.Contracts;
using TaxonomyData;
using TaxonomyData.Extensions;
using SuccincT.Options;

namespace Services.Export
{
    /// <summary>
    /// Stateless between calls apart from its injected services; all per-export state lives in the
    /// document and in locals.
    /// </summary>
    internal sealed class XbrlExportService : IXbrlExportService
    {
        private readonly IMessageService _messageService;

        private readonly ILicensingService _licensingService;

        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;

        private readonly ICustomXbrlFileNameProvider _customXbrlFileNameProvider;

        private readonly IXbrlDocumentExporter _xbrlDocumentExporter;

        private readonly ITagSnapshotContainer _tagSnapshotContainer;

        private readonly ITupleRemovingService _tupleRemovingService;

        private readonly ITaxonomyExtensionPackageService _taxonomyExtensionPackageService;

        private readonly IContinuousTagResolutionService _continuousTagResolutionService;

        private readonly ITagDataObjectUpdateService _tagDataObjectUpdateService;

        private readonly ILoggerFacade _logger;

        public XbrlExportService(IMessageService messageService, 
            ILicensingService licensingService, 
            IDocumentTaxonomyFinder documentTaxonomyFinder, 
            ICustomXbrlFileNameProvider customXbrlFileNameProvider,
            IXbrlExportFormatResolutionService xbrlExportFormatResolutionService,
            IXbrlDocumentExporter xbrlDocumentExporter,
            ITagSnapshotContainer tagSnapshotContainer,
            ITupleRemovingService tupleRemovingService, 
            ITaxonomyExtensionPackageService taxonomyExtensionPackageService, 
            IContinuousTagResolutionService continuousTagResolutionService, 
            ITagDataObjectUpdateService tagDataObjectUpdateService, 
            ILoggerFacade logger)
        {
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(licensingService, nameof(licensingService)).IsNotNull();
            Ensure.That(customXbrlFileNameProvider, nameof(customXbrlFileNameProvider)).IsNotNull();
            Ensure.That(xbrlExportFormatResolutionService, nameof(xbrlExportFormatResolutionService)).IsNotNull();
            Ensure.That(xbrlDocumentExporter, nameof(xbrlDocumentExporter)).IsNotNull();
            Ensure.That(tagSnapshotContainer, nameof(tagSnapshotContainer)).IsNotNull();
            Ensure.That(tupleRemovingService, nameof(tupleRemovingService)).IsNotNull();
            Ensure.That(continuousTagResolutionService, nameof(continuousTagResolutionService)).IsNotNull();
            Ensure.That(tagDataObjectUpdateService, nameof(tagDataObjectUpdateService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _documentTaxonomyFinder = documentTaxonomyFinder;
            _messageService = messageService;
            _licensingService = licensingService;
            _customXbrlFileNameProvider = customXbrlFileNameProvider;
            _taxonomyExtensionPackageService = taxonomyExtensionPackageService;
            _xbrlDocumentExporter = xbrlDocumentExporter;
            _tagSnapshotContainer = tagSnapshotContainer;
            _tupleRemovingService = tupleRemovingService;
            _continuousTagResolutionService = continuousTagResolutionService;
            _tagDataObjectUpdateService = tagDataObjectUpdateService;
            _logger = logger;
        }

        public void Export(IRatDocument document, ExportSettings exportSettings, XmlFormatSettings settings, TaxonomySelectorItem authorityNode, Option<XmlEnvelope> xmlEnvelope)
        {
            // Taken before any tag is changed, so RestoreFromSnapshot below can undo ContextRef,
            // Data, IsHidden and Precision edits even when the export fails or is refused.
            var tagSnapshot = _tagSnapshotContainer.CreateSnapshot(document.XbrlTags.Items);

            // Without a full licence every entity gets a fresh 32-hex-digit identifier ("N" format
            // has no hyphens). ToList iterates a copy of the collection while its items are
            // edited.
            if (!_licensingService.CheckAccess(LicenseType.Full))
            {
                foreach (var entity in document.Entities.ToList())
                {
                    entity.EntityIdentifier = Guid.NewGuid().ToString("N");
                }
            }

            CreateContexts(document);

            RemoveInvalidTuples(document);
            SetupDataObjects(document);
            CombineContinuousTags(document);

            var taxonomy = _documentTaxonomyFinder.GetTaxonomy(document);

            try
            {
                // When a taxonomy alias clashes with a document alias, nothing is written and only
                // an error is shown, but the snapshot is still restored.
                if (PopulateTaxonomyNamespaces(document, taxonomy))
                {
                    Export(document, exportSettings, authorityNode, xmlEnvelope, taxonomy.IsTaxonomyExtensionSupported);
                }
                else
                {
                    _messageService.ShowError(Resources.XbrlExportServiceMultipleTaxonomyEntryPointsErrorMessage,
                        Resources.XbrlExportServiceUnsuccessfulExportCaption);
                }
            }
            finally
            {
                _tagSnapshotContainer.RestoreFromSnapshot(tagSnapshot);
            }
        }

        /// <summary>
        /// The cache is local to this call, so a tag can only reuse a context that an earlier tag
        /// created in the same pass, not one already in document.Contexts. Example: two tags with
        /// equal contexts; the first adds "...contextRef1", the second builds a candidate
        /// "...contextRef2", finds an equal key and takes "...contextRef1".
        /// </summary>
        private static void CreateContexts(IRatDocument document)
        {
            var contextCache = new Dictionary<TagContext, string>();

            foreach (var tag in (IEnumerable<IXbrlTag>)document.XbrlTags.Items)
            {
                var context = CreateTagContext(document, tag);

                string contextId;

                // Deduplication depends on TagContext equality; when a match is found, the stored
                // id is used and the new candidate is discarded without being added.
                if (contextCache.TryGetValue(context, out contextId))
                {
                    tag.ContextRef = contextId;
                }
                else
                {
                    document.Contexts.Add(context);

                    contextCache.Add(context, context.Id);

                    tag.ContextRef = context.Id;
                }
            }
        }

        /// <summary>
        /// The id is numbered from the current context count plus one, so it continues after any
        /// contexts already in the document. With three existing contexts, the first new one ends
        /// in contextRef4.
        /// </summary>
        private static TagContext CreateTagContext(IRatDocument document, IXbrlTag tag)
        {
            return new TagContext(
                $"{GetXmlPeriodName(tag.PeriodReference)}contextRef{document.Contexts.Count + 1}",
                tag.PeriodRef,
                tag.EntityReference.Id,
                tag.PeriodReference,
                tag.EntityReference,
                tag.SegmentContent,
                tag.ScenarioContent);
        }

        private void RemoveInvalidTuples(IRatDocument document)
        {
            _tupleRemovingService.RemoveInvalidTuples(document);
        }

        /// <summary>
        /// Every anchor must be an InlineTagAnchor; Cast throws InvalidCastException for any other
        /// anchor type.
        /// </summary>
        private void SetupDataObjects(IRatDocument document)
        {
            foreach (var anchor in document.TagAnchors.Items.Cast<InlineTagAnchor>())
            {
                IXbrlTag firstTag = null;

                foreach (var tagId in anchor.Tags)
                {
                    var tag = document.XbrlTags.TryFind(tagId);

                    // Set even when the lookup returned null, so a missing first id leaves
                    // firstTag null and the next found tag becomes the first one.
                    if (firstTag == null)
                    {
                        firstTag = tag;
                    }

                    // Tags that already carry data are left alone, so they are neither hidden nor
                    // given a precision.
                    if (tag == null || tag.Data != null) continue;
                    
                    _tagDataObjectUpdateService.SetTagDataObject(anchor, tag, document);

                    if (tag.DataType != DataType.Numeric) continue;

                    // Among numeric tags sharing one anchor, only the anchor's first tag stays
                    // visible; the repeats are hidden.
                    tag.IsHidden = !Equals(tag, firstTag);
                    // Precision is the count of digit characters. For example "1,234.50" gives 6,
                    // because the comma and the point are not counted.
                    tag.Precision = GetPrecisionFromText(tag.Data.Value);

                    document.XbrlTags.Update(tag);
                }
            }

            // Updates are queued per tag and committed once after all anchors are processed.
            document.XbrlTags.SaveChanges();
        }

        private void CombineContinuousTags(IRatDocument document)
        {
            _continuousTagResolutionService.CombineContinuousTags(document);
        }

        /// <summary>
        /// Returns false if any taxonomy alias is already used by a document namespace that is not
        /// equal to the taxonomy's. The loop still continues and adds the remaining new namespaces.
        /// </summary>
        private static bool PopulateTaxonomyNamespaces(IRatDocument document, ApplicationTaxonomy taxonomy)
        {
            var result = true;

            // add taxonomy namespaces to report namespaces if they don't already exist, raising a validation error
            // if the namespace exists but with a different alias.
            foreach (var xr in taxonomy.XmlNamespaces)
            {
                // The alias list is rebuilt on every iteration, so namespaces added earlier in the
                // loop are seen by later ones.
                if (document.XmlNamespaces.Select(nm => nm.Alias).ToList().Contains(xr.Alias))
                {
                    // if a namespace reference exists with a matching alias but different url then this is a problem
                    result &= document.XmlNamespaces.Contains(xr);
                }
                else
                {
                    if (!document.XmlNamespaces.Contains(xr))
                    {
                        document.XmlNamespaces.Add(xr);
                    }
                }
            }

            return result;
        }

        private void Export(IRatDocument document, ExportSettings exportSettings,
            TaxonomySelectorItem authority, Option<XmlEnvelope> xmlEnvelope,
            bool isTaxonomyExtensionSupported)
        {
            try
            {
                string tempFilePath = Path.GetTempFileName();

                ISet<string> usedPrefixes;

                // The stream is disposed before RemoveUnusedNamespaces opens the same path, so the
                // content is flushed and the file is not locked.
                using (var stream = new FileStream(tempFilePath, FileMode.Create, FileAccess.ReadWrite))
                {
                    usedPrefixes = _xbrlDocumentExporter.Export(document, stream, authority.XbrlFormatSettings, exportSettings, xmlEnvelope);
                }

                // The returned path is a second temporary file, which becomes the file that is
                // packaged and published; the first is deleted straight after.
                string bestFilignTempFilename = RemoveUnusedNamespaces(tempFilePath, usedPrefixes, authority.XbrlFormatSettings);

                File.Delete(tempFilePath);

                if (isTaxonomyExtensionSupported)
                {
                    _taxonomyExtensionPackageService.CreateTaxonomyExtensionPackage(
                        document, authority.XbrlFormatSettings, exportSettings, bestFilignTempFilename);
                }
                
                PublishFile(bestFilignTempFilename, exportSettings, isTaxonomyExtensionSupported, xmlEnvelope);
            }
            catch (IOException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.Info($"An error occurred when exporting to XBRL: {ex}");

                _messageService.ShowError(Resources.XbrlExportServiceUnsuccessfulExportMessage,
                    Resources.XbrlExportServiceUnsuccessfulExportCaption);
            }
        }

        /// <summary>
        /// Streams the file node by node into a new temp file. Only the xbrli:xbrl start tag is
        /// rebuilt; every other node is copied by WriteXmlNode. The encoding honours the
        /// byte-order-mark setting.
        /// </summary>
        private static string RemoveUnusedNamespaces(string filePath, ICollection<string> usedPrefixes, XmlFormatSettings settings)
        {
            string newFile = Path.GetTempFileName();

            var xmlSettings = new XmlWriterSettings
            {
                Encoding = new UpperCaseUTF8Encoding(settings.UseByteOrderMark),
                Indent = true
            };

            using (XmlReader reader = XmlReader.Create(filePath))
            using (XmlWriter writer = XmlWriter.Create(newFile, xmlSettings))
            {
                while(reader.Read())
                {
                    // Replace the xbrl tag with one that doesn't write in any undeclared namespaces
                    if (reader.Name.Equals("xbrli:xbrl") && reader.IsStartElement())
                    {
                        writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);

                        while (reader.MoveToNextAttribute())
                        {
                            // An attribute is kept only if its local name is a used prefix. For
                            // xmlns:foo the local name is foo, and any other root attribute whose
                            // local name is not in the set is dropped too.
                            if (usedPrefixes.Contains(reader.LocalName))
                            {
                                writer.WriteAttributeString(reader.LocalName, reader.NamespaceURI, reader.Value);
                            }
                        }
                    }
                    else
                    {
                        WriteXmlNode(reader, writer);
                    }
                }

                // Returning inside the using blocks disposes the writer and reader first, so the
                // new file is complete when the caller reads it.
                return newFile;
            }
        }

        private static void WriteXmlNode(XmlReader xmlReader, XmlWriter xmlWriter)
        {
            switch (xmlReader.NodeType)
            {
                case XmlNodeType.Element:
                    xmlWriter.WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
                    xmlWriter.WriteAttributes(xmlReader, true);
                    // The reader gives no EndElement for a self-closing element, so it has to be
                    // closed here or the nesting would be off.
                    if (xmlReader.IsEmptyElement) xmlWriter.WriteEndElement();
                    break;
                case XmlNodeType.Text:
                    xmlWriter.WriteString(xmlReader.Value);
                    break;
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    xmlWriter.WriteWhitespace(xmlReader.Value);
                    break;
                case XmlNodeType.CDATA:
                    xmlWriter.WriteCData(xmlReader.Value);
                    break;
                case XmlNodeType.EntityReference:
                    xmlWriter.WriteEntityRef(xmlReader.Name);
                    break;
                case XmlNodeType.ProcessingInstruction:
                case XmlNodeType.XmlDeclaration:
                    // The XML declaration is written as a processing instruction named xml, which
                    // XmlWriter turns into the declaration.
                    xmlWriter.WriteProcessingInstruction(xmlReader.Name, xmlReader.Value);
                    break;
                case XmlNodeType.DocumentType:
                    xmlWriter.WriteDocType(xmlReader.Name, xmlReader.GetAttribute("PUBLIC"), xmlReader.GetAttribute("SYSTEM"), xmlReader.Value);
                    break;
                case XmlNodeType.Comment:
                    xmlWriter.WriteComment(xmlReader.Value);
                    break;
                // A full end tag is written, so an element that had an explicit closing tag in the
                // source keeps one. Node types not listed here are dropped.
                case XmlNodeType.EndElement: xmlWriter.WriteFullEndElement(); break;
            }
        }

        private static string GetXmlPeriodName(XbrlPeriod xbrlPeriod)
        {
            // Example: category "Duration", name "Current Year", start year 2020 gives
            // "Duration_Current_Year_2020_". The trailing underscore separates it from
            // "contextRef" in the context id.
            return $"{XbrlPeriod.GetCategory(xbrlPeriod.CategoryId)}_{xbrlPeriod.Name}_{xbrlPeriod.StartDate.Year}_".Replace(' ', '_');
        }

        private static int GetPrecisionFromText(string text)
        {
            return text.Count(char.IsDigit);
        }

        private void PublishFile(string tempFilePath, ExportSettings exportSettings, bool isTaxonomyExtensionSupported, Option<XmlEnvelope> xmlEnvelope)
        {
            // An envelope changes the instance extension from .xbrl to .xml.
            string iXbrlRequiredFileExtension = xmlEnvelope.HasValue ? ".xml" : ".xbrl";

            // For a zip target, a non-blank custom name wins. Otherwise an extension package uses
            // DefaultExportFileName/reports/ReportName, for example "pkg/reports/annual.xbrl";
            // without a package the export path plus the extension is used.
            if (FileHelper.IsZipArchive(exportSettings.ExportFilePath))
            {
                FileHelper.PublishArchiveAndDeleteTempFile(exportSettings.ExportFilePath, tempFilePath,
                    !string.IsNullOrWhiteSpace(exportSettings.CustomXbrlName)
                     ? _customXbrlFileNameProvider.GetCustomXbrlFileName(exportSettings.CustomXbrlName, iXbrlRequiredFileExtension)
                     : isTaxonomyExtensionSupported 
                        ? exportSettings.DefaultExportFileName + "/reports/" + exportSettings.ReportName + iXbrlRequiredFileExtension
                        : exportSettings.ExportFilePath + iXbrlRequiredFileExtension);
            }
            else
            {
                // For a non-archive target, the temporary file is published straight to the export
                // path, with no entry name.
                FileHelper.PublishFileAndDeleteTempFile(exportSettings.ExportFilePath, tempFilePath);
            }
        }
    }
}
