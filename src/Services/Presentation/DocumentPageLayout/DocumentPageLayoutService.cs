/*
 * Gives every section of a DevExpress document the same fixed margins, A4 paper and portrait
 * orientation. When a segment is created, copied or replaced, the matching event handler passes
 * the ids carried by the event to a private helper. That helper looks the document up in the
 * repository, finds the segment inside it and applies the layout to each section of the segment's
 * NewContent. The public default margin, orientation and size properties are set to Moderate,
 * Portrait and A4 on construction. The section layout itself writes literal values.
 */
namespace Services.Presentation.DocumentPageLayout
{
    using System;
    using Common;
    using Common.Events;
    using Data;
    using Data.DocumentSegments;
    using Data.Interfaces;
    using DevExpress.XtraRichEdit.API.Native;
    using DocumentSegments.Contracts.Events;
    using EnsureThat;
    using global::Services.Presentation.Contracts;
    using Telerik.Windows.Documents.Model;
    using Section = DevExpress.XtraRichEdit.API.Native.Section;

    internal sealed class DocumentPageLayoutService : IDocumentPageLayoutService,
                                                      IHandles<SegmentCreatedEvent>,
                                                      IHandles<SegmentCopiedEvent>,
                                                      IHandles<SegmentReplacedEvent>
    {
        private readonly IRatDocumentsRepository _ratDocumentsRepository;

        public DocumentPageLayoutService(IRatDocumentsRepository ratDocumentsRepository)
        {
            Ensure.That(ratDocumentsRepository, nameof(ratDocumentsRepository)).IsNotNull();

            _ratDocumentsRepository = ratDocumentsRepository;

            InitializationDefaultValues();
        }
        private void InitializationDefaultValues()
        {
            DefaultPageMargin = PageMarginTypes.Moderate;
            DefaultPageOrientation = PageOrientation.Portrait;
            DefaultPageSize = PaperTypes.A4;
        }

        /// <summary>
        /// All three handlers funnel into the private (documentId, segmentId) overload, so a
        /// segment gets the layout whenever it appears through any of these events.
        /// </summary>
        public void Handle(SegmentCreatedEvent @event)
        {
            SetDefaultLayout(@event.DocumentId, @event.SegmentId);
        }
        public void Handle(SegmentCopiedEvent @event)
        {
            SetDefaultLayout(@event.TargetDocumentId, @event.SourceSegmentId);
        }
        public void Handle(SegmentReplacedEvent @event)
        {
            SetDefaultLayout(@event.TargetDocumentId, @event.TargetSegmentId);
        }

        public PageMarginTypes DefaultPageMargin { get; set; }

        public PageOrientation DefaultPageOrientation { get; set; }

        public PaperTypes DefaultPageSize { get; set; }

        /// <summary>
        /// Walks every section so that multi-section content ends up with one uniform layout. A
        /// null document fails the guard before any section is touched.
        /// </summary>
        public void SetDefaultLayout(Document content)
        {
            Ensure.That(content, nameof(content)).IsNotNull();

            foreach (var section in content.Sections)
            {
                SetDefaultLayout(section);
            }
        }

        /// <summary>
        /// Overwrites margins, paper kind and orientation in place, whatever the section's current
        /// values are. The numbers are passed through as given, so their unit is whatever unit the
        /// document uses.
        /// </summary>
        public void SetDefaultLayout(Section section)
        {

            // top and bottom margin 2.54
            // left and right margin 1.905
            // size A4
            // orientation Portrait

            section.Margins.Top = section.Margins.Bottom = 2.54f;
            section.Margins.Left = section.Margins.Right = 1.905f;
            section.Page.PaperKind = System.Drawing.Printing.PaperKind.A4;
            // Setting Landscape to false is how portrait orientation is expressed on the section
            // page.
            section.Page.Landscape = false;
        }

        /// <summary>
        /// Resolves the document and then the segment, and applies the layout to the segment's
        /// NewContent, the DevExpress document it carries.
        /// </summary>
        private void SetDefaultLayout(Guid documentId, Guid segmentId)
        {
            var segment = FindSegment(documentId, segmentId);
            SetDefaultLayout(segment.NewContent);
        }

        private IRaSegmentContent FindSegment(Guid documentId, Guid segmentId)
        {
            var document = FindDocument(documentId);

            // The segment is found by id inside that document's own segment collection.
            return document.DocumentSegments.Find(segmentId);
        }

        private IRatDocument FindDocument(Guid documentId)
        {
            return _ratDocumentsRepository.Find(documentId);
        }
    }
}
