/*
 * Opens a legacy-format document through the base opening logic, then rebuilds every segment. Each
 * segment's RadDocument content is adjusted, exported to DOCX in memory and reloaded as a
 * DevExpress Document. Before the conversion, tag annotation ranges and suppression markers become
 * bookmarks and near-zero indents are zeroed. After it, duplicate character style names, "_RANote"
 * bookmarks and TREF fields are rewritten. The bookmark names found in the converted content are
 * registered per segment in the document's repositories. Open then adds default styles, computes
 * the XBRL output flag and sets roll-forward relationships, in that order, on the rebuilt
 * document.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using EnsureThat;
using Ionic.Zip;
using Prism.Logging;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Common.TelerikExtensions;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.DocumentTables;
using Services.Serialization.Contracts;
using Services.Serialization.Contracts.DocumentOpening;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Data.Services;
using Tagging.Contracts;
using SuccincT.Options;
using Services.Contracts;
using Telerik.Windows.Documents.FormatProviders;
using Telerik.Windows.Documents.FormatProviders.OpenXml.Docx;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;
using Field = DevExpress.XtraRichEdit.API.Native.Field;
using Paragraph = Telerik.Windows.Documents.Model.Paragraph;
using Table = Telerik.Windows.Documents.Model.Table;
using TableCell = Telerik.Windows.Documents.Model.TableCell;

namespace Services.Serialization.DocumentOpening
{
    internal sealed class LegacyDocumentOpeningService :
        DocumentOpeningServiceBase, ILegacyDocumentOpeningService
    {
        /// <summary>
        /// Indents and table offsets within this distance of zero or of a style value count as
        /// rounding noise; the same threshold is used by both indentation clean-up steps.
        /// </summary>
        private const Double IndentationTolerance = 0.001;

        private readonly IDecimalTabStopService _decimalTabStopService;
        private readonly IDocumentFactory _documentFactory;
        private readonly IHeaderFooterService _headerFooterService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly IDocumentStylesService _documentStylesService;
        private readonly ILegacyRollForwardRelationshipResolver _legacyRollForwardRelationshipResolver;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// Reports the legacy version to the base opening logic.
        /// </summary>
        protected override Option<RatDocumentVersion> DocumentVersion { get; } =
            RatDocumentVersion.LegacyRa.Some<RatDocumentVersion>();

        /// <summary>
        /// Every dependency is checked with Ensure.That, so a null argument throws during
        /// construction rather than later during Open.
        /// </summary>
        public LegacyDocumentOpeningService(
            IRatDocumentReaderFactory ratDocumentReaderFactory,
            ITagRelatedCollectionConsistencyService tagRelatedCollectionConsistencyService,
            IDecimalTabStopService decimalTabStopService,
            IDocumentFactory documentFactory, IHeaderFooterService headerFooterService,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            IDocumentStylesService documentStylesService,
            ILegacyRollForwardRelationshipResolver legacyRollForwardRelationshipResolver,
            ILoggerFacade logger) :
            base(ratDocumentReaderFactory, tagRelatedCollectionConsistencyService)
        {
            Ensure.That(decimalTabStopService, "decimalTabStopService").IsNotNull();
            Ensure.That(documentFactory, "documentFactory").IsNotNull();
            Ensure.That(headerFooterService, "headerFooterService").IsNotNull();
            Ensure.That(documentTaxonomyFinder, "documentTaxonomyFinder").IsNotNull();
            Ensure.That(documentStylesService, "documentStylesService").IsNotNull();
            Ensure.That(legacyRollForwardRelationshipResolver, "legacyRollForwardRelationshipResolver").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();

            _decimalTabStopService = decimalTabStopService;
            _documentFactory = documentFactory;
            _headerFooterService = headerFooterService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _documentStylesService = documentStylesService;
            _legacyRollForwardRelationshipResolver = legacyRollForwardRelationshipResolver;
            _logger = logger;
        }

        protected override String DocumentEntryName => "radfile";

        /// <summary>
        /// base.Open must run first because every later step works on the segments, tag anchors and
        /// settings it loads. The relationship resolver runs last, on content that has already been
        /// converted.
        /// </summary>
        public override IRatDocument Open(OpenFileSettings openFileSettings)
        {
            IRatDocument document = base.Open(openFileSettings);
            document.EnsureValidDataModel(false);

            ReplaceSegmentContents(document);
            _documentStylesService.AddDefaultStyles(document);
            UpdateAuthorSettings(document);
            _legacyRollForwardRelationshipResolver.SetRelationships(document);

            return document;
        }

        /// <summary>
        /// Left empty, so this service reads no segment content from separate zip entries. The only
        /// segments processed are those base.Open placed in DocumentSegments.
        /// </summary>
        protected override void LoadDocumentSegmentsFromSeparateFiles(
            IRatDocument document, ZipFile zip, OpenFileSettings openFileSettings)
        {
        }

        private void ReplaceSegmentContents(IRatDocument document)
        {
            // Shared across all segments, so a duplicate-style warning for a given name is logged
            // at most once per Open.
            var styleWarnings = new HashSet<String>();

            // Copied to a list because the loop removes and re-adds segments, which would change
            // the collection being enumerated.
            IList<IRaSegmentContent> segments = document.DocumentSegments.GetAllSegments().ToList();

            foreach (IRaSegmentContent segment in segments)
            {
                // The segment is removed first so that its converted content can be added back
                // under the same SegmentId.
                document.DocumentSegments.Remove(segment.SegmentId);

                // Must run before PrepareSegmentLegacyContentToExport, which replaces the
                // DataTagAnnotationRangeStart inlines read here with bookmarks.
                SetUninitializedTagAnchorsProperties(document, segment.Content);

                PrepareSegmentLegacyContentToExport(segment.Content);

                // Suppression details are captured before conversion. Only the bookmark names
                // survive the DOCX round trip, and the condition type, suppression type and rule
                // id would otherwise be lost.
                IEnumerable<SuppressionBookmarkInfo> suppressionBookmarkInfos =
                    ConvertSuppressionMarkersToBookmarks(segment.Content);

                Document actualSegmentContent = ConvertToActualFormatSegmentContent(segment.Content, styleWarnings);
                ReplaceLegacyNoteNumberBookmarks(actualSegmentContent);
                ReplaceUnsupportedFields(actualSegmentContent);

                // Runs after the bookmark renaming and field replacement, so the repositories see
                // the final bookmark names.
                FillBookmarksRepository(document, actualSegmentContent, segment.SegmentId, suppressionBookmarkInfos);

                document.DocumentSegments.Add(segment.SegmentId, actualSegmentContent);
            }
        }

        /// <summary>
        /// Copies the read-only flag and the in-table position of each annotation start onto the
        /// tag anchor with the same TagIdRef. Starts whose TagIdRef matches no anchor are skipped.
        /// </summary>
        private static void SetUninitializedTagAnchorsProperties(
            IRatDocument document, RadDocument segmentContent)
        {
            foreach (DataTagAnnotationRangeStart dataRangeStart in
                segmentContent.EnumerateChildrenOfType<DataTagAnnotationRangeStart>())
            {
                ITagAnchor tagAnchor = document.TagAnchors.TryFind(dataRangeStart.TagIdRef);

                if (tagAnchor != null)
                {
                    tagAnchor.IsReadOnly = dataRangeStart.IsReadOnly;
                    tagAnchor.IsInsideTable = dataRangeStart.StartPos().IsPositionInsideTable;
                }
            }
        }

        /// <summary>
        /// Bookmark wrapping, leading-tab removal and the two indentation clean-ups run in this
        /// order on the legacy content, before the content is exported to DOCX.
        /// </summary>
        private void PrepareSegmentLegacyContentToExport(RadDocument document)
        {
            WrapTagAnnotationsByTagBookmarks(document);
            RemoveLeadingTabsInTableCells(document);
            HandleIndentationZeroDeviations(document);
            ResetDefaultIndentationInTables(document);
        }

        /// <summary>
        /// The changes are batched between BeginUpdate and EndUpdate. The starts are copied to a
        /// list because each Replace changes the inline collections being walked.
        /// </summary>
        private static void WrapTagAnnotationsByTagBookmarks(RadDocument document)
        {   
            document.BeginUpdate();
            
            foreach (DataTagAnnotationRangeStart rangeStart in
                document.EnumerateChildrenOfType<DataTagAnnotationRangeStart>().ToList())
            {
                AnnotationRangeEnd rangeEnd = rangeStart.End;
                // The casts assume that both range ends sit directly in paragraphs. The start and
                // end may lie in different paragraphs, so each is looked up separately.
                var rangeStartParagraph = (Paragraph)rangeStart.Parent;
                var rangeEndParagraph = (Paragraph)rangeEnd.Parent;

                var bookmarkStart = new BookmarkRangeStart(rangeStart.TagIdRef.GetAnchorBookmarkName());
                var bookmarkEnd = new BookmarkRangeEnd();
                // Pairing links the end to the start, so the two inlines form a single named
                // bookmark range after they are inserted.
                bookmarkEnd.PairWithStart(bookmarkStart);

                rangeStartParagraph.Inlines.Replace(rangeStart, bookmarkStart);
                rangeEndParagraph.Inlines.Replace(rangeEnd, bookmarkEnd);
            }

            document.EndUpdate();
        }

        /// <summary>
        /// Delegates to the decimal tab stop service for every table cell, with right alignment
        /// turned off.
        /// </summary>
        private void RemoveLeadingTabsInTableCells(RadDocument document)
        {
            _decimalTabStopService.RemoveLeadingTabs(
                document.EnumerateChildrenOfType<TableCell>(), document, shouldRightAlignCell: false);
        }

        /// <summary>
        /// For each paragraph, any of the four indents whose magnitude lies strictly between 0 and
        /// IndentationTolerance is set to exactly 0. The paragraphs are snapshotted with ToList
        /// before they are modified.
        /// </summary>
        private static void HandleIndentationZeroDeviations(RadDocument document)
        {
            foreach (Paragraph paragraph in document.EnumerateAllChildrenOfType<Paragraph>().ToList())
            {
                if (IsIndentationZeroDeviation(paragraph.FirstLineIndent))
                {
                    paragraph.FirstLineIndent = 0;
                }

                if (IsIndentationZeroDeviation(paragraph.HangingIndent))
                {
                    paragraph.HangingIndent = 0;
                }

                if (IsIndentationZeroDeviation(paragraph.LeftIndent))
                {
                    paragraph.LeftIndent = 0;
                }

                if (IsIndentationZeroDeviation(paragraph.RightIndent))
                {
                    paragraph.RightIndent = 0;
                }
            }
        }
        /// <summary>
        /// The check is strict at both ends. For example, 0.0004 and -0.0004 return true, while 0
        /// (already zero) and 0.001 (at the tolerance) return false.
        /// </summary>
        private static Boolean IsIndentationZeroDeviation(Double value)
        {
            var valueAbsolute = Math.Abs(value);
            return 0 < valueAbsolute && valueAbsolute < IndentationTolerance;
        }

        /// <summary>
        /// If the repository has no default table style, nothing changes. A table is reset only if
        /// it uses that exact style instance and has a negative indent within tolerance of the
        /// style's own indent. With a style indent of -5.4, a table at -5.4 becomes 0, while a
        /// table at -3 or +2 keeps its value.
        /// </summary>
        private static void ResetDefaultIndentationInTables(RadDocument document)
        {
            StyleDefinition defaultTableStyle = document.StyleRepository.GetValueOrNull(
                RadDocumentDefaultStyles.DefaultTableStyleName, includeImplicitStyles: true);

            if (defaultTableStyle is null)
            {
                return;
            }

            foreach (Table table in document.EnumerateAllChildrenOfType<Table>())
            {
                if (ReferenceEquals(table.Style, defaultTableStyle) &&
                    table.TableIndent < 0 &&
                    Math.Abs(table.TableIndent - defaultTableStyle.TableProperties.TableIndent) < IndentationTolerance)
                {
                    table.TableIndent = 0;
                }
            }
        }

        /// <summary>
        /// Each marker is replaced by an empty bookmark: the start is immediately followed by its
        /// end. The bookmark gets a unique name built from a new Guid. The returned list pairs each
        /// name with the marker's condition type, suppression type and rule id.
        /// </summary>
        private static IEnumerable<SuppressionBookmarkInfo> ConvertSuppressionMarkersToBookmarks(
            RadDocument document)
        {
            var suppressionBookmarkInfos = new List<SuppressionBookmarkInfo>();

            foreach (ContentSuppressionAnnotationMarker marker in
                document.EnumerateChildrenOfType<ContentSuppressionAnnotationMarker>().ToList())
            {
                var paragraph = (Paragraph)marker.Parent;

                String bookmarkName = BookmarkEx.GetSuppressionBookmarkName(Guid.NewGuid());
                var bookmarkStart = new BookmarkRangeStart(bookmarkName);
                var bookmarkEnd = new BookmarkRangeEnd();
                bookmarkEnd.PairWithStart(bookmarkStart);

                suppressionBookmarkInfos.Add(new SuppressionBookmarkInfo(
                    bookmarkName, marker.ConditionType, marker.SuppressionType, marker.GetRuleId()));

                paragraph.Inlines.Replace(marker, bookmarkStart);
                paragraph.Inlines.AddAfter(bookmarkStart, bookmarkEnd);
            }

            return suppressionBookmarkInfos;
        }

        /// <summary>
        /// The document is converted by exporting the RadDocument as DOCX into memory and loading
        /// those bytes into a factory-created DevExpress Document.
        /// </summary>
        private Document ConvertToActualFormatSegmentContent(
            RadDocument document, ISet<String> styleWarnings)
        {
            using (var ms = new MemoryStream())
            {
                new DocxFormatProvider().Export(document, ms);

                // Rewinds the stream after export; without this, LoadDocument would start reading
                // at the end of the written data.
                ms.Position = 0;

                Document convertedDocument = _documentFactory.CreateDocument();
                convertedDocument.LoadDocument(ms, DocumentFormat.OpenXml);

                FixDuplicationByNameInCharacterStyles(convertedDocument, styleWarnings);

                return convertedDocument;
            }
        }

        /// <summary>
        /// Within one ChangeStylesInEfficientWay call, character styles are grouped by name. In
        /// each group with more than one member, the first style keeps its name and the rest get
        /// numbered suffixes. For example, three styles named "Emphasis" become "Emphasis",
        /// "Emphasis 1" and "Emphasis 2".
        /// </summary>
        private void FixDuplicationByNameInCharacterStyles(Document document, ISet<String> styleWarnings)
        {
            // RAD tend to add unnecessary direct formatting when grouping characters to corresponding runs
            // that results in numerous style duplications DevExpress has to deal with.
            // These particular changes allow to mitigate the issue, as of version 16.1,
            // thereby prevents unnecessary memory consumption and improves performance.
            document.ChangeStylesInEfficientWay(d =>
            {
                var namesToDuplicates = d.CharacterStyles
                    .GroupBy(cs => cs.Name)
                    .Where(g => g.Count() > 1)
                    .ToList();

                foreach (IGrouping<String, CharacterStyle> duplicatesByName in namesToDuplicates)
                {
                    Int32 duplicateSerialNumber = 1;

                    var styleWarning = "Character style had a non-unique '" +
                        duplicatesByName.Key + "' name in a document converted from RAD.";

                    // HashSet.Add returns false for a message that has already been seen, so a
                    // name duplicated in several segments is logged only once.
                    if (styleWarnings.Add(styleWarning))
                    {
                        _logger.Info(styleWarning);
                    }

                    foreach (CharacterStyle duplicate in duplicatesByName.Skip(1))
                    {
                        duplicate.Name = $"{duplicatesByName.Key} {duplicateSerialNumber++}";
                    }
                }
            });
        }

        /// <summary>
        /// Each bookmark whose name starts with "_RANote" is recreated over the same range under
        /// the name produced by replacing "_RANote" with "RAPNote". The list is materialized first
        /// because Remove and Create change the Bookmarks collection.
        /// </summary>
        private static void ReplaceLegacyNoteNumberBookmarks(Document document)
        {
            foreach (Bookmark bookmark in document.Bookmarks.Where(b => b.Name.StartsWith("_RANote")).ToList())
            {
                string newName = bookmark.Name.Replace("_RANote", "RAPNote");

                // The range is captured before Remove, because the bookmark's own range is needed
                // to recreate it under the new name.
                var positionRange = document.CreateRange(bookmark.Range.Start, bookmark.Range.Length);

                document.Bookmarks.Remove(bookmark);
                document.Bookmarks.Create(positionRange, newName);
            }
        }

        /// <summary>
        /// Rewrites fields in the main body first, then passes the same routine to the
        /// header/footer service so that it is applied to each header and footer.
        /// </summary>
        private void ReplaceUnsupportedFields(Document document)
        {
            ReplaceUnsupportedFieldsInDocumentPart(document);
            _headerFooterService.UpdateHeadersAndFootersNew(document, ReplaceUnsupportedFieldsInDocumentPart);
        }

        /// <summary>
        /// The field code is split on spaces with empty parts dropped, and only codes with exactly
        /// two parts are inspected. For example, "TREF Note1" is deleted and "REF Note1" is created
        /// at the same start offset. The comparison with "TREF" ignores case because the option is
        /// upper-cased first. Fields are snapshotted because the collection changes inside the
        /// loop.
        /// </summary>
        private static void ReplaceUnsupportedFieldsInDocumentPart(SubDocument document)
        {
            // Field types unknown to RAP are detected by the whole code conditions only, thereby
            // REF field changes in RAD does not lead to an exception to be fired in RAP.
            foreach (Field field in document.Fields.ToList())
            {
                var fieldCodeParts = document.GetText(field.CodeRange)
                    .Split(' ').Select(cp => cp.Trim()).Where(cp => !String.IsNullOrEmpty(cp)).ToList();

                if (fieldCodeParts.Count == 2)
                {
                    var (option, value) = (fieldCodeParts[0], fieldCodeParts[1]);

                    // TREF replaced by REF
                    if (option.ToUpper() == "TREF")
                    {
                        // The start is stored as a plain offset before Delete, because the field's
                        // range no longer describes live content after the deletion.
                        Int32 fieldStartIndex = field.Range.Start.ToInt();
                        document.Delete(field.Range);
                        document.Fields.Create(document.CreatePosition(fieldStartIndex), "REF " + value);
                    }
                }
            }

            // Text boxes are processed by calling back into
            // ReplaceUnsupportedFieldsInDocumentPart, so text boxes nested inside text boxes are
            // also reached.
            ReplaceUnsupportedFieldsInTextBoxes(document);            
        }

        private static void ReplaceUnsupportedFieldsInTextBoxes(SubDocument document)
        {
            foreach (TextBox textBox in document.GetTextBoxes())
            {
                ReplaceUnsupportedFieldsInDocumentPart(textBox.Document);
            }
        }

        /// <summary>
        /// Content and anchor bookmark names from the converted segment are registered under its
        /// SegmentId. A suppression info is kept only if its bookmark name still exists in the
        /// converted content, matched case-insensitively.
        /// </summary>
        private static void FillBookmarksRepository(
            IRatDocument document, Document actualSegmentContent, Guid segmentId,
            IEnumerable<SuppressionBookmarkInfo> suppressionBookmarkInfos)
        {
            document.ContentBookmarks.AddRange(
                actualSegmentContent.GetAllContentBookmarks().Select(b => b.Name), segmentId);
            document.AnchorBookmarks.AddRange(
                actualSegmentContent.GetAllAnchorBookmarks().Select(b => b.Name), segmentId);

            var actualSuppressionBookmarks = actualSegmentContent.GetAllSuppressionBookmarks()
                .Select(b => b.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);

            IEnumerable<SuppressionBookmarkInfo> actualSuppressionBookmarkInfos =
                suppressionBookmarkInfos.Where(bi => actualSuppressionBookmarks.Contains(bi.BookmarkName));

            document.SuppressionBookmarks.AddRange(actualSuppressionBookmarkInfos, segmentId);
        }

        /// <summary>
        /// The flag is true for a DPM document, for a document that references any taxonomy, or
        /// when every entity has both a country of incorporation and a scheme. Because All returns
        /// true on an empty sequence, a document with no entities also gets true.
        /// </summary>
        private void UpdateAuthorSettings(IRatDocument document)
        {
            document.AuthorSettings.IsXbrlOutputRequired =
                document.IsDPMDocument ||
                DoesDocumentContainTaxonomy(document) ||
                AreAllDocumentEntitiesFilled(document);
        }

        private Boolean DoesDocumentContainTaxonomy(IRatDocument document) =>
            _documentTaxonomyFinder.GetAllReferencedTaxonomyIdentifiers(document).Any();

        private static Boolean AreAllDocumentEntitiesFilled(IRatDocument document) =>
            document.Entities.All(e => e.CountryOfIncorporation != null && e.Scheme != null);
    }
}
