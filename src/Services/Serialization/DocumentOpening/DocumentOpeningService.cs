using System;
using System.IO;
using System.Linq;
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit;
using EnsureThat;
using Ionic.Zip;
using Services.Serialization.Contracts;
using Services.Serialization.Contracts.DocumentOpening;
using SuccincT.Options;
using Tagging.Contracts;

namespace Services.Serialization.DocumentOpening
{
    /// <summary>
    /// Opens the program's own documents: the document entry, and each segment's content from the
    /// .docx entry named after the segment id.
    /// </summary>
    internal sealed class DocumentOpeningService : DocumentOpeningServiceBase, IDocumentOpeningService
    {
        private const string SegmentEntryExtension = ".docx";

        private readonly IDocumentFactory _documentFactory;

        public DocumentOpeningService(
            IRatDocumentReaderFactory ratDocumentReaderFactory,
            ITagRelatedCollectionConsistencyService tagRelatedCollectionConsistencyService,
            IDocumentFactory documentFactory)
            : base(ratDocumentReaderFactory, tagRelatedCollectionConsistencyService)
        {
            Ensure.That(documentFactory, nameof(documentFactory)).IsNotNull();

            _documentFactory = documentFactory;
        }

        protected override Option<RatDocumentVersion> DocumentVersion { get; } = Option<RatDocumentVersion>.None();

        protected override string DocumentEntryName => "rapdfile";

        /// <summary>
        /// The opened file is the document's own: saving writes back to it, and the file is locked
        /// and listed as recent under it. A legacy file gets no path, so it is saved anew.
        /// </summary>
        public override IRatDocument Open(OpenFileSettings openFileSettings)
        {
            var document = base.Open(openFileSettings);
            document.FilePath = openFileSettings.FilePathToOpen;
            return document;
        }

        protected override void LoadDocumentSegmentsFromSeparateFiles(IRatDocument document, ZipFile zip, OpenFileSettings openFileSettings)
        {
            foreach (ZipEntry entry in zip.Entries.Where(e => string.Equals(Path.GetExtension(e.FileName), SegmentEntryExtension, StringComparison.OrdinalIgnoreCase)))
            {
                var segmentContent = _documentFactory.CreateDocument();

                using (var segmentStream = new MemoryStream())
                {
                    entry.Extract(segmentStream);
                    segmentStream.Position = 0;
                    segmentContent.LoadDocument(segmentStream, DocumentFormat.OpenXml);
                }

                document.DocumentSegments.Add(Guid.Parse(Path.GetFileNameWithoutExtension(entry.FileName)), segmentContent);
            }
        }
    }
}
