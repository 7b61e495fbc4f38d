/*
 * Creates, opens, imports, clones and saves documents by coordinating the injected factories and
 * services. New and imported documents take the same path. CreateDocument builds an empty document
 * with its type, author settings, units and default styles. A separate editor Document is then
 * prepared as content, and the segment import service copies it into the document as a single
 * segment. New and imported documents are always kept in the repository, while opened and cloned
 * ones are kept only when the caller asks.
 */
using System.Diagnostics;
using DocumentSegments.Contracts;
using Data;
using Services.Import.Contracts;
using Services.Interfaces;
using Services.Presentation.Contracts;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using SuccincT.Options;
using Common.Extensions;
using Data.Interfaces;
using Services.Serialization.Contracts.DocumentOpening;
using data = Data;
namespace Services
{
    internal sealed class RatDocumentService : IRatDocumentService
    {
        /// <summary>
        /// Every collaborator is stored once by the constructor and never reassigned, so the
        /// service holds no per-document state between calls.
        /// </summary>
        private readonly DocumentSegments.Contracts.IHeaderFooterConfigurator _headerFooterConfigurator;
        private readonly IRatDocumentFactory _ratDocumentFactory;
        private readonly IAuthorSettingsFactory _authorSettingsFactory;
        private readonly IFileService _fileService;
        private readonly IDocumentStylesService _documentStylesService;
        private readonly IDocumentPageLayoutService _documentPageLayoutService;
        private readonly IDocumentSegmentsImportService _documentSegmentsImportService;
        private readonly IRatDocumentDataBundleConfiguration _dataBundleConfiguration;
        private readonly IRatDocumentsRepository _documentsRepository;
        private readonly IDocumentFactory _documentFactory;

        public RatDocumentService(IRatDocumentFactory ratDocumentFactory,
                                  IAuthorSettingsFactory authorSettingsFactory,
                                  IFileService fileService,
                                  IDocumentStylesService documentStylesService,
                                  IDocumentPageLayoutService documentPageLayoutService,
                                  IDocumentSegmentsImportService documentSegmentsImportService,
                                  IRatDocumentDataBundleConfiguration dataBundleConfiguration,
                                  IRatDocumentsRepository documentsRepository,
                                  IDocumentFactory documentFactory,
                                  IHeaderFooterConfigurator headerFooterConfigurator)
        {
            // All ten dependencies are checked before any field is assigned, so a missing one
            // throws from the constructor and no partly built service is ever returned.
            Ensure.That(ratDocumentFactory, "ratDocumentFactory").IsNotNull();
            Ensure.That(authorSettingsFactory, "authorSettingsFactory").IsNotNull();
            Ensure.That(fileService, "fileService").IsNotNull();
            Ensure.That(documentStylesService, "documentStylesService").IsNotNull();
            Ensure.That(documentPageLayoutService, "documentPageLayoutService").IsNotNull();
            Ensure.That(documentSegmentsImportService, "documentSegmentsImportService").IsNotNull();
            Ensure.That(dataBundleConfiguration, "dataBundleConfiguration").IsNotNull();
            Ensure.That(documentsRepository, "documentsRepository").IsNotNull();
            Ensure.That(documentFactory, "documentFactory").IsNotNull();
            Ensure.That(headerFooterConfigurator, "headerFooterConfigurator").IsNotNull();
            _ratDocumentFactory = ratDocumentFactory;
            _authorSettingsFactory = authorSettingsFactory;
            _fileService = fileService;
            _documentStylesService = documentStylesService;
            _documentPageLayoutService = documentPageLayoutService;
            _documentSegmentsImportService = documentSegmentsImportService;
            _dataBundleConfiguration = dataBundleConfiguration;
            _documentsRepository = documentsRepository;
            _documentFactory = documentFactory;
            _headerFooterConfigurator = headerFooterConfigurator;
        }

        #region IRatDocumentService Members

