/*
 * Exports a report document to inline XBRL and publishes it to the user's chosen path. Export
 * first snapshots the document's tags. It then changes tags in place: it assigns context
 * references, rewrites transformation rules and formatted values per anchor, and sets hidden,
 * precision and overridden flags. Next it merges the loaded taxonomies' namespaces into the
 * document and renders the markup with either the page exporter or the legacy exporter. The markup
 * goes to a temporary file, which feeds an optional taxonomy extension package and is then
 * published as a plain file or a zip entry, with an optional hash file. A finally block restores
 * the tags from the snapshot, so the tag changes apply only while the export runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common.Constants;
using Common.Helpers;
using EnsureThat;
using Data;
using Data.Enums;
using Data.Interfaces;
using Prism.Logging;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;
using Services.Export.Contracts;
using Services.Export.Contracts.Models;
using Services.Export.Properties;
using Services.Export.TaxonomyExtensionPackage;
using Services.Interfaces;
using Services.Application.Contracts.MessageService;
using FormatProviders.Xbrl.Contracts;
using Tagging.Contracts;
using TaxonomyData;
using Services.Contracts.Taxonomy;

namespace Services.Export
{
    internal sealed class InlineXbrlExportService : IInlineXbrlExportService
    {
        /// <summary>
        /// The two inline XBRL namespace URIs; GetInlineXbrlNamespace picks the newer one only when
        /// the authority supports inline XBRL beyond its first version, and the older one
        /// otherwise.
        /// </summary>
        public const string NamespaceInlineXbrl_v1_0 = "http://www.xbrl.org/2008/inlineXBRL";
        public const string NamespaceInlineXbrl = "http://www.xbrl.org/2013/inlineXBRL";

        private readonly ITransformationRuleRegistryService _transformationRuleRegistryService;
        private readonly ITransformationRuleResolutionService _transformationRuleResolutionService;
        private readonly ITaxonomyExtensionPackageService _taxonomyExtensionPackageService;
        private readonly IValidationService _validationService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITagDataObjectUpdateService _tagDataObjectUpdateService;
        private readonly ITaxonomyService _taxonomyService;
        private readonly ILicensingService _licensingService;
        private readonly IMessageService _messageService;
        private readonly ITagSnapshotContainer _tagSnapshotContainer;
        private readonly ITupleRemovingService _tupleRemovingService;
        private readonly IInlineXbrlDocumentExporter _inlineXbrlDocumentExporter;
        private readonly ILegacyInlineXbrlDocumentExporter _legacyInlineXbrlDocumentExporter;
        private readonly INonPositiveValuesDisplayingSettings _nonPositiveValuesDisplayingSettings;
        private readonly IXbrlExportFormatResolutionService _xbrlExportFormatResolutionService;
        private readonly ILoggerFacade _logger;

        public event EventHandler<ProgressEventArgs> UpdateStatus;

        /// <summary>
        /// Initializes a new instance of the <see cref="InlineXbrlExportService"/> class.
        /// </summary>
        /// <param name="transformationRuleRegistryService">The transformation rule registry service to use for export.</param>
        /// <param name="transformationRuleResolutionService">The transformation rule resolution service to use for export.</param>
        /// <param name="taxonomyExtensionPackageService">The taxonomy extension package service to use for export.</param>
        /// <param name="validationService">The validation service to use for export.</param>
        /// <param name="currentDocumentService">The current document service to use for export.</param>
        /// <param name="tagDataObjectUpdateService">The xbrl tag data object update service to use for export.</param>
        /// <param name="taxonomyService">The taxonomy service to use for export.</param>
        /// <param name="licensingService">The licensing service to use for export.</param>
        /// <param name="messageService">The message service to use for export.</param>
        /// <param name="tagSnapshotContainer">The tag snapshot container to use for export.</param>
        /// <param name="tupleRemovingService">The tuple removing service to use for export.</param>
        /// <param name="inlineXbrlDocumentExporter">The inline xbrl document exporter to use for export.</param>
        /// <param name="legacyInlineXbrlDocumentExporter">The legacy inline xbrl document exporter to use for export.</param>
        /// <param name="nonPositiveValuesDisplayingSettings">The non positive values displaying settings</param>
        /// <param name="xbrlExportFormatResolutionService">The xbrl export format resolution service</param>
        /// <param name="logger">The logger to use for export configuration.</param>
        public InlineXbrlExportService(ITransformationRuleRegistryService transformationRuleRegistryService, ITransformationRuleResolutionService transformationRuleResolutionService, ITaxonomyExtensionPackageService taxonomyExtensionPackageService, IValidationService validationService, ICurrentDocumentService currentDocumentService, ITagDataObjectUpdateService tagDataObjectUpdateService, ITaxonomyService taxonomyService, ILicensingService licensingService, IMessageService messageService, ITagSnapshotContainer tagSnapshotContainer, ITupleRemovingService tupleRemovingService, IInlineXbrlDocumentExporter inlineXbrlDocumentExporter, ILegacyInlineXbrlDocumentExporter legacyInlineXbrlDocumentExporter, INonPositiveValuesDisplayingSettings nonPositiveValuesDisplayingSettings, IXbrlExportFormatResolutionService xbrlExportFormatResolutionService, ILoggerFacade logger)
        {
            Ensure.That(transformationRuleRegistryService, "transformationRuleRegistryService").IsNotNull();
            Ensure.That(transformationRuleResolutionService, "transformationRuleResolutionService").IsNotNull();
            Ensure.That(taxonomyExtensionPackageService, "taxonomyExtensionPackageService").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(tagDataObjectUpdateService, "tagDataObjectUpdateService").IsNotNull();
            Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
            Ensure.That(licensingService, "licensingService").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(tagSnapshotContainer, "tagSnapshotContainer").IsNotNull();
            Ensure.That(tupleRemovingService, "tupleRemovingService").IsNotNull();
            Ensure.That(inlineXbrlDocumentExporter, "inlineXbrlDocumentExporter").IsNotNull();
            Ensure.That(legacyInlineXbrlDocumentExporter, "legacyInlineXbrlDocumentExporter").IsNotNull();
            Ensure.That(nonPositiveValuesDisplayingSettings, "nonPositiveValuesDisplayingSettings").IsNotNull();
            Ensure.That(xbrlExportFormatResolutionService, "xbrlExportFormatResolutionService").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();

            _transformationRuleRegistryService = transformationRuleRegistryService;
            _transformationRuleResolutionService = transformationRuleResolutionService;
            _taxonomyExtensionPackageService = taxonomyExtensionPackageService;
            _validationService = validationService;
            _currentDocumentService = currentDocumentService;
            _tagDataObjectUpdateService = tagDataObjectUpdateService;
            _taxonomyService = taxonomyService;
            _licensingService = licensingService;
            _messageService = messageService;
            _tagSnapshotContainer = tagSnapshotContainer;
            _tupleRemovingService = tupleRemovingService;
            _inlineXbrlDocumentExporter = inlineXbrlDocumentExporter;
            _legacyInlineXbrlDocumentExporter = legacyInlineXbrlDocumentExporter;
            _nonPositiveValuesDisplayingSettings = nonPositiveValuesDisplayingSettings;
            _xbrlExportFormatResolutionService = xbrlExportFormatResolutionService;
            _logger = logger;
        }

        /// <summary>
        /// The steps run in a fixed order: contexts, then tuple removal, then formatting, then tag
        /// flags, then namespaces, then rendering, then publishing. An early return on an
        /// unresolved numeric format or a namespace conflict writes no file, and the finally block
        /// still restores the tags.
        /// </summary>
        public void Export(IRatDocument document, ExportSettings exportSettings, XmlFormatSettings settings, TaxonomySelectorItem authorityNode)
        {
            // Taken before any tag is touched so that the finally block can undo every tag
            // mutation below, whether the export succeeds, returns early or throws.
            var originalDataForTags = _tagSnapshotContainer.CreateSnapshot(document.XbrlTags.Items);
            try
            {
                // Without a full licence, each entity identifier is replaced by a random GUID with
                // its dashes removed, which gives 32 hexadecimal characters.
                if (!_licensingService.CheckAccess(LicenseType.Full))
                {
                    document.Entities.ToList().ForEach(entity => entity.EntityIdentifier = Guid.NewGuid().ToString().Replace("-", ""));
                }

                // Every tag gets a context id before tuple removal and rendering, either by
                // reusing a matching context or by adding a new one to document.Contexts.
                foreach (var xbrlTag in document.XbrlTags.Items)
                {
                    xbrlTag.ContextRef = GetContextReference(xbrlTag, document);
                }

                _tupleRemovingService.RemoveInvalidTuples(document);

                // The registry is chosen by the version in the authority's transformation rule
                // map. It supplies the rule names used below, the ixt namespace and the
                // value-to-zero rule.
                var transformationRuleRegistry = GetTransformationRuleRegistry(authorityNode);

                (var longFormatName, var shortFormatName, var numericFormatName) =
                    _transformationRuleResolutionService.GetTransformationRules(document, transformationRuleRegistry, authorityNode.TransformationRuleMap);

                // Without a resolved numeric format, the export stops with a warning that includes
                // the document's format culture, and no file is produced.
                if (numericFormatName == null)
                {
                    _messageService.ShowWarning(string.Format(Resources.XbrlExportServiceInvalidDecimalSymbolMessage, document.FormatCulture));
                    return;
                }

                // Only anchors whose display format has a transformation rule are reformatted;
                // anchors without one keep the export format and formatted XBRL value they already
                // have.
                foreach (var tagAnchor in document.TagAnchors.Items)
                {
                    if (tagAnchor.Data?.DisplayFormat?.TransformationRule != null)
                    {
                        // The display format is cloned so that swapping the rule below changes
                        // only the export format and leaves the anchor's on-screen format alone.
                        var formatSettings = (IValueFormatSettings)tagAnchor.Data.DisplayFormat.Clone();

                        // The generic names "numeric", "long" and "short" are replaced by the
                        // registry-specific names that were resolved above; any other rule name is
                        // kept unchanged.
                        switch (formatSettings.TransformationRule.Name)
                        {
                            case "numeric":
                                formatSettings.TransformationRule = numericFormatName;
                                break;
                            case "long":
                                formatSettings.TransformationRule = longFormatName;
                                break;
                            case "short":
                                formatSettings.TransformationRule = shortFormatName;
                                break;
                        }

                        tagAnchor.Data.XbrlExportFormat = formatSettings;
                        tagAnchor.Data.FormattedXbrlValue =
                            _validationService.GetFormattedValue(tagAnchor.Data, null, formatSettings, true, null, isDpmMode: document.IsDPMDocument, anchor: tagAnchor);
                    }
                }

                // Read from the current document service's document rather than from the document
                // parameter, and collected into a set so that the per-tag Contains checks below
                // are cheap.
                var segmentIdsForInclusionInHiddenSection = GetSegmentIdsForInclusionInHiddenSection();

                foreach (var tagAnchor in document.TagAnchors.Items)
                {
                    // Every anchor must be an InlineTagAnchor; any other anchor type makes this
                    // cast throw, and the finally block then restores the tags.
                    var inlineTagAnchor = (InlineTagAnchor)tagAnchor;

                    var tags = document.XbrlTags.GetTags(inlineTagAnchor.Tags);

                    foreach (var xbrlTag in tags)
                    {
                        // A tag in a segment flagged for the hidden section is hidden and saved
                        // here, whichever branch below it then takes.
                        if (segmentIdsForInclusionInHiddenSection.Contains(xbrlTag.DocumentSegmentId))
                        {
                            xbrlTag.IsHidden = true;
                            document.XbrlTags.Update(xbrlTag);
                        }

                        // A tag that already has data copies the anchor's export format and both
                        // formatted strings, so all tags on one anchor render the same values.
                        if (xbrlTag.Data != null)
                        {
                            xbrlTag.Data.XbrlExportFormat = inlineTagAnchor.Data.XbrlExportFormat;
                            xbrlTag.Data.FormattedXbrlValue = inlineTagAnchor.Data.FormattedXbrlValue;
                            xbrlTag.Data.FormattedDisplayValue = inlineTagAnchor.Data.FormattedDisplayValue;
                        }
                        else
                        {
                            // A tag without data gets its data object built from the anchor, and
                            // the text and numeric rules below then apply to that data.
                            _tagDataObjectUpdateService.SetTagDataObject(tagAnchor, xbrlTag, document);

                            if (xbrlTag.DataType == DataType.Text)
                            {
                                xbrlTag.IsHidden = IsNestedNumeric(authorityNode, tags, xbrlTag)
                                                   // Checking for the nil tag should display setting if it flagged maintain unchanged is set.
                                                   || IsAnchorFormattedDisplayValueEqualToNilOutsideTablesSettingValue(transformationRuleRegistry, inlineTagAnchor)
                                                   || segmentIdsForInclusionInHiddenSection.Contains(xbrlTag.DocumentSegmentId);

                                // Precision is the number of digit characters in the raw value.
                                // For example, "1,234.50" gives 6, because separators and signs
                                // are not counted.
                                xbrlTag.Precision = GetPrecisionFromText(xbrlTag.Data.Value);
                                document.XbrlTags.Update(xbrlTag);
                            }

                            // A numeric tag is marked overridden when its shown text differs from
                            // its XBRL text. For example, a display of "(1,000)" against an XBRL
                            // value of "1000" sets the flag.
                            if (xbrlTag.DataType == DataType.Numeric && xbrlTag.Data.FormattedDisplayValue != xbrlTag.Data.FormattedXbrlValue)
                            {
                                xbrlTag.IsOverridden = true;
                            }
                        }
                    }
                }

                // Commits the Update calls made in the loop above.
                document.XbrlTags.SaveChanges();

                // The list stays empty when the document references no taxonomy. The settings and
                // extension checks below read taxonomies.First(), so they need at least one loaded
                // taxonomy.
                var taxonomies = new List<ApplicationTaxonomy>();

                if (document.TaxonomyReferences.GetAllTaxonomies().Count > 0)
                {
                    taxonomies = _taxonomyService.LoadTaxonomies(document.TaxonomyReferences.GetAllTaxonomies().ToList(), false);
                }

                // The ixt alias is bound to the registry's namespace before the merge, so a
                // taxonomy that maps ixt to a different URI counts as a conflict.
                document.XmlNamespaces.Add(new NamespaceReference { Alias = "ixt", Uri = transformationRuleRegistry.Namespace });

                // Once proceed is false it stays false because of the &=, but every taxonomy is
                // still iterated. A new alias is added to the document; an alias already present
                // must map to an equal reference. For example, if the document has "abc" mapped to
                // U1 and a taxonomy brings "abc" mapped to U2, the export ends with the
                // multiple-entry-points error.
                var proceed = true;
                taxonomies.ForEach(taxonomy =>
                {
                    foreach (var namespaceReference in taxonomy.XmlNamespaces)
                    {
                        if (document.XmlNamespaces.Select(nm => nm.Alias).ToList().Contains(namespaceReference.Alias))
                        {
                            proceed &= document.XmlNamespaces.Contains(namespaceReference);
                        }
                        else if (!document.XmlNamespaces.Contains(namespaceReference))
                        {
                            document.XmlNamespaces.Add(namespaceReference);
                        }
                    }
                });

                if (proceed)
                {
                    // The data model is validated and the XBRL-required namespaces are added only
                    // after the merge succeeds, just before rendering.
                    EnsureValidDataModel(document);
                    document.AddNamespacesRequiredForXbrlBasedFormat();
                    var xbrlExportSettings = new InlineXbrlExportSettings(settings.UseXMLHeader, GetInlineXbrlNamespace(authorityNode),
                        exportSettings.Title, transformationRuleRegistry.ValueToZeroTransformationRule, settings.ShouldAddLanguageAttributeToRoot,
                        taxonomies.First().Language, exportSettings.ShouldUseCurrentScreenResolution, exportSettings.ExtensionPackageFileNameBase, exportSettings.Year);
                    // ShouldUsePageExport selects the page-based exporter; otherwise the legacy
                    // exporter renders the document. Either way the markup string goes straight
                    // into a temporary file.
                    var tempFilePath = WriteInlineXbrlIntoTempFile(exportSettings.ShouldUsePageExport ? _inlineXbrlDocumentExporter.Export(xbrlExportSettings, document) : _legacyInlineXbrlDocumentExporter.Export(xbrlExportSettings, document), settings);

                    // Only the first loaded taxonomy decides extension support, and that choice
                    // also changes the zip entry path in PublishFile.
                    var isTaxonomyExtensionSupported = taxonomies.First().IsTaxonomyExtensionSupported;
                    if (isTaxonomyExtensionSupported)
                    {
                        // Runs before PublishFile, because publishing deletes the temporary file
                        // that the package reads.
                        _taxonomyExtensionPackageService.CreateTaxonomyExtensionPackage(document, settings, exportSettings, tempFilePath);
                    }

                    PublishFile(exportSettings, tempFilePath, authorityNode, isTaxonomyExtensionSupported);
                }
                else
                {
                    _messageService.ShowError(Resources.XbrlExportServiceMultipleTaxonomyEntryPointsErrorMessage);
                }
            }
            finally
            {
                // Puts the tags back as they were before the export, which undoes the context
                // references, formats and flags set above.
                _tagSnapshotContainer.RestoreFromSnapshot(originalDataForTags);
            }
        }

        /// <summary>
        /// Returns the id of the one context that matches the tag. When there is none, or its id is
        /// blank, a new context is created and added to the document so that later tags with the
        /// same period, entity and dimensions reuse it.
        /// </summary>
        private static string GetContextReference(IXbrlTag tag, IRatDocument document)
        {
            var existingContext = TryGetTagContext(document, tag);
            var contextReferenceId = existingContext?.Id;

            if (!string.IsNullOrWhiteSpace(contextReferenceId))
            {
                return contextReferenceId;
            }

            var newContext = CreateContext(document, tag);
            document.Contexts.Add(newContext);
            return newContext.Id;
        }

        /// <summary>
        /// A context matches on period id, entity id and both dimension lists. SingleOrDefault
        /// throws if more than one context matches, so contexts must stay unique on these keys.
        /// </summary>
        private static TagContext TryGetTagContext(IRatDocument document, IXbrlTag tag)
        {
            return document.Contexts.SingleOrDefault(c =>
            c.PeriodRef == tag.PeriodReference.Id
            && c.EntityRef == tag.EntityReference.Id
            && XbrlTagData.CompareDimensionList(c.SegmentContent, tag.SegmentContent)
            && XbrlTagData.CompareDimensionList(c.ScenarioContent, tag.ScenarioContent));
        }

        /// <summary>
        /// The id is the period name followed by "contextRef" and the context count plus one. For
        /// example, with 3 existing contexts the suffix becomes "contextRef4". The new context
        /// carries the tag's own segment and scenario content.
        /// </summary>
        private static TagContext CreateContext(IRatDocument document, IXbrlTag tag)
        {
            return new TagContext(
                $"{GetPeriodName(tag.PeriodReference)}contextRef{document.Contexts.Count + 1}",
                tag.PeriodRef,
                tag.EntityReference.Id,
                null,
                null,
                tag.SegmentContent,
                tag.ScenarioContent);
        }

        /// <summary>
        /// Joins the period category, the period name and the start year, each followed by an
        /// underscore. Spaces in any part become underscores, so a category of "A B" and a name of
        /// "C" give "A_B_C_" plus the year and a trailing underscore.
        /// </summary>
        private static string GetPeriodName(XbrlPeriod period)
        {
            return $"{XbrlPeriod.GetCategory(period.CategoryId)}_{period.Name}_{period.StartDate.Year}_"
                .Replace(' ', '_');
        }

        private XbrlTransformationRuleRegistry GetTransformationRuleRegistry(TaxonomySelectorItem authorityNode)
        {
            return _transformationRuleRegistryService.GetTransformationRuleRegistry(authorityNode.TransformationRuleMap.TransformationRuleRegistryVersion);
        }

        /// <summary>
        /// Walks the segment items under the hierarchy root and keeps the ids of those flagged for
        /// the hidden section.
        /// </summary>
        private ISet<Guid> GetSegmentIdsForInclusionInHiddenSection()
        {
            return _currentDocumentService.CurrentDocument.DocumentSegments.SegmentHierarchy.Root
                .GetSegmentItems()
                .Where(s => s.ShouldBeIncludedInHiddenSection)
                .Select(s => s.Id)
                .ToHashSet();
        }

        /// <summary>
        /// True only when the authority supports nothing beyond the first inline XBRL version and
        /// the tag is not the first of its anchor's tags. The caller passes a non-empty list, so
        /// First does not throw here.
        /// </summary>
        private static bool IsNestedNumeric(TaxonomySelectorItem authority, IEnumerable<IXbrlTag> tags, IXbrlTag tag)
        {
            return
                !authority.DoesSupportInlineXbrlAboveThanFirstVersion &&
                !Equals(tag, tags.First());
        }

        /// <summary>
        /// True only for registries below version 4 when the anchor's display text equals the
        /// configured text for zero numeric items outside tables.
        /// </summary>
        private bool IsAnchorFormattedDisplayValueEqualToNilOutsideTablesSettingValue(XbrlTransformationRuleRegistry ruleRegistry, ITagAnchor anchor)
        {
            // Checking for the nil tag should display setting if it flagged maintain unchanged is set.
            return
                ruleRegistry.Version < 4 &&
                anchor.Data.FormattedDisplayValue == _nonPositiveValuesDisplayingSettings.DisplayZeroValueNumericItemsOutsideTablesAs;
        }

        /// <summary>
        /// Char.IsDigit also accepts non-Latin decimal digits, and a null text would throw here.
        /// </summary>
        private static int GetPrecisionFromText(string text)
        {
            return text.Count(Char.IsDigit);
        }

        private static void EnsureValidDataModel(IRatDocument document)
        {
            document.EnsureValidDataModel(false, null);
        }

        private static string GetInlineXbrlNamespace(TaxonomySelectorItem authority)
        {
            if (authority.DoesSupportInlineXbrlAboveThanFirstVersion)
            {
                return NamespaceInlineXbrl;
            }

            return NamespaceInlineXbrl_v1_0;
        }

        /// <summary>
        /// The file is created by Path.GetTempFileName and overwritten with UTF-8, with a byte
        /// order mark only when the settings ask for one. The caller owns the returned path, and
        /// PublishFile deletes it.
        /// </summary>
        private static string WriteInlineXbrlIntoTempFile(string inlineXbrl, XmlFormatSettings settings)
        {
            var utf8Encoding = new UTF8Encoding(settings.UseByteOrderMark);
            var tempFilePath = Path.GetTempFileName();
            using (var sw = new StreamWriter(tempFilePath, false, utf8Encoding))
            {
                sw.Write(inlineXbrl);
                sw.Flush();
            }

            return tempFilePath;
        }

        /// <summary>
        /// Writes content from tempFile to selected export file.
        /// If selected file is ZIP archive, publishes archive to exportPath (FileName in archive will be equal to selected exportPath file name without extension)
        /// and deletes tempFile. Same behavior when selected file is not ZIP archive.
        /// </summary>
        /// <param name="exportSettings">The user interface export settings.</param>
        /// <param name="tempFilePath">The path to temporary file that contains export content.</param>
        /// <param name="authorityNode">The authority node.</param>
        /// <param name="isTaxonomyExtensionSupported">Flag indicating whether the taxonomy supports extensions.</param>
        private void PublishFile(ExportSettings exportSettings, string tempFilePath, TaxonomySelectorItem authorityNode, bool isTaxonomyExtensionSupported)
        {
            // The zip branch picks the entry name in this order: a CIPC authority gives the export
            // file name plus ".xhtml"; extension support gives
            // DefaultExportFileName/reports/ReportName.xhtml; otherwise the export file name plus
            // ".html". For example, "Report.zip" in the last case gives "Report.html". Only this
            // branch can write hashes.
            if (FileHelper.IsZipArchive(exportSettings.ExportFilePath))
            {
                FileHelper.PublishArchiveAndDeleteTempFile(exportSettings.ExportFilePath, tempFilePath,
                    _xbrlExportFormatResolutionService.IsCipcTaxonomy(authorityNode)
                        ? Path.GetFileNameWithoutExtension(exportSettings.ExportFilePath) + ".xhtml"
                        : isTaxonomyExtensionSupported
                            ? exportSettings.DefaultExportFileName + "/reports/" + exportSettings.ReportName + ".xhtml"
                            : Path.GetFileNameWithoutExtension(exportSettings.ExportFilePath) + ".html");

                if (exportSettings.ShouldCalculateHashes)
                {
                    CalculateHashes(exportSettings.ExportFilePath);
                }
            }
            else
            {
                FileHelper.PublishFileAndDeleteTempFile(exportSettings.ExportFilePath, tempFilePath);
            }
        }

        /// <summary>
        /// Writes a text file next to the export, named after it with ".hashes.txt" appended and
        /// overwritten if it exists. It holds the application name and version, the file name, the
        /// last write time, and the lowercase hex MD5 and SHA-256 of the exported file.
        /// </summary>
        private static void CalculateHashes(string exportPath)
        {
            var sb = new StringBuilder();
            sb.AppendLine(ApplicationInfo.Name + " v" + ApplicationInfo.Version);
            sb.AppendLine("---------------------------------------------------------");
            sb.AppendLine();
            sb.AppendLine("File name: " + Path.GetFileName(exportPath));
            sb.AppendLine($"Date modified: {File.GetLastWriteTime(exportPath)}");
            sb.AppendLine();
            sb.AppendLine("Calculated Hashes:");
            sb.AppendLine("MD5: " + GetHash(exportPath, System.Security.Cryptography.MD5.Create));
            sb.AppendLine("SHA256: " + GetHash(exportPath, System.Security.Cryptography.SHA256.Create));
            File.WriteAllText(exportPath + ".hashes.txt", sb.ToString());
        }

        /// <summary>
        /// The factory creates a fresh algorithm for each call, and both the algorithm and the
        /// read-only stream are disposed. The hash bytes become lowercase hex without dashes, so
        /// the bytes 0xAB and 0x01 give "ab01".
        /// </summary>
        private static string GetHash(string path, Func<System.Security.Cryptography.HashAlgorithm> createAlgorithm)
        {
            using (var md5 = createAlgorithm())
            {
                using (var stream = File.OpenRead(path))
                {
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
                }
            }
        }
    }
}
