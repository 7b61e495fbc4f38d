/*
 * Builds a review report inside the current segment's content of a document and links it to the
 * tagged text. A new first section at the very start receives a logo or banner and a series of
 * tables: report details, taxonomy references, entities, periods, currency units, scales, custom
 * secondary tags, validation results, negative values and extended tags. A second section appended
 * at the end lists every tag. Before these sections are filled, each anchor bookmark in the
 * content gets superscript reference numbers. The insert methods pass a text position from one to
 * the next, so blocks appear in call order. The shared table service is initialised with the
 * content document before any table is inserted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using Unity;
using Prism.Logging;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Enums;
using Data.Interfaces;
using GalveRia.Properties;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;
using GalveRia.TaggingInfrastructure;
using Tagging.Contracts;
using TaxonomyData;
using TaxonomyData.Enums;
using GalveRia.ValidationView;
using SuccincT.Options;
using Validation.Contracts;

namespace GalveRia.ReviewReport
{
    /// <summary>
    /// Fields hold only collaborators and the validation view model. Everything built during one
    /// generation travels through locals, collections passed as arguments and returned positions.
    /// </summary>
    internal sealed class PreviewReviewReportGenerationService : IPreviewReviewReportGenerationService
    {
        #region Private constant variables

        /// <summary>
        /// Limit for visible text tag values. A 20 character visible value keeps its first 15
        /// characters and gains an ellipsis; a value of 15 characters or fewer is kept whole.
        /// </summary>
        private const int TextTagValueDisplayLength = 15;
        /// <summary>
        /// Upper bounds in pixels for the client logo. Larger images are shrunk to fit inside 560
        /// by 110 before insertion, and smaller ones are left as they are.
        /// </summary>
        private const int ClientLogoMaxWidth = 560;
        private const int ClientLogoMaxHeight = 110;
        /// <summary>
        /// Appended to the logo path and also used to build the scaled copy's name by text
        /// replacement.
        /// </summary>
        private const string PngExtension = ".png";
        private const string ScaledPathPart = "-scaled";
        /// <summary>
        /// Joined to the resolved base folder to form the full logo path, before the extension is
        /// added.
        /// </summary>
        private const string ClientLogoPathPart = "\\GalveRia Professional\\ReviewReportLogo";

        #endregion

        #region Private readonly variables

        /// <summary>
        /// Supplies the selected authority name, the validation message and the validation results.
        /// All of them are read at generation time, so the report shows whatever the view model
        /// holds when it is built.
        /// </summary>
        private readonly ValidationViewModel _vvm;
        private readonly ILoggerFacade _logger;
        private readonly ITaxonomyService _taxonomyService;
        private readonly IDocumentFactory _documentFactory;
        private readonly IValidationService _validationService;
        private readonly IContinuousTagFinder _continuousTagFinder;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly IDocumentPageLayoutService _documentPageLayoutService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly IReviewReportTableService _reviewReportTableService;
        private readonly IBookmarkRenderingInfoCreationService _bookmarkRenderingInfoCreationService;
        private readonly IBookmarkHighlightingResolutionService _bookmarkHighlightingResolutionService;

        #endregion

        #region Constructor

        /// <summary>
        /// The container is used only to resolve the validation view model; every other
        /// collaborator is stored as given.
        /// </summary>
        public PreviewReviewReportGenerationService(
            ILoggerFacade logger,
            IUnityContainer container,
            ITaxonomyService taxonomyService,
            IDocumentFactory documentFactory,
            IValidationService validationService,
            IContinuousTagFinder continuousTagFinder,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            IDocumentPageLayoutService documentPageLayoutService,
            ICurrentDocumentService currentDocumentService,
            IGenericDataObjectFactory genericDataObjectFactory,
            IReviewReportTableService reviewReportTableService,
            IBookmarkRenderingInfoCreationService bookmarkRenderingInfoCreationService,
            IBookmarkHighlightingResolutionService bookmarkHighlightingResolutionService)
        {
            _logger = logger;
            _taxonomyService = taxonomyService;
            _documentFactory = documentFactory;
            _validationService = validationService;
            _continuousTagFinder = continuousTagFinder;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _documentPageLayoutService = documentPageLayoutService;
            _currentDocumentService = currentDocumentService;
            _genericDataObjectFactory = genericDataObjectFactory;
            _reviewReportTableService = reviewReportTableService;
            _bookmarkRenderingInfoCreationService = bookmarkRenderingInfoCreationService;
            _bookmarkHighlightingResolutionService = bookmarkHighlightingResolutionService;
            // Resolved once per instance, so every report built by this instance reads the same
            // view model object.
            _vvm = container.Resolve<ValidationViewModel>();
        }

        #endregion

        #region IPreviewReviewReportGenerationService members

        /// <summary>
        /// Writes the report into the document's current segment content, changing it in place.
        /// showXbrlElementNames switches tag columns between element names and standard labels.
        /// bookmarkHighlightingMode is passed only to the final anchor highlighting step.
        /// </summary>
        public void GeneratePreviewReviewReport(
            IRatDocument document, BookmarkHighlightingMode bookmarkHighlightingMode, bool showXbrlElementNames)
        {
            // Groups tags whose text is split over several places. Counting, indexing and
            // reference numbering then treat such a group as one logical tag.
            var continuousTagGroupContainer = _continuousTagFinder.CreateContinuousTagGroupContainer(document);
            // An Option. When no taxonomy is found, the custom secondary tags section and the
            // extended tags section are both left out.
            var taxonomy = _documentTaxonomyFinder.TryGetTaxonomy(document);
            var documentContent = document.CurrentSegment.NewContent;
            // Records bookmarks beginning at the very start of the content together with their
            // length before anything is inserted there, so they can be moved back behind the
            // report afterwards.
            var bookmarksToRename = documentContent.Bookmarks
                .Where(b => b.Range.Start == documentContent.Range.Start)
                .ToDictionary(b => b, b => b.Range.Length);

            // Must run before the anchor bookmarks are read and before tables are inserted,
            // because every later insertion relies on the new first section at position zero.
            InsertStartTechnicalSection(documentContent);

            // Collected from the model before the report is inserted. These are tag and anchor
            // data, not document positions, so later text insertions do not affect them.
            var allTagAnchorIds = document.TagAnchors.GetAllAnchorIds();
            var allTags = document.XbrlTags.GetTagsByAnchorRefs(allTagAnchorIds);
            var allTagAnchors = document.TagAnchors.GetAnchors(allTagAnchorIds);

            // Filled by the two construct passes below and read again only when the tag list
            // section is appended.
            var reviewReportTags = new List<ReviewReportTagItem>();
            // Records the anchors handled as visible so the hidden pass can exclude them.
            var visibleTagAnchors = new List<ITagAnchor>();

            // The visible pass must run before the hidden pass because it fills visibleTagAnchors.
            // It also inserts superscript references into the content, so it runs before
            // highlighting reads the final bookmark ranges.
            var tagsWithNegativeValues = ConstructVisibleItems(
                document, documentContent, showXbrlElementNames, continuousTagGroupContainer, reviewReportTags, visibleTagAnchors);
            tagsWithNegativeValues.AddRange(ConstructHiddenItems(
                document, showXbrlElementNames, reviewReportTags, visibleTagAnchors));

            // Groups all report insertions into one update, which is closed by EndUpdate at the
            // end of the method.
            documentContent.BeginUpdate();

            // Every later table call passes only a position, so the service is given the content
            // document here, before any table is inserted.
            _reviewReportTableService.InitializeDocument(documentContent);
            // Each Insert method returns the position where the next block goes. Threading this
            // value keeps the report sections in the order of these calls even though all of them
            // go into the first section.
            var lastInsertedPosition = InsertFileInfo(document, documentContent, allTags, continuousTagGroupContainer);
            lastInsertedPosition = InsertEntitiesPeriodsUnitsScalesInfo(
                document, documentContent, allTags, allTagAnchors, continuousTagGroupContainer, lastInsertedPosition);
            // Without a taxonomy the position is passed on unchanged, so the validation section
            // follows the units and scales tables directly.
            lastInsertedPosition = taxonomy.HasValue ? InsertCustomSecondaryTagsInfoIfExist(
                document, documentContent, taxonomy.Value, lastInsertedPosition) : lastInsertedPosition;
            // Returns the position after the validation table, which is where the negative-value
            // section begins.
            lastInsertedPosition = InsertValidationInfo(documentContent, lastInsertedPosition);
            // Returns nothing because it writes the last blocks of the front section. The tag list
            // does not depend on it.
            InsertSpecificTagsInfo(document, taxonomy, tagsWithNegativeValues, documentContent, showXbrlElementNames, lastInsertedPosition);
            // Unlike the blocks above, the tag list goes into a new section appended after the
            // original content, not into the first section.
            InsertTagsInfo(reviewReportTags, documentContent);

            // Iterates the bookmarks recorded before any insertion, together with their original
            // lengths.
            foreach (var bookmarkWithLenght in bookmarksToRename)
            {
                var (bookmark, length) = bookmarkWithLenght;
                var bookmarkName = bookmark.Name;
                // The report is inserted ahead of the document start, so bookmarks that began
                // there would now start at the report; each is recreated at the start of the
                // section that holds its end, keeping its original length.
                var sectionWithBookmark = documentContent.Sections.First(s => s.Range.Contains(bookmark.Range.End));
                // Removing and recreating the bookmark is how it is moved; the name is read
                // beforehand so it survives the removal.
                documentContent.Bookmarks.Remove(bookmark);
                // Example: a bookmark that started at position 0 with length 40 is recreated at
                // the start of the section that now holds its end, again with length 40.
                documentContent.Bookmarks.Create(sectionWithBookmark.Range.Start, length, bookmarkName);
            }

            // Runs after the bookmarks have been moved and the tag list appended, so colours apply
            // to the final ranges.
            SetBackgroundColorOfAnchorBookmarks(document, documentContent, bookmarkHighlightingMode);

            documentContent.EndUpdate();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// After this call Sections[0] is the empty report section and Sections[1] holds the
        /// original content. Every later insertion at Range.Start therefore lands in the report
        /// section.
        /// </summary>
        private void InsertStartTechnicalSection(Document document)
        {
            // A paragraph inserted at the start may land inside a table cell that starts the
            // document; the cell's start paragraph index is then moved via reflection onto the new
            // paragraph so the section break below does not split the table model.
            var paragraph = ((NativeParagraph)document.Paragraphs.Insert(document.Range.Start)).InnerParagraph;
            // GetCell returns null when the new paragraph is not inside a table, and the
            // adjustment below is then skipped.
            var cell = paragraph.GetCell();

            if (cell != null)
            {
                // The piece table method is found by its name and parameter types, so it must
                // match that signature in the rich edit model for the call to succeed.
                paragraph.PieceTable.GetInstanceMethod("ChangeCellStartParagraphIndex", new[]
                {
                    typeof(DevExpress.XtraRichEdit.Model.TableCell),
                    typeof(DevExpress.XtraRichEdit.Model.ParagraphIndex)
                }).Invoke(paragraph.PieceTable, new object[] { cell, paragraph.Index});
            }

            // Inserting a section at the start produces a leftover empty paragraph at the head of
            // the old first section, which is deleted so the original content keeps its layout.
            var newSection = document.InsertSection(document.Range.Start);
            // After the insertion Sections[1] is the former first section; its first paragraph is
            // the leftover one.
            document.Delete(document.Sections[1].Paragraphs[0].Range);

            // Resets formatting on the new report section only; the original content keeps its own
            // formatting.
            SetTechnicalSectionProperties(document, newSection);
            // The original content restarts its page numbering instead of counting the report
            // pages.
            document.Sections[1].PageNumbering.ContinueNumbering = false;
        }

        /// <summary>
        /// Resets characters, paragraphs, numbering, headers, footers, columns and page layout so
        /// the report section does not inherit formatting from the document content it was split
        /// from.
        /// </summary>
        private void SetTechnicalSectionProperties(Document document, Section section)
        {
            // Copying the document defaults over the whole section range replaces any inherited
            // font settings in one update.
            var characterProperties = document.BeginUpdateCharacters(section.Range);
            characterProperties.CopyCharacterProperties(document.DefaultCharacterProperties);
            document.EndUpdateCharacters(characterProperties);

            // Paragraph formatting is reset the same way, with the document's default paragraph
            // properties.
            var paragraphProperties = document.BeginUpdateParagraphs(section.Range);
            paragraphProperties.CopyParagraphProperties(document.DefaultParagraphProperties);
            document.EndUpdateParagraphs(paragraphProperties);

            // Page numbering, headers and footers are cleared so the report pages show none of the
            // original content's running text.
            section.ResetPageNumbering();
            section.ClearHeaders();
            section.ClearFooters();

            SetDefaultSectionColumn(section);
            // Page size and margins come from the layout service's default rather than from the
            // neighbouring section.
            _documentPageLayoutService.SetDefaultLayout(section);
        }

        /// <summary>
        /// A new blank document is created on each call only to read its column settings.
        /// </summary>
        private void SetDefaultSectionColumn(Section section)
        {
            // Columns are copied from a freshly created blank document so the section gets the
            // default single-column setting regardless of the source document.
            section.Columns.SetColumns(_documentFactory.CreateDocument().Sections[0].Columns.GetColumns());
        }

        /// <summary>
        /// Builds the opening block at the start of the report section: image, title, details
        /// header, details table, taxonomy header and taxonomy table. Returns the end position of
        /// the taxonomy table for the next section.
        /// </summary>
        private int InsertFileInfo(
            IRatDocument document,
            Document contentDocument,
            IReadOnlyCollection<IXbrlTag> allTags,
            ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            // Either the client logo or the built-in banner is always inserted; its end position
            // becomes the anchor for every following header and table.
            int lastInsertedPosition;

            // Path lookup, scaling and image insertion all sit in this try, so a failure in any of
            // them leads to the banner.
            try
            {
                var clientLogoPath = GetClientLogoPath();

                // A missing logo is turned into an exception so the catch below falls back to the
                // banner through a single path.
                if (!File.Exists(clientLogoPath))
                {
                    throw new FileNotFoundException("There is no client logo file.");
                }

                // The stream must stay open while the image is inserted because an image loaded
                // from a stream needs it for its lifetime.
                using (var fileStream = new FileStream(ScaleClientLogoIfNeeded(clientLogoPath), FileMode.Open))
                {
                    // The image is placed at the very start of the content, and its end position
                    // becomes the anchor for the title.
                    lastInsertedPosition = contentDocument.Images.Insert(contentDocument.Range.Start, Image.FromStream(fileStream)).Range.End.ToInt();
                }
            }
            catch (Exception e)
            {
                // The full exception text is logged at info level, including for a plain missing
                // logo.
                _logger.Info(e.ToString());
                // The choice depends on the currently open document's type, not on the document
                // argument. A Report gets the report banner and any other type gets the template
                // banner.
                var uriPath = _currentDocumentService.CurrentDocument.Type == DocumentType.Report ?
                    "/GalveRia.Professional;component/Images/ReportBanner.png" :
                    "/GalveRia.Professional;component/Images/TemplateBanner.png";

                // Reads the banner from the application's embedded resources using a relative pack
                // URI.
                var stream = Application.GetResourceStream(new Uri(uriPath, UriKind.RelativeOrAbsolute)).Stream;

                lastInsertedPosition = contentDocument.Images.Insert(contentDocument.Range.Start, Image.FromStream(stream)).Range.End.ToInt();
            }

            // The title is set at size 26. The details header below and the other section headers
            // use 16.
            lastInsertedPosition = InsertHeaderParagraph(
                contentDocument, lastInsertedPosition, 26, Resources.PreviewReviewReportReviewReportText);
            lastInsertedPosition = InsertHeaderParagraph(
                contentDocument, lastInsertedPosition, 16, Resources.PreviewReviewReportReportDetailsText);

            // Built once here and used for the created, modified and current time values in the
            // details table.
            var documentCultureInfo = GetDocumentCultureInfo(document);
            lastInsertedPosition = CreateReportDetailsTable(lastInsertedPosition, documentCultureInfo);
            lastInsertedPosition = InsertHeaderParagraph(contentDocument, lastInsertedPosition, 16, Resources.PreviewReviewReportTaxonomyReferences);
            // Only the first taxonomy reference is shown. When there is none, FirstOrDefault gives
            // null and the table shows its no-reference message.
            lastInsertedPosition = CreateTaxonomyReferencesTable(
                document.TaxonomyReferences.GetAllTaxonomies().FirstOrDefault(), allTags, lastInsertedPosition, continuousTagGroupContainer);

            return lastInsertedPosition;
        }

        private static string GetClientLogoPath()
        {
            // The logo lives three directory levels above the per-user roaming configuration file;
            // a null parent makes the path start with the relative part only, so the existence
            // check fails and the banner is used.
            return Directory.GetParent(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming).FilePath)?.Parent?.Parent?.FullName
                + ClientLogoPathPart + PngExtension;
        }

        /// <summary>
        /// Returns the path of a freshly written PNG copy in every case, including when no scaling
        /// was needed and the original image is saved again unchanged.
        /// </summary>
        private static string ScaleClientLogoIfNeeded(string filePath)
        {
            // Loads the original logo from disk.
            var image = Image.FromFile(filePath);
            // The scaled copy sits next to the original with a suffix before the extension, for
            // example Logo.png becomes Logo-scaled.png, and is rewritten on every run.
            var scaledFilePath = filePath.Replace(PngExtension, ScaledPathPart + PngExtension);
            var scaledImage = ScaleImage(image, ClientLogoMaxWidth, ClientLogoMaxHeight);

            // FileMode.Create overwrites any scaled copy left from an earlier report.
            using (var fileStream = new FileStream(scaledFilePath, FileMode.Create))
            {
                scaledImage.Save(fileStream, ImageFormat.Png);
                return scaledFilePath;
            }
        }

        /// <summary>
        /// Shrinks an image to fit within the bounds while keeping its aspect ratio; images already
        /// inside the bounds are returned unchanged, and images are never enlarged.
        /// </summary>
        private static Image ScaleImage(Image image, int maxWidth, int maxHeight)
        {
            // Returns the same instance, so the caller saves the original pixels unchanged.
            if (image.Width <= maxWidth && image.Height <= maxHeight)
            {
                return image;
            }

            var ratioX = (double)maxWidth / image.Width;
            var ratioY = (double)maxHeight / image.Height;

            // The smaller ratio decides so both sides fit; a 1120x110 image gives ratios 0.5 and
            // 1.0, so it becomes 560x55.
            var ratio = Math.Min(ratioX, ratioY);

            // The casts truncate fractions. An extremely flat image such as 56000 by 1 gets a
            // height of 0, and the Bitmap constructor then throws; InsertFileInfo catches that and
            // falls back to the banner.
            var newWidth = (int)(image.Width * ratio);
            var newHeight = (int)(image.Height * ratio);

            // A new bitmap of the target size is drawn with the whole source image stretched into
            // it.
            var newImage = new Bitmap(newWidth, newHeight);
            using (var graphics = Graphics.FromImage(newImage))
            {
                graphics.DrawImage(image, 0, 0, newWidth, newHeight);
            }

            return newImage;
        }

        /// <summary>
        /// Opens a new page, then writes subheaders at size 11 with one table each for entities,
        /// periods, currency units and scales. Returns the end of the scales table.
        /// </summary>
        private int InsertEntitiesPeriodsUnitsScalesInfo(
            IRatDocument document,
            Document contentDocument,
            IEnumerable<IXbrlTag> allTags,
            IReadOnlyCollection<ITagAnchor> allAnchors,
            ContinuousTagGroupContainer continuousTagGroupContainer,
            int startPosition)
        {
            // true starts this section on a new page. The subheaders below pass nothing and so
            // stay on the current page.
            var insertedPosition = InsertHeaderParagraph(
                contentDocument, startPosition, 16, Resources.PreviewReviewReportPeriodsEntitiesUnitsScalesText, true);
            insertedPosition = InsertHeaderParagraph(contentDocument, insertedPosition, 11, Resources.PreviewReviewReportEntitiesText);
            insertedPosition = CreateEntitiesTable(document, continuousTagGroupContainer, insertedPosition);
            insertedPosition = InsertHeaderParagraph(contentDocument, insertedPosition, 11, Resources.PreviewReviewReportPeriodsText);
            insertedPosition = CreatePeriodsTable(document, continuousTagGroupContainer, insertedPosition);
            insertedPosition = InsertHeaderParagraph(contentDocument, insertedPosition, 11, Resources.PreviewReviewReportUnitsText);
            insertedPosition = CreateCurrenciesUsedTable(allTags, insertedPosition);
            insertedPosition = InsertHeaderParagraph(contentDocument, insertedPosition, 11, Resources.PreviewReviewReportScalesText);
            insertedPosition = CreateScalesTable(allAnchors, insertedPosition);

            return insertedPosition;
        }

        /// <summary>
        /// For each typed domain member of the document's taxonomy, writes its name, the labels of
        /// matching typed dimensions and a value table.
        /// </summary>
        private int InsertCustomSecondaryTagsInfoIfExist(
            IRatDocument document,
            Document contentDocument,
            ApplicationTaxonomy taxonomy,
            int startPosition)
        {
            var typedDomainMembers = document.TypedDomainMembers;
            var insertedPosition = startPosition;

            // With no typed domain members the whole section, including its page break and header,
            // is skipped.
            if (!typedDomainMembers.Any())
            {
                return insertedPosition;
            }

            insertedPosition = InsertHeaderParagraph(
                contentDocument, insertedPosition, 16, Resources.PreviewReviewReportCustomSecondaryTagsText, true);

            // The taxonomy schema name is written once as a subheader above all members.
            var taxonomySchemaName = taxonomy.SchemaName;
            insertedPosition = InsertHeaderParagraph(contentDocument, insertedPosition, 11, taxonomySchemaName);

            // Only members of the document taxonomy are listed, in reverse order of the
            // collection.
            foreach (var typedDomainMember in typedDomainMembers.Where(tdm => tdm.TaxonomyId == taxonomy.UniqueId).Reverse())
            {
                insertedPosition = InsertInfoParagraph(
                    contentDocument, insertedPosition, 10, Resources.PreviewReviewReportCustomSecondaryTagsNameText, "\t" + typedDomainMember.DisplayName);

                // Deferred query, evaluated by the loop below. Matching is on domain name equal to
                // the member's element name.
                var foundTypedDimensions = taxonomy.TypedDimensions.Where(
                    dimension => dimension.Domains.Any(domain => domain.Name == typedDomainMember.ElementName));

                var allTypedDimensionLabels = string.Empty;
                // Example: matching labels A and B give "A" on the first pass and "A, B" on the
                // second.
                var counter = 1;

                // Joins the labels of all typed dimensions whose domain matches the member,
                // separated by commas; an empty result leaves only the tab.
                foreach (var foundTypedDimension in foundTypedDimensions)
                {
                    allTypedDimensionLabels = counter == 1
                        ? foundTypedDimension.DisplayLabel
                        : allTypedDimensionLabels + ", " + foundTypedDimension.DisplayLabel;
                    counter++;
                }

                insertedPosition = InsertInfoParagraph(
                    contentDocument,
                    insertedPosition,
                    10,
                    Resources.PreviewReviewReportCustomSecondaryTagsDimensionsText,
                    "\t" + allTypedDimensionLabels);

                // Each member's table follows its two info lines, and the returned end position is
                // where the next member starts.
                insertedPosition = CreateCustomSecondaryTagsTable(typedDomainMember, insertedPosition);
            }

            return insertedPosition;
        }

        /// <summary>
        /// Writes the authority name and validation message as tabbed info lines, then the table of
        /// failed results. Returns the end of that table.
        /// </summary>
        private int InsertValidationInfo(Document contentDocument, int startPosition)
        {
            var insertedPosition = InsertHeaderParagraph(
                contentDocument, startPosition, 16, Resources.PreviewReviewGalveRiaValidationResultsText, true);
            insertedPosition = InsertInfoParagraph(
                contentDocument, insertedPosition, 11, Resources.PreviewReviewGalveRiaText, "\t" + _vvm.GetSelectedAuthorityName());
            insertedPosition = InsertInfoParagraph(
                contentDocument, insertedPosition, 11, Resources.PreviewReviewReportResultText, "\t" + _vvm.ValidationMessage);
            insertedPosition = CreateValidationsTable(insertedPosition);

            return insertedPosition;
        }

        /// <summary>
        /// Always writes the negative-value table with its two explanatory lines. The extended tags
        /// table follows only under the condition below.
        /// </summary>
        private void InsertSpecificTagsInfo(
            IRatDocument document,
            Option<ApplicationTaxonomy> taxonomy,
            IList<(string, string)> tagsWithNegativeValues,
            Document contentDocument,
            bool showXbrlElementNames,
            int startPosition)
        {
            var insertedPosition = InsertHeaderParagraph(
                contentDocument, startPosition, 16, Resources.PreviewReviewReportNegativeValueTagsText, true);
            // The list comes from both visible and hidden tags, in the order they were processed.
            insertedPosition = CreateNegativeValueTable(contentDocument, tagsWithNegativeValues, insertedPosition);
            insertedPosition = InsertHeaderParagraph(
                contentDocument, insertedPosition, 10, Resources.PreviewReviewReportNegativeTagsTableExplanationText);
            insertedPosition = InsertHeaderParagraph(
                contentDocument, insertedPosition, 10, Resources.PreviewReviewReportNegativeTagsTableHelpText);

            // The extended-tags section appears only when the taxonomy supports extensions and a
            // taxonomy was found; the negative-value section is always written.
            if (!_documentTaxonomyFinder.DoesTaxonomySupportExtension(document) || !taxonomy.Match(out var taxonomyClass))
            {
                return;
            }

            insertedPosition = InsertHeaderParagraph(
                contentDocument, insertedPosition, 16, Resources.PreviewReviewReportExtendedTagsText, true);

            // The returned position is ignored because this is the last block of the front
            // section.
            CreateExtensionNodesTable(taxonomyClass, showXbrlElementNames, insertedPosition);
        }

        /// <summary>
        /// Appends a separate section after the original content and fills it with the full tag
        /// list table.
        /// </summary>
        private void InsertTagsInfo(IReadOnlyCollection<ReviewReportTagItem> reviewReportTags, Document documentContent)
        {
            // Anchor bookmarks that end at the very end of the content would be stretched over the
            // appended tag list, so they are removed here and recreated with their saved start and
            // length afterwards.
            var anchorBookmarkNamesWithContainerIds = documentContent.Bookmarks
                .Where(b => b.Range.End == documentContent.Range.End && b.IsAnchorBookmark())
                .Select(b => (b.Name, b.Range.Start.ToInt(), b.Range.Length)).ToList();
            foreach (var bookmarkNameWithContainerId in anchorBookmarkNamesWithContainerIds)
            {
                var (bookmarkName, _, _) = bookmarkNameWithContainerId;
                documentContent.Bookmarks.Remove(documentContent.Bookmarks[bookmarkName]);
            }
            // A temporary paragraph gives the appended section a clean break from the content; it
            // is deleted once the section exists.
            var technicalParagraph = documentContent.Paragraphs.Insert(documentContent.Range.End);
            // AppendSection creates the new section at the end, after the temporary paragraph.
            var newSection = documentContent.AppendSection();
            documentContent.Delete(technicalParagraph.Range);

            SetTechnicalSectionProperties(documentContent, newSection);

            // Inserting one position before the section end places the header inside the new
            // section rather than after its final paragraph mark.
            var lastInsertedPosition = InsertHeaderParagraph(documentContent, newSection.Range.End.ToInt() - 1, 16, Resources.PreviewReviewReportTagsText);

            // The table is inserted at the position returned by the header, directly below it.
            CreateReviewTable(documentContent, reviewReportTags, lastInsertedPosition);
            // The section's initial empty paragraph would otherwise remain above the header.
            documentContent.Delete(newSection.Paragraphs.First().Range);

            foreach (var bookmarkNameWithContainerId in anchorBookmarkNamesWithContainerIds)
            {
                var (bookmarkName, startPosition, length) = bookmarkNameWithContainerId;
                // The saved start and length are reused unchanged. Everything added here comes
                // after those ranges, so their positions still hold.
                documentContent.Bookmarks.Create(documentContent.CreateRange(startPosition, length), bookmarkName);
            }
        }

        /// <summary>
        /// Uses the document's format culture. For example, a configured format of dd.MM.yyyy
        /// changes only the short date part of the formatted values.
        /// </summary>
        private static CultureInfo GetDocumentCultureInfo(IRatDocument document)
        {
            // The configured custom date format, when present, replaces the short date pattern
            // used for the report's date and time values.
            var documentCulture = new CultureInfo(document.FormatCulture);

            // The lambda runs only when a custom format is set; otherwise the culture's own
            // pattern stays.
            document.AuthorSettings.DateCustomFormat.MatchExec(dcf =>
            {
                documentCulture.DateTimeFormat.ShortDatePattern = dcf;
            });

            return documentCulture;
        }

        /// <summary>
        /// Inserts a grey header paragraph and returns the position just before its paragraph mark,
        /// which is where the next block is inserted.
        /// </summary>
        private static int InsertHeaderParagraph(
            Document document, int previousContentEndPosition, float fontSize, string text, bool shouldParagraphBeOnNextPage=false)
        {
            // The paragraph is created at the given position, which is usually the end position
            // returned by the previous block.
            var paragraph = document.Paragraphs.Insert(document.CreatePosition(previousContentEndPosition));

            paragraph.Alignment = ParagraphAlignment.Left;
            // true starts the header on a new page, which is how each major section begins a page.
            paragraph.PageBreakBefore = shouldParagraphBeOnNextPage;
            document.InsertText(paragraph.Range.Start, text);
            SetCharacterProperties(document, paragraph.Range, fontSize, Color.Gray);

            // Example: a header paragraph ending at position 120 returns 119, just before its
            // paragraph mark, so the next block goes directly after the header text.
            return paragraph.Range.End.ToInt() - 1;
        }

        /// <summary>
        /// Writes a grey label followed by a black value in one paragraph. Callers put a tab at the
        /// start of the value so it lines up at the tab stop.
        /// </summary>
        private static int InsertInfoParagraph(Document document, int startPosition, float fontSize, string defaultText, string info)
        {
            var paragraph = document.Paragraphs.Insert(document.CreatePosition(startPosition));

            paragraph.Alignment = ParagraphAlignment.Left;
            paragraph.PageBreakBefore = false;

            // The label goes first, at the start of the new paragraph.
            var defaultTextRange = document.InsertText(paragraph.Range.Start, defaultText);
            SetCharacterProperties(document, defaultTextRange, fontSize, Color.Gray);

            // The value goes just before the paragraph mark, after the label, with a tab stop so
            // all values line up in one column.
            var infoRange = document.InsertText(document.CreatePosition(paragraph.Range.End.ToInt() - 1), info);
            var tabs = paragraph.BeginUpdateTabs(true);
            // Position 3 is expressed in the document's measurement unit. A left-aligned stop puts
            // the value's first character there.
            var tab = new TabInfo
            {
                Position = 3,
                Alignment = TabAlignmentType.Left
            };
            tabs.Add(tab);
            SetCharacterProperties(document, infoRange, fontSize, Color.Black);
            // The tab list is applied to the paragraph only when EndUpdateTabs is called.
            paragraph.EndUpdateTabs(tabs);

            return paragraph.Range.End.ToInt() - 1;
        }

        /// <summary>
        /// Sets size and colour on the range and leaves all other character formatting unchanged.
        /// </summary>
        private static void SetCharacterProperties(Document document, DocumentRange range, float fontSize, Color fontColor)
        {
            var characterProperties = document.BeginUpdateCharacters(range);
            characterProperties.FontSize = fontSize;
            characterProperties.ForeColor = fontColor;
            document.EndUpdateCharacters(characterProperties);
        }

        /// <summary>
        /// Two-column table of name, file path, created, modified and generation time. Returns the
        /// table end so the next header follows it.
        /// </summary>
        private int CreateReportDetailsTable(int previousContentEndPosition, CultureInfo documentCultureInfo)
        {
            var table = _reviewReportTableService.InsertReportDetailsTable(previousContentEndPosition, 2);
            var headerRow = _reviewReportTableService.FillHeaderRow(table, Resources.PreviewReviewReportReportNameText, _currentDocumentService.CurrentDocument.Title);
            // Widths are shares that add up to 100 in every table of this report, for example 20
            // and 80 here.
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 20, 80);

            // An unsaved document shows a fixed text instead of an empty path.
            var fileName = _currentDocumentService.CurrentDocument.IsSaved
                ? _currentDocumentService.CurrentDocument.FilePath : Resources.PreviewReviewReportFileNameReportNotSavedYetText;
            _reviewReportTableService.AddTableRowWithValues(table, Resources.PreviewReviewReportFileNameText, fileName);

            // A saved document whose file is gone shows a moved-or-deleted text instead of
            // throwing from the file time lookups.
            var created = _currentDocumentService.CurrentDocument.IsSaved
                ? File.Exists(_currentDocumentService.CurrentDocument.FilePath)
                ? File.GetCreationTime(_currentDocumentService.CurrentDocument.FilePath).ToString(documentCultureInfo)
                : Resources.PreviewReviewReportCreatedFileHasBeedMovedOrDeletedText
                : Resources.PreviewReviewReportCreatedReportNotSavedYetText;
            _reviewReportTableService.AddTableRowWithValues(table, Resources.PreviewReviewReportCreatedText, created);

            // Uses the same three cases as the created value: unsaved, saved but missing file, or
            // the file's last write time.
            var modified = _currentDocumentService.CurrentDocument.IsSaved
                ? File.Exists(_currentDocumentService.CurrentDocument.FilePath) ?
                File.GetLastWriteTime(_currentDocumentService.CurrentDocument.FilePath).ToString(documentCultureInfo)
                : Resources.PreviewReviewReportFileMovedOrDeleted
                : Resources.PreviewReviewReportReportNotSavedYet;
            _reviewReportTableService.AddTableRowWithValues(table, Resources.PreviewReviewReportModifiedText, modified);

            // The generation time uses the same culture, so it follows the custom short date
            // pattern when one is set.
            var dateAndTime = DateTime.Now.ToString(documentCultureInfo);
            _reviewReportTableService.AddTableRowWithValues(table, Resources.PreviewReviewReportDateAndTimeText, dateAndTime);

            // Applied to every row, including the header row.
            table.ForEachRow(UncheckBreakAcrossPagesProperty);

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// Shows the taxonomy name and the total tag count in a single row, or a message row when
        /// there is no reference.
        /// </summary>
        private int CreateTaxonomyReferencesTable(
            ITaxonomyIdentifier taxonomyReference,
            IEnumerable<IXbrlTag> allTags,
            int previousContentEndPosition,
            ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            var table = _reviewReportTableService.InsertDefaultTable(previousContentEndPosition, 2);
            var headerRow = _reviewReportTableService.FillHeaderRow(
                table,
                Resources.PreviewReviewReportGetTaxonomyReferencesTableTaxonomyText,
                Resources.PreviewReviewReportGetTaxonomyReferencesTableNumberOfTagsText);
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 75, 25);

            if (taxonomyReference == null)
            {
                _reviewReportTableService.InsertMessageRow(table, Resources.PreviewReviewReportGetTaxonomyReferencesTableNoTaxonomyReferencesFoundText);
            }
            else
            {
                // Returns a display name and a version, which are combined below only when both
                // are present.
                var (nameToDisplay, version) = _taxonomyService.GetTaxonomyNameWithEntryPoint(taxonomyReference);
                // Name and version are combined only when both are present; otherwise the name is
                // shown as returned.
                if (!string.IsNullOrWhiteSpace(nameToDisplay) && !string.IsNullOrWhiteSpace(version))
                {
                    nameToDisplay = string.Format(Resources.PreviewReviewReportTaxonomyReferenceText, nameToDisplay, version);
                }

                // The count covers all tags of the document, and each continuous group counts
                // once.
                _reviewReportTableService.AddDefaultStyleTableRowWithValues(table, nameToDisplay, GetTagCount(allTags, continuousTagGroupContainer).ToString());
            }

            table.ForEachRow(UncheckBreakAcrossPagesProperty);

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// One row per entity with name, scheme URI, identifier and tag count. Any empty text
        /// becomes a single space.
        /// </summary>
        private int CreateEntitiesTable(IRatDocument document, ContinuousTagGroupContainer continuousTagGroupContainer, int startPosition)
        {
            var table = _reviewReportTableService.InsertDefaultTable(startPosition, 4);
            var headerRow = _reviewReportTableService.FillHeaderRow(table,
                Resources.PreviewReviewReportGetEntityTableEntityNameText,
                Resources.PreviewReviewReportGetEntityTableUrlText,
                Resources.PreviewReviewReportGetEntityTableEntityIdentifierText,
                Resources.PreviewReviewReportGetEntityTableTagsText);
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 20, 45, 25, 10);

            if (!document.Entities.Any())
            {
                _reviewReportTableService.InsertMessageRow(table, Resources.PreviewReviewReportGetEntityTableNoEntityFoundText);
            }
            else
            {
                foreach (var entity in document.Entities)
                {
                    // Tag counts are per entity, using the tags that reference this entity's id.
                    _reviewReportTableService.AddDefaultStyleTableRowWithValues(table,
                        string.IsNullOrEmpty(entity.Name) ? " " : entity.Name,
                        string.IsNullOrEmpty(entity.Scheme.SchemeUri) ? " " : entity.Scheme.SchemeUri,
                        string.IsNullOrEmpty(entity.EntityIdentifier) ? " " : entity.EntityIdentifier,
                        GetTagCount(document.XbrlTags.GetTagsByEntityRef(entity.Id), continuousTagGroupContainer).ToString());
                }
            }

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// One row per period with category, name and short code, start date, end date and tag
        /// count.
        /// </summary>
        private int CreatePeriodsTable(IRatDocument document, ContinuousTagGroupContainer continuousTagGroupContainer, int startPosition)
        {
            var table = _reviewReportTableService.InsertDefaultTable(startPosition, 4);
            var headerRow = _reviewReportTableService.FillHeaderRow(table,
                Resources.PreviewReviewReportGetPeriodTableNameText,
                Resources.PreviewReviewReportGetPeriodTableStartDateText,
                Resources.PreviewReviewReportGetPeriodTableEndDateText,
                Resources.PreviewReviewReportGetPeriodTableTagsText);
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 44, 23, 23, 10);

            if (!document.Periods.Any())
            {
                _reviewReportTableService.InsertMessageRow(table, Resources.PreviewReviewReportGetPeriodTableNoPeriodFoundText);
            }
            else
            {
                foreach (var period in document.Periods)
                {
                    // Category 1 is shown as the previous period and every other value as the
                    // current period.
                    var periodCategory = period.CategoryId == 1
                        ? Resources.PeriodCategoryPreviousPeriod : Resources.PeriodCategoryCurrentPeriod;
                    var periodName = periodCategory + " " + period.Name + " (" + period.ShortCode + ")";
                    _reviewReportTableService.AddDefaultStyleTableRowWithValues(table,
                        string.IsNullOrEmpty(periodName) ? " " : periodName,
                        string.IsNullOrEmpty(period.StartDate.ToLongDateString()) ? " " : period.StartDate.ToLongDateString(),
                        period.EndDate.HasValue ? period.EndDate.Value.ToLongDateString() : " ",
                        GetTagCount(document.XbrlTags.GetTagsByPeriodRef(period.Id), continuousTagGroupContainer).ToString());
                }
            }

            table.ForEachRow(UncheckBreakAcrossPagesProperty);

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// Two-column table with one row for each currency unit and its tag count, or a message row
        /// when no tag uses a currency unit.
        /// </summary>
        private int CreateCurrenciesUsedTable(IEnumerable<IXbrlTag> tags, int startPosition)
        {
            var table = _reviewReportTableService.InsertDefaultTable(startPosition, 2);
            var headerRow = _reviewReportTableService.FillHeaderRow(table,
                Resources.PreviewReviewReportGetUnitTableUnitText,
                Resources.PreviewReviewReportGetUnitTableTagsText);
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 75, 25);

            var currencyUnitNamesWithTagsCount = GetCurrencyUnitNamesWithTagsCount(tags);

            if (!currencyUnitNamesWithTagsCount.Any())
            {
                _reviewReportTableService.InsertMessageRow(table, Resources.PreviewReviewReportGetPeriodTableNoPeriodFoundText);
            }
            else
            {
                foreach (var (unitName, tagsCount) in currencyUnitNamesWithTagsCount)
                {
                    _reviewReportTableService.AddDefaultStyleTableRowWithValues(table, unitName, tagsCount.ToString());
                }
            }

            table.ForEachRow(UncheckBreakAcrossPagesProperty);

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// Example: three tags in unit A and one in unit B give (A, 3) and (B, 1). Tags with no
        /// unit reference or no numerator are left out by the null checks.
        /// </summary>
        private static IReadOnlyCollection<(string UnitName, int TagsCount)> GetCurrencyUnitNamesWithTagsCount(IEnumerable<IXbrlTag> tags)
        {
            // Only tags whose unit numerator is a currency are counted, grouped by unit name.
            return tags.Where(t => t.UnitReference?.Numerator?.Type == MeasureType.Currency).GroupBy(t => t.UnitReference.Name)
                .Select(g => (g.Key, g.Count())).ToReadOnly();
        }

        /// <summary>
        /// Two-column table with one row per scale description and the number of tags using it, or
        /// a message row when no anchor has a scale.
        /// </summary>
        private int CreateScalesTable(IReadOnlyCollection<ITagAnchor> tagAnchors, int startPosition)
        {
            var table = _reviewReportTableService.InsertDefaultTable(startPosition, 2);
            var headerRow = _reviewReportTableService.FillHeaderRow(table,
                Resources.PreviewReviewReportGetScalesTableScaleText,
                Resources.PreviewReviewReportGetScalesTableUsedText);
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 70, 30);

            var destinationScaleDescriptionsWithTagsCount = GetDestinationScaleDescriptionsWithTagsCount(tagAnchors);

            if (!destinationScaleDescriptionsWithTagsCount.Any())
            {
                _reviewReportTableService.InsertMessageRow(table, Resources.PreviewReviewReportGetScalesTableNoSuchDataObjectsFoundText);
            }
            else
            {
                foreach (var (scaleDescription, tagsCount) in destinationScaleDescriptionsWithTagsCount)
                {
                    _reviewReportTableService.AddDefaultStyleTableRowWithValues(table, scaleDescription, tagsCount.ToString());
                }
            }

            table.ForEachRow(UncheckBreakAcrossPagesProperty);

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// Example: two anchors with the same scale description, holding two tags and one tag, give
        /// a count of 3 for that description.
        /// </summary>
        private static IReadOnlyCollection<(string DestinationScaleDescription, int TagsCount)> GetDestinationScaleDescriptionsWithTagsCount(
            IEnumerable<ITagAnchor> tagAnchors)
        {
            // Counts tag references per scale description, so an anchor holding three tags adds
            // three to its scale.
            return tagAnchors
                .Where(ta => ta.Data.DestinationScale != null)
                .GroupBy(ta => ta.Data.DestinationScale.Description, ta => ta.Tags)
                .Select(g => (g.Key, g.SelectMany(tc => tc).Count())).ToReadOnly();
        }

        /// <summary>
        /// The three branches cover these cases: no value and no items gives a message row; a value
        /// and no items gives one row with element name and value; otherwise each item gets a row
        /// and the member's own value is not shown.
        /// </summary>
        private int CreateCustomSecondaryTagsTable(ITypedDomainItem domainItem, int startPosition)
        {
            var table = _reviewReportTableService.InsertDefaultTable(startPosition, 2);
            var headerRow = _reviewReportTableService.FillHeaderRow(table,
                Resources.PreviewReviewReportGetScalesTableScaleText,
                Resources.PreviewReviewReportGetScalesTableUsedText);
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 75, 25);

            if (string.IsNullOrEmpty(domainItem.ElementValue) && !domainItem.Items.Any())
            {
                _reviewReportTableService.InsertMessageRow(table, Resources.PreviewReviewReportGetScalesTableNoSuchDataObjectsFoundText);
            }
            else if (!string.IsNullOrEmpty(domainItem.ElementValue) && domainItem.Items.Count == 0)
            {
                _reviewReportTableService.AddDefaultStyleTableRowWithValues(table,
                    string.IsNullOrEmpty(domainItem.ElementValue) ? " " : domainItem.ElementName,
                    string.IsNullOrEmpty(domainItem.ElementValue) ? " " : domainItem.ElementValue);
            }
            else
            {
                foreach (var item in domainItem.Items)
                {
                    // An item with an empty value gets blank cells in both columns, including the
                    // name column.
                    _reviewReportTableService.AddDefaultStyleTableRowWithValues(table,
                        string.IsNullOrEmpty(item.ElementValue) ? " " : item.ElementName,
                        string.IsNullOrEmpty(item.ElementValue) ? " " : item.ElementValue);
                }
            }

            table.ForEachRow(UncheckBreakAcrossPagesProperty);

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// Three-column table of severity, category and message for every validation result that
        /// did not pass.
        /// </summary>
        private int CreateValidationsTable(int startPosition)
        {
            var table = _reviewReportTableService.InsertDefaultTable(startPosition, 3);
            var headerRow = _reviewReportTableService.FillHeaderRow(table,
                "Error type",
                Resources.PreviewReviewReportGetValidationTableCategoryText,
                Resources.PreviewReviewReportGetValidationTableValidationMessageText);
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 10, 30, 60);

            var failedValidationResults = GetFailedValidationResults();

            if (!failedValidationResults.Any())
            {
                _reviewReportTableService.InsertMessageRow(table, Resources.PreviewReviewReportGetValidationTableNoValidationErrorsFoundText);
            }
            else
            {
                // Results are ordered by result type after the category sort done in the query, so
                // equal types stay grouped by category.
                foreach (var validationResult in failedValidationResults.OrderBy(r => r.Result))
                {
                    // Only FailBlocking is labelled Blocking. Any other non-pass result is
                    // labelled Non-blocking.
                    _reviewReportTableService.AddDefaultStyleTableRowWithValues(table,
                        validationResult.Result == ValidationResultType.FailBlocking ? "Blocking" : "Non-blocking",
                        string.IsNullOrEmpty(validationResult.Category) ? " " : validationResult.Category,
                        string.IsNullOrEmpty(validationResult.Message) ? " " : validationResult.Message);
                }
            }

            table.ForEachRow(UncheckBreakAcrossPagesProperty);

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// Sorts by category first and then drops passing results, so the category order is kept
        /// for the stable sort in the table.
        /// </summary>
        private IReadOnlyCollection<IValidationResult> GetFailedValidationResults()
        {
            return _vvm.ValidationResults.OrderBy(vr => vr.Category).Where(vr => vr.Result != ValidationResultType.Pass).ToReadOnly();
        }

        /// <summary>
        /// Within a continuous tag group only the first tag is counted, so a text split over
        /// several places counts once; tags outside any group always count.
        /// </summary>
        private static int GetTagCount(IEnumerable<IXbrlTag> tags, ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            // With no groups at all, the plain count is used and no group lookup is made for each
            // tag.
            if (!continuousTagGroupContainer.IsEmpty)
            {
                // A tag outside every group gets null from the lookup and counts through the
                // fallback true.
                return tags.Count(t => continuousTagGroupContainer.TryFindContinuousTagGroup(t.Id)?.IsFirstTag(t) ?? true);
            }

            return tags.Count();
        }

        /// <summary>
        /// Handles anchors that have a bookmark in the content. It adds their tags to the tag list,
        /// records them as visible, writes superscript references after each bookmark, and returns
        /// the negative values found.
        /// </summary>
        private IList<(string, string)> ConstructVisibleItems(
            IRatDocument document,
            Document contentDocument,
            bool showXbrlElementNames,
            ContinuousTagGroupContainer continuousTagGroupContainer,
            IList<ReviewReportTagItem> reviewReportTags,
            IList<ITagAnchor> visibleTagAnchors)
        {
            // Keyed by anchor id, so two anchor bookmarks with the same anchor id make this throw.
            var bookmarks = contentDocument.Bookmarks.Where(b => b.IsAnchorBookmark()).ToDictionary(b => b.GetTagAnchorId());
            // Indices are assigned by walking the same dictionary keys, so numbering follows the
            // order in which this dictionary is enumerated.
            var tagIndexByTagId = GetTagIndexByTagId(document, bookmarks.Keys, continuousTagGroupContainer);
            var tagsWithNegativeValues = new List<(string ReverseSignageTag, string Value)>();

            foreach (var (anchorId, bookmark) in bookmarks)
            {
                // Looks up the model anchor for the bookmark's anchor id.
                var tagAnchor = document.TagAnchors.Find(anchorId);
                var tagsInAnchor = document.XbrlTags.GetTags(tagAnchor.Tags);

                visibleTagAnchors.Add(tagAnchor);

                // Visible tags get a position from the index map, and the false argument keeps
                // text values shortened.
                tagsWithNegativeValues.AddRange(
                    ConstructReviewReportItemsForTables(
                        document, showXbrlElementNames, tagsInAnchor, tagAnchor, false, reviewReportTags, ti => GetVisibleTagContainerId(continuousTagGroupContainer, tagIndexByTagId, ti)));
                // Writes the tag numbers as superscript after each anchored range, for example "3,
                // 4" for an anchor with two tags.
                GetAnchorReference(tagIndexByTagId, continuousTagGroupContainer, tagsInAnchor).MatchExec(r => InsertAnchorReference(contentDocument, bookmark, r));
            }

            return tagsWithNegativeValues;
        }

        /// <summary>
        /// Handles anchors that have no bookmark in the content. Their tags are added as hidden,
        /// each with an empty position, and the negative values found are returned.
        /// </summary>
        private IList<(string ReverseSignageTag, string Value)> ConstructHiddenItems(
            IRatDocument document, bool showXbrlElementNames, IList<ReviewReportTagItem> reviewReportTags, IEnumerable<ITagAnchor> visibleTagAnchors)
        {
            var tagsWithNegativeValues = new List<(string ReverseSignageTag, string Value)>();

            // Anchors with no bookmark in the content are listed as hidden, with an empty
            // position.
            foreach (var tagAnchor in document.TagAnchors.Items.Except(visibleTagAnchors))
            {
                var tagsInAnchor = document.XbrlTags.GetTags(tagAnchor.Tags);

                tagsWithNegativeValues.AddRange(
                    ConstructReviewReportItemsForTables(
                        document, showXbrlElementNames, tagsInAnchor, tagAnchor, true, reviewReportTags, ti => GetHiddenTagContainerId()));
            }

            return tagsWithNegativeValues;
        }

        /// <summary>
        /// Builds one tag list row per tag and collects negative numeric values. The getContainerId
        /// callback decides each tag's position text, and a None from it leaves the tag out of the
        /// list.
        /// </summary>
        private IReadOnlyCollection<(string ReverseSignageTag, string Value)> ConstructReviewReportItemsForTables(
            IRatDocument document,
            bool showXbrlElementNames,
            IEnumerable<IXbrlTag> tags,
            ITagAnchor tagAnchor,
            bool shouldTagsBeHidden,
            IList<ReviewReportTagItem> reviewReportTags,
            Func<string, Option<string>> getContainerId)
        {
            var tagsWithNegativeValues = new List<(string ReverseSignageTag, string Value)>();

            foreach (var tag in tags)
            {
                // Label text and secondary tag display text are used when showXbrlElementNames is
                // false. The dimension string is used when it is true.
                var primaryTag = TaggingHelper.GetPrimaryTagStandardLabelOrDefault(tag, _taxonomyService);
                var secondaryTags = TaggingHelper.GetSecondaryTagsDisplayValue(tag, document, _taxonomyService);
                var dimensionValue = GetDimensionString(tag.SegmentContent, tag.ScenarioContent);
                var tagValue = string.Empty;

                // A clone of the anchor data. It supplies the unit id and the boolean display
                // value without changing the anchor.
                var dataObj = _genericDataObjectFactory.Clone(tagAnchor.Data);

                switch (tag.DataType)
                {
                    case DataType.Numeric:
                        // The negative check uses the reversed sign convention when the tag allows
                        // and requests it, while the shown value below is computed without it.
                        var actualValue = _validationService.GetXbrlActualValue(tagAnchor.Data, tag.TaxonomyId, tag.CanUseReversedSignageConvention && tag.UseReversedSignageConvention, true, false);

                        if (IsValueNegative(actualValue))
                        {
                            var primaryTagWithDimensions = showXbrlElementNames
                                ? !string.IsNullOrEmpty(dimensionValue) ? tag.ElementName + ", " + dimensionValue : tag.ElementName
                                : !string.IsNullOrEmpty(dimensionValue) ? primaryTag + ", " + secondaryTags : primaryTag;
                            // Negative rows show labels or element names according to
                            // showXbrlElementNames. The value carries the balance prefix and the
                            // unit from the tag's own unit reference.
                            tagsWithNegativeValues.Add((primaryTagWithDimensions, GenerateTagValueWithBalance(document, tagAnchor, tag, tag.UnitReference.Numerator.Value)));
                        }

                        // The unit shown in the tag list comes from the anchor data's tagging
                        // context, the unit shown in the negative table from the tag's own unit
                        // reference.
                        var unitReferenceName = _currentDocumentService.CurrentDocument.Units.Where(u => u.Id == dataObj.TaggingContext.UnitId).ToList().First().Numerator.Value;
                        tagValue = GenerateTagValueWithBalance(document, tagAnchor, tag, unitReferenceName);
                        break;

                    case DataType.Date:
                        // Dates are shown as the tag's raw stored value, with no culture
                        // formatting.
                        tagValue = tag.Data.Value;
                        break;

                    case DataType.Boolean:
                        tagValue = dataObj != null ? dataObj.FormattedDisplayValue : string.Empty;
                        break;

                    case DataType.Text:
                        // The text comes from the anchor data, not from the tag itself.
                        var textTag = tagAnchor.Data.Value;
                        // Visible text values are cut to 15 characters plus an ellipsis; hidden
                        // ones keep their full text. Either way only the first line is kept.
                        tagValue = textTag.Length <= TextTagValueDisplayLength || shouldTagsBeHidden
                            ? textTag
                            : textTag.Substring(0, TextTagValueDisplayLength) + "…";
                        // Example: "Line one\nLine two" becomes "Line one".
                        tagValue = tagValue.TakeWhile(ch => ch != '\n' && ch != '\r').ConvertToString();
                        break;
                }

                var containerId = getContainerId(tag.Id);

                // Tags inside a continuous group that are not its last part get no index and so no
                // row in the tag list.
                if (containerId.HasValue)
                {
                    // Each row records the position text, the period short code, the entity name,
                    // tag names or labels, the display value and whether it is hidden.
                    var reviewReportTag = new ReviewReportTagItem
                    {
                        ContainerID = containerId.Value,
                        Period = tag.PeriodReference.ShortCode,
                        Entity = tag.EntityReference.Name,
                        PrimaryTag = showXbrlElementNames ? tag.ElementName : primaryTag,
                        SecondaryTags = showXbrlElementNames ? dimensionValue : secondaryTags,
                        Value = tagValue,
                        IsHidden = shouldTagsBeHidden
                    };

                    reviewReportTags.Add(reviewReportTag);
                }
            }

            return tagsWithNegativeValues;
        }

        /// <summary>
        /// Joins one reference part per tag with commas. For an anchor with one plain tag indexed 4
        /// and a second part of a group ending at index 7, the result is "4, 7-2".
        /// </summary>
        private static Option<string> GetAnchorReference(
            IDictionary<string, Option<string>> tagIndexByTagId, ContinuousTagGroupContainer continuousTagGroupContainer, IEnumerable<IXbrlTag> tags)
        {
            var tagIndices = tags.Select(t => GetAnchorReferenceTagIndex(tagIndexByTagId, continuousTagGroupContainer, t));
            return string.Join(", ", tagIndices).AsStringOption();
        }

        private void InsertAnchorReference(Document document, Bookmark bookmark, string referenceNumber)
        {
            // The superscript text starts at the bookmark's end position, directly after the
            // tagged text.
            var referenceRange = document.InsertText(bookmark.Range.End, referenceNumber);
            var referenceRangeProperties = document.BeginUpdateCharacters(referenceRange);
            referenceRangeProperties.Superscript = true;
            document.EndUpdateCharacters(referenceRangeProperties);
        }

        /// <summary>
        /// Value is read directly on the Option. An ungrouped tag always has an index, and a
        /// group's last tag always has one, so both lookups here find Some.
        /// </summary>
        private static string GetAnchorReferenceTagIndex(
            IDictionary<string, Option<string>> tagIndexByTagId, ContinuousTagGroupContainer continuousTagGroupContainer, IXbrlTag tag)
        {
            var continuousTagGroup = continuousTagGroupContainer.TryFindContinuousTagGroup(tag.Id);

            // A part of a continuous group is shown as the index of the group's last tag followed
            // by its one-based place in the group, for example "7-2".
            return continuousTagGroup != null
                ? $"{tagIndexByTagId[continuousTagGroup.LasTag.Id].Value}-{continuousTagGroup.IndexOf(tag) + 1}"
                : tagIndexByTagId[tag.Id].Value;
        }

        /// <summary>
        /// Fractional types use the tag's significant decimals and integer types always use no
        /// decimals. For example, decimal 1234.5 with two decimals in en-US culture gives
        /// "1,234.50". Any other type gives an empty string.
        /// </summary>
        private string GetFormattedString(IComparable actualValue, uint decimalPlaces, string culture)
        {
            switch (actualValue)
            {
                case decimal v:
                    return v.ToString($"N{decimalPlaces}", new CultureInfo(culture));
                case double v:
                    return v.ToString($"N{decimalPlaces}", new CultureInfo(culture));
                case float v:
                    return v.ToString($"N{decimalPlaces}", new CultureInfo(culture));
                case short v:
                    return v.ToString("N0", new CultureInfo(culture));
                case ushort v:
                    return v.ToString("N0", new CultureInfo(culture));
                case int v:
                    return v.ToString("N0", new CultureInfo(culture));
                case uint v:
                    return v.ToString("N0", new CultureInfo(culture));
                case long v:
                    return v.ToString("N0", new CultureInfo(culture));
                case ulong v:
                    return v.ToString("N0", new CultureInfo(culture));
                case byte v:
                    return v.ToString("N0", new CultureInfo(culture));
                case sbyte v:
                    return v.ToString("N0", new CultureInfo(culture));
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Unsigned types are never negative. A null value or an unlisted type also matches no
        /// branch and returns false.
        /// </summary>
        private bool IsValueNegative(IComparable actualValue)
        {
            var value = false;

            if (actualValue is decimal decimalValue)
            {
                value = decimalValue < decimal.Zero;
            }

            if (actualValue is double doubleValue)
            {
                value = doubleValue < 0;
            }

            if (actualValue is float floatValue)
            {
                value = floatValue < 0;
            }

            if (actualValue is short shortValue)
            {
                value = shortValue < 0;
            }

            if (actualValue is ushort)
            {
                value = false;
            }

            if (actualValue is int intValue)
            {
                value = intValue < 0;
            }

            if (actualValue is uint)
            {
                value = false;
            }

            if (actualValue is long longValue)
            {
                value = longValue < 0;
            }

            if (actualValue is ulong)
            {
                value = false;
            }

            if (actualValue is byte)
            {
                value = false;
            }

            if (actualValue is sbyte sbyteValue)
            {
                value = sbyteValue < 0;
            }

            return value;
        }

        /// <summary>
        /// Formats a numeric tag's value in the document's culture, replaces a minus sign with a
        /// credit or debit label when the tag has a balance, and appends the given unit.
        /// </summary>
        private string GenerateTagValueWithBalance(IRatDocument document, ITagAnchor tagAnchor, IXbrlTag tag, string unit)
        {
            var tagData = _genericDataObjectFactory.Clone(tagAnchor.Data);
            // A destination scale of -2 forces two significant decimals for this display only; the
            // data is a clone so the anchor stays untouched.
            if (tagData.DestinationScale.Value == -2)
            {
                tagData.DisplayFormat.SignificantDecimals = 2;
            }

            // Reversed signage is passed as false, so the sign seen by the balance logic below is
            // the stored sign.
            var actualValue = _validationService.GetXbrlActualValue(tagAnchor.Data, tag.TaxonomyId, false, true, false);

            var tagValue = GetFormattedString(actualValue, tagData.DisplayFormat.SignificantDecimals, document.FormatCulture);
            // An empty description means the tag has no credit or debit balance, and the value
            // keeps its minus sign.
            var creditDebitDescription = GetTagBalanceDescription(tag);

            // When the tag has a credit or debit balance the minus sign is dropped and the balance
            // label is put in front, for example "-1,000" becomes "Cr 1,000 EUR".
            if (!string.IsNullOrEmpty(creditDebitDescription) && tagValue.StartsWith("-"))
            {
                tagValue = tagValue.Remove(0, 1);
            }

            if (!string.IsNullOrEmpty(creditDebitDescription))
            {
                tagValue = creditDebitDescription + " " + tagValue;
            }

            return tagValue + " " + unit;
        }

        /// <summary>
        /// Turns each Option of int into an Option of string, keyed by tag id, for lookups during
        /// row and reference building.
        /// </summary>
        private static IDictionary<string, Option<string>> GetTagIndexByTagId(
            IRatDocument document, IEnumerable<string> tagAnchorIds, ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            return GetTagIdsWithTagIndices(document, tagAnchorIds, continuousTagGroupContainer)
                .ToDictionary(t => t.Item1, t => t.Item2.FastMap(i => i.ToString()));
        }

        /// <summary>
        /// Example: anchor A with ungrouped tags t1 and t2, anchor B holding only a non-last group
        /// part, and anchor C with t5. Then t1 and t2 get 1, B's tag gets None, and t5 gets 2. All
        /// indexed tags of one anchor share its index.
        /// </summary>
        private static IEnumerable<(string, Option<int>)> GetTagIdsWithTagIndices(
            IRatDocument document, IEnumerable<string> tagAnchorIds, ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            var index = 1;

            foreach (var tagAnchorId in tagAnchorIds)
            {
                var tags = document.XbrlTags.GetTagsByAnchorRef(tagAnchorId);
                var tagIdsWithShouldTagHaveIndex = GetTagIdsWithShouldTagHaveIndex(tags, continuousTagGroupContainer);

                foreach (var (tagId, shouldTagHaveIndex) in tagIdsWithShouldTagHaveIndex)
                {
                    yield return (tagId, shouldTagHaveIndex ? Option<int>.Some(index) : Option<int>.None());
                }

                // The index moves on only for anchors that received at least one index, so numbers
                // stay consecutive across anchors.
                if (tagIdsWithShouldTagHaveIndex.Any(t => t.Item2))
                {
                    index++;
                }
            }
        }

        /// <summary>
        /// Materialised so the caller can enumerate the pairs and then check them again with Any.
        /// </summary>
        private static IReadOnlyCollection<(string, bool)> GetTagIdsWithShouldTagHaveIndex(
            IEnumerable<IXbrlTag> tags, ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            return tags.Select(t => (t.Id, ShouldTagHaveIndex(t, continuousTagGroupContainer))).ToReadOnly();
        }

        /// <summary>
        /// Only the last part of a continuous group carries the group's index; the other parts are
        /// referenced through it.
        /// </summary>
        private static bool ShouldTagHaveIndex(IXbrlTag tag, ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            var continuousTagGroup = continuousTagGroupContainer.TryFindContinuousTagGroup(tag.Id);

            return continuousTagGroup == null || continuousTagGroup.IsLastTag(tag);
        }

        /// <summary>
        /// None stays None, so non-last group parts get no row. Some indices gain the group's part
        /// count.
        /// </summary>
        private Option<string> GetVisibleTagContainerId(
            ContinuousTagGroupContainer continuousTagGroupContainer, IDictionary<string, Option<string>> tagIndexByTagId, string tagId)
        {
            return tagIndexByTagId[tagId].FastMap(ti => GetTagReference(ti, tagId, continuousTagGroupContainer));
        }

        private static string GetTagReference(
            string tagIndex, string tagId, ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            var continuousTagGroup = continuousTagGroupContainer.TryFindContinuousTagGroup(tagId);

            // Grouped tags show their part count in brackets, for example "7 (3)" for a text split
            // into three parts.
            return continuousTagGroup != null ? $"{tagIndex} ({continuousTagGroup.Count})" : tagIndex;
        }

        /// <summary>
        /// Always Some, so every hidden tag gets a row. Its empty position becomes a blank cell in
        /// the tag list.
        /// </summary>
        private Option<string> GetHiddenTagContainerId()
        {
            return Option<string>.Some(string.Empty);
        }

        /// <summary>
        /// Example: segment members explicit X and a non-explicit member, then scenario member
        /// explicit Y, give "X, , Y".
        /// </summary>
        private string GetDimensionString(
            IEnumerable<BaseDomainMemberReference> segmentContent, IEnumerable<BaseDomainMemberReference> scenarioContent)
        {
            var dimensionValue = new StringBuilder();
            var index = 0;

            foreach (var referenceInfo in segmentContent)
            {
                if (index > 0)
                {
                    dimensionValue.Append(", ");
                }

                // Only explicit members add text, but every member adds a separator, so other
                // kinds leave empty entries between commas.
                if (referenceInfo is ExplicitDomainMemberReference)
                {
                    dimensionValue.AppendFormat("{0}", ((ExplicitDomainMemberReference)referenceInfo).Member);
                }

                index++;
            }

            foreach (var referenceInfo in scenarioContent)
            {
                if (index > 0)
                {
                    dimensionValue.Append(", ");
                }

                if (referenceInfo is ExplicitDomainMemberReference)
                {
                    dimensionValue.AppendFormat("{0}", ((ExplicitDomainMemberReference)referenceInfo).Member);
                }

                index++;
            }
            return dimensionValue.ToString();
        }

        /// <summary>
        /// Two-column table of tag description and formatted negative value, or a message row when
        /// none were found.
        /// </summary>
        private int CreateNegativeValueTable(
            Document document, IList<(string ReverseSignageTag, string Value)> tagsWithNegativeValues, int startPosition)
        {
            var table = _reviewReportTableService.InsertDefaultTable(startPosition, 2);
            var headerRow = _reviewReportTableService.FillHeaderRow(table,
                Resources.PreviewReviewReportGetNegativeValueTableTagText,
                Resources.PreviewReviewReportGetNegativeValueTableValueText);
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 75, 25);
            // Right-aligns the value column's header to match the numeric values below it.
            document.Paragraphs.Get(headerRow.LastCell.Range.Start).Alignment = ParagraphAlignment.Right;

            if (!tagsWithNegativeValues.Any())
            {
                _reviewReportTableService.InsertMessageRow(table, Resources.PreviewReviewReportGetNegativeValueTableNoNegativeValuesFoundText);
            }
            else
            {
                foreach (var tagWithNegativeValue in tagsWithNegativeValues)
                {
                    var (reverseSignageTag, value) = tagWithNegativeValue;
                    _reviewReportTableService.AddDefaultStyleTableRowWithValues(table, reverseSignageTag, value);
                }
            }

            table.ForEachRow(UncheckBreakAcrossPagesProperty);

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// Lists manually created extension nodes with their wider tag and narrower tags. Names or
        /// standard labels are chosen by showXbrlElementNames.
        /// </summary>
        private int CreateExtensionNodesTable(ApplicationTaxonomy taxonomy, bool showXbrlElementNames, int startPosition)
        {
            var table = _reviewReportTableService.InsertDefaultTable(startPosition, 3);
            var headerRow = _reviewReportTableService.FillHeaderRow(table,
                Resources.PreviewReviewReportExtendedTagText,
                Resources.PreviewReviewReportWiderTagText,
                Resources.PreviewReviewReportNarroverTagsText);
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 30, 30, 40);

            var extensionTaxonomyNodes = taxonomy.ExtensionTaxonomyNodes.Where(n => n.IsManuallyCreated).ToList();

            if (!extensionTaxonomyNodes.Any())
            {
                _reviewReportTableService.InsertMessageRow(table, Resources.PreviewReviewReportNoExtendedTagsFoundText);
            }
            else
            {
                foreach (var node in extensionTaxonomyNodes)
                {
                    // With no wider tag the cell is empty. Labels are looked up with the node's
                    // section node id.
                    var wider = node.WiderAnchoringTagName.MatchResult(
                        n => showXbrlElementNames
                            ? n
                            : taxonomy.GetLabelByElementNameAndRole(n, LabelRole.Standard.ToString(), node.GetSectionNode().Id), string.Empty);
                    // Several narrower tags are joined with commas. An absent list gives an empty
                    // cell.
                    var narrower = node.NarrowerAnchoringTagNames.MatchResult(
                        n => showXbrlElementNames
                            ? string.Join(", ", n)
                            : string.Join(", ", n.Select(en => taxonomy.GetLabelByElementNameAndRole(en, LabelRole.Standard.ToString(), node.GetSectionNode().Id))), string.Empty);
                    _reviewReportTableService.AddDefaultStyleTableRowWithValues(table, node.StandardLabel, wider, narrower);
                }
            }

            table.ForEachRow(UncheckBreakAcrossPagesProperty);

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// Four-column tag list of position, tag names, period and value, or a message row when
        /// there are no tags.
        /// </summary>
        private int CreateReviewTable(Document document, IReadOnlyCollection<ReviewReportTagItem> reviewReportTags, int startPosition)
        {
            var table = _reviewReportTableService.InsertDefaultTable(startPosition, 4);
            var headerRow = _reviewReportTableService.FillHeaderRow(table,
                Resources.PreviewReviewReportGetReviewTablePositionText,
                Resources.PreviewReviewReportGetReviewTablePrimarySecondaryText,
                Resources.PreviewReviewReportGetReviewTablePeriodText,
                Resources.PreviewReviewReportGetReviewTableValueText);
            _reviewReportTableService.SetColumnWidths(headerRow.Cells, 8, 49, 16, 27);
            document.Paragraphs.Get(headerRow.LastCell.Range.Start).Alignment = ParagraphAlignment.Right;

            if (!reviewReportTags.Any())
            {
                _reviewReportTableService.InsertMessageRow(table, Resources.PreviewReviewReportGetReviewTableNoDataObjectsFoundText);
            }
            else
            {
                // Visible tags keep document order; hidden tags follow, sorted by primary and
                // secondary tag text.
                foreach (var reviewReportTag in reviewReportTags.Where(t => !t.IsHidden).Concat(reviewReportTags.Where(t => t.IsHidden).OrderBy(t => t.PrimaryTag + " " + t.SecondaryTags)).ToList())
                {
                    var tag = string.Empty;

                    // Example: primary P with secondary S gives "P, S", and primary alone gives
                    // "P". With no primary the cell is blank even when secondary text exists.
                    if (!string.IsNullOrEmpty(reviewReportTag.PrimaryTag) && !string.IsNullOrEmpty(reviewReportTag.SecondaryTags))
                    {
                        tag = reviewReportTag.PrimaryTag + ", " +  reviewReportTag.SecondaryTags;
                    }

                    if (!string.IsNullOrEmpty(reviewReportTag.PrimaryTag) && string.IsNullOrEmpty(reviewReportTag.SecondaryTags))
                    {
                        tag = reviewReportTag.PrimaryTag;
                    }

                    _reviewReportTableService.AddDefaultStyleTableRowWithValues(table,
                        string.IsNullOrEmpty(reviewReportTag.ContainerID) ? " " : reviewReportTag.ContainerID,
                        string.IsNullOrEmpty(tag) ? " " : tag,
                        string.IsNullOrEmpty(reviewReportTag.Period) ? " " : reviewReportTag.Period,
                        string.IsNullOrEmpty(reviewReportTag.Value) ? " " : reviewReportTag.Value);
                }
            }

            table.ForEachRow(UncheckBreakAcrossPagesProperty);

            return table.Range.End.ToInt();
        }

        /// <summary>
        /// Maps the taxonomy's balance for the tag to a short credit or debit resource text, or to
        /// an empty string for any other balance.
        /// </summary>
        private string GetTagBalanceDescription(IXbrlTag tag)
        {
            switch (_taxonomyService.GetBalanceForTag(_currentDocumentService.CurrentDocument, tag))
            {
                case BalanceType.Credit:
                    return Resources.PreviewReviewReportCreditShortName;
                case BalanceType.Debit:
                    return Resources.PreviewReviewReportDebitShortName;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Rows are kept whole on one page; the second parameter is the row index required by the
        /// callback shape.
        /// </summary>
        private static void UncheckBreakAcrossPagesProperty(TableRow row, int rowIndex)
        {
            // Applied through ForEachRow on every table built in this report.
            row.BreakAcrossPages = false;
        }

        /// <summary>
        /// Colours the text under each anchor bookmark. Anchors for which no colour is resolved
        /// keep their current background.
        /// </summary>
        private void SetBackgroundColorOfAnchorBookmarks(
            IRatDocument document,
            Document documentContent,
            BookmarkHighlightingMode bookmarkHighlightingMode)
        {
            foreach (var (bookmarkRenderingInfo, documentRange) in
                GetAnchorBookmarkRenderingInfosWithRanges(document, documentContent, bookmarkHighlightingMode))
            {
                if (_bookmarkHighlightingResolutionService.GetBackgroundColor(bookmarkRenderingInfo).Match(out var htmlColor))
                {
                    var documentRangeProperties = documentContent.BeginUpdateCharacters(documentRange);
                    // The resolved colour is an HTML colour string, for example "#FFFF00" for
                    // yellow.
                    documentRangeProperties.BackColor = ColorTranslator.FromHtml(htmlColor);
                    documentContent.EndUpdateCharacters(documentRangeProperties);
                }
            }
        }

        private IReadOnlyCollection<(BookmarkRenderingInfo, DocumentRange)> GetAnchorBookmarkRenderingInfosWithRanges(
            IRatDocument document, Document documentContent, BookmarkHighlightingMode bookmarkHighlightingMode)
        {
            // Runs after all insertions so highlighting uses the final bookmark ranges, including
            // those moved behind the report.
            return documentContent.Bookmarks
                .Where(b => b.IsAnchorBookmark())
                .Select(ab => (_bookmarkRenderingInfoCreationService.CreateBookmarkRenderingInfo(document, ab, bookmarkHighlightingMode), ab.Range))
                .ToReadOnly();
        }

        #endregion
    }
}