        /// <summary>
        /// Builds the document, prepares fresh content with default layout, styles and
        /// header/footer, keeps the document in the repository, and only then copies the content
        /// in. Passing None means no separate hidden-segment document is supplied, unlike
        /// ImportDocument.
        /// </summary>
        public IRatDocument CreateNewDocument(NewDocumentSettings newDocumentSettings)
        {
            Ensure.That(newDocumentSettings, "newDocumentSettings").IsNotNull();
            var document = CreateDocument(newDocumentSettings);
            var content = CreateDocumentContent();
            KeepDocumentInRepository(document);
            CopyContentIntoDocument(content, document, Option<Document>.None());
            return document;
        }

        /// <summary>
        /// With the defaults, every element of the WholeDocument bundle is read and the result is
        /// not kept in the repository; callers must pass keepInRepository to have it tracked.
        /// </summary>
        public IRatDocument OpenExistingDocument(string documentFilePath,
                                                 RatDocumentDataBundle requiredData = RatDocumentDataBundle.WholeDocument,
                                                 bool keepInRepository = false)
        {
            Ensure.That(documentFilePath, "documentFilePath").IsNotNullOrWhiteSpace();
            var document = OpenDocumentFromFile(documentFilePath, requiredData);
            if (keepInRepository)
            {
                KeepDocumentInRepository(document);
            }
            return document;
        }

        public IRatDocument ImportDocument(NewDocumentSettings newDocumentSettings,
                                           ImportedDocumentSettings importedDocumentSettings)
        {
            Ensure.That(newDocumentSettings, "newDocumentSettings").IsNotNull();
            Ensure.That(importedDocumentSettings, "importedDocumentSettings").IsNotNull();
            var sw = new Stopwatch();
            sw.Start();

            // The target document is made first with default styles, before any file is read.
            var document = CreateDocument(newDocumentSettings);

            //Imports to the DocumentServer of the importedDocumentSettings - this is required for 
            //each document for the header/footer dots
            ImportDocumentContent(importedDocumentSettings);
            // This is the editor document inside the caller's DocumentServer, filled by
            // ImportDocumentContent just above, so that call must come first or the copy would
            // take whatever the server held before.
            var content = importedDocumentSettings.DocumentServer.Document;

            //The current importer copies everything into a single segment 
            //so we need a separate document for the header/hidden segment content
            CopyContentIntoDocument(content,
                                    document,
                                    CreateHiddenSegmentContent(content).Some());

            // Default styles are added to the document a second time here, after the segment copy;
            // CreateDocument already added them once. The repository step comes after this,
            // whereas CreateNewDocument keeps the document before copying.
            _documentStylesService.AddDefaultStyles(document);
            KeepDocumentInRepository(document);
            sw.Stop();

            return document;

            //Local function
            Document CreateHiddenSegmentContent(Document importedDocument)
            {
                // The hidden-segment content is built without the new default stylesheet and
                // instead takes the imported document's styles through Synchronize, so it matches
                // the imported file rather than the defaults.
                var hiddenSegmentContent = CreateDocumentContent(false);
                new data.StyleSheet(importedDocument).Synchronize(hiddenSegmentContent, true);

                return hiddenSegmentContent;
            }
        }

        /// <summary>
        /// The isDeepClone flag picks between the factory's deep and shallow copy, with shallow as
        /// the default. Like OpenExistingDocument, the copy is kept in the repository only on
        /// request.
        /// </summary>
        public IRatDocument CloneDocument(IRatDocument document,
                                          bool isDeepClone = false,
                                          bool keepInRepository = false)
        {
            Ensure.That(document, "document").IsNotNull();
            var newDocument = isDeepClone ? _ratDocumentFactory.CreateDeepCopy(document)
                                          : _ratDocumentFactory.CreateShallowCopy(document);
            if (keepInRepository)
            {
                KeepDocumentInRepository(newDocument);
            }
            return newDocument;
        }

        /// <summary>
        /// Only the document and the target path are checked. tempArchiveFilePath is passed on to
        /// the file service exactly as given, including null.
        /// </summary>
        public void SaveDocument(IRatDocument documentToSave,
                                 string documentFilePath,
                                 string tempArchiveFilePath = null)
        {
            Ensure.That(documentToSave, "documentToSave").IsNotNull();
            Ensure.That(documentFilePath, "documentFilePath").IsNotNullOrWhiteSpace();
            _fileService.Save(documentToSave,
                              documentFilePath,
                              tempArchiveFilePath);
        }

        #endregion

        #region IRatDocumentService helper methods

        /// <summary>
        /// Settings are not attached by reference. Author settings go through the author settings
        /// factory's Clone, and units are added from a Clone of the settings' list.
        /// </summary>
        private IRatDocument CreateDocument(NewDocumentSettings newDocumentSettings)
        {
            var document = _ratDocumentFactory.CreateDocument();
            document.Type = newDocumentSettings.DocumentType;
            document.AuthorSettings = _authorSettingsFactory.Clone(newDocumentSettings.AuthorSettings);
            document.Units.AddRange(newDocumentSettings.Units.Clone());

            _documentStylesService.AddDefaultStyles(document);
            return document;
        }

        /// <summary>
        /// Creates a new `content` document and then set
        /// the content properties such as page layout, header and footers
        /// </summary>
        /// <param name="shouldAddDefaultStyles">whether or not the default styles should be added</param>
        /// <returns></returns>
        private Document CreateDocumentContent(bool shouldAddDefaultStyles = true)
        {
            // Steps run in a fixed order: default page layout, then the optional default
            // stylesheet, then header and footer setup. The stylesheet step is skipped only for
            // hidden-segment content in ImportDocument.
            var document = _documentFactory.CreateDocument();
            _documentPageLayoutService.SetDefaultLayout(document);
            if (shouldAddDefaultStyles)
            {
                _documentStylesService
                    .GetNewDefaultStylesheet()
                    .Synchronize(document, true);
            }

            _headerFooterConfigurator.ConfigureHeaderFooter(document);

            return document;
        }

        /// <summary>
        /// Thin wrapper over the repository, used by every public path that registers a document.
        /// </summary>
        private void KeepDocumentInRepository(IRatDocument document)
        {
            _documentsRepository.KeepInRepository(document);
        }

        private void CopyContentIntoDocument(Document documentContent,
                                             IRatDocument document,
                                             Option<Document> hiddenSegmentContent)
        {
            // Every content copy, for new and imported documents alike, goes through this
            // single-segment import.
            _documentSegmentsImportService.ImportDocumentAsSingleSegment(documentContent, document, hiddenSegmentContent);
        }

        private IRatDocument OpenDocumentFromFile(string documentFilePath,
                                                  RatDocumentDataBundle requiredData)
        {
            // The target is a fresh empty document from the factory. The element list comes from
            // the bundle configuration, and the fourth argument is true only when the
            // WholeDocument bundle is requested. For example, any narrower bundle passes false
            // with its smaller element list. The last argument is always true.
            var openFileSettings =
                new OpenFileSettings(_ratDocumentFactory.CreateDocument(),
                                     documentFilePath,
                                     _dataBundleConfiguration.GetElementsForBundle(requiredData),
                                     requiredData == RatDocumentDataBundle.WholeDocument, 
                                     true);

            // The file service returns the opened document, which is passed back unchanged.
            return _fileService.Open(openFileSettings);
        }

        private void ImportDocumentContent(ImportedDocumentSettings importedDocumentSettings)
        {
            // Nothing is returned. The imported content lands in the supplied DocumentServer,
            // which ImportDocument then reads from.
            _fileService.Import(importedDocumentSettings.FilePath,
                                importedDocumentSettings.FileType,
                                importedDocumentSettings.DocumentServer);
        }

        #endregion
    }
}
