/*
 * Imports rich-text content into a target document as root-level segments, registering each
 * segment in the segment hierarchy and then attaching its content. The DevExpress path adds one
 * segment, plus a hidden companion segment when hidden content is given and the application is in
 * XBRL tagging mode. The legacy Telerik path either splits the source through the splitter and
 * adds one segment per part, or adds the whole source as one segment. After adding, it hands the
 * target to the synchronization service to reassign segment ids. Segment type and header/footer
 * linkage are derived from each content's first section.
 */
using System;
using System.Linq;
using Common;
using Common.ServiceInfrastructure;
using Common.TelerikExtensions;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using EnsureThat;
using Services.Import.Contracts;
using Services.Presentation.Contracts;
using SuccincT.Options;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using SectionStartType = DevExpress.XtraRichEdit.API.Native.SectionStartType;

namespace Services.Import.DocumentSegments
{
    internal sealed class DocumentSegmentsImportService : IDocumentSegmentsImportService
    {
        private readonly IDocumentSplitter _splitter;
        private readonly IHeaderFooterService _headerFooterService;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly ISegmentContentSynchronizationService _segmentContentSynchronizationService;
        private readonly IApplicationModeState _applicationModeState;

        public DocumentSegmentsImportService(IDocumentSplitter splitter,
            IHeaderFooterService headerFooterService,
            IRaSegmentHierarchyService segmentHierarchyService,
            ISegmentContentSynchronizationService segmentContentSynchronizationService,
            IApplicationModeState applicationModeState)
        {
            Ensure.That(splitter, nameof(splitter)).IsNotNull();
            Ensure.That(headerFooterService, nameof(headerFooterService)).IsNotNull();
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(segmentContentSynchronizationService, nameof(segmentContentSynchronizationService)).IsNotNull();
            Ensure.That(applicationModeState, nameof(applicationModeState)).IsNotNull();

            _splitter = splitter;
            _headerFooterService = headerFooterService;
            _segmentHierarchyService = segmentHierarchyService;
            _segmentContentSynchronizationService = segmentContentSynchronizationService;
            _applicationModeState = applicationModeState;
        }

        /// <summary>
        /// Delegates straight to AddSegment, so hiddenSegmentContent only has an effect in XBRL
        /// tagging mode.
        /// </summary>
        public void ImportDocumentAsSingleSegment(Document source, IRatDocument target,
            Option<Document> hiddenSegmentContent)
        {
            AddSegment(source, target, hiddenSegmentContent);
        }

        /// <summary>
        /// Content synchronization runs once, after every segment has been added, in both branches,
        /// so anchors found in each segment's content can be given that segment's id.
        /// </summary>
        public void ImportLegacy(RadDocument source, IRatDocument target, bool shouldBeSplitIntoSegments)
        {
            if (shouldBeSplitIntoSegments)
            {
                // Each split part is checked for header/footer links against the original source
                // rather than against the part itself.
                var split = _splitter.SplitLegacy(source);
                foreach (var document in split)
                {
                    AddSegmentLegacy(document, target, source);
                }
            }
            else
            {
                // Unsplit import: a continuous first section is switched to NextPage before
                // adding. This changes the source document itself, so the single segment does not
                // begin as a continuous section.
                var section = source.Sections.First;
                if (section.PreviousSectionBreakType == SectionBreakType.Continuous)
                    section.PreviousSectionBreakType = SectionBreakType.NextPage;
                AddSegmentLegacy(source, target, source);
            }

            _segmentContentSynchronizationService.MoveContentToSegments(target);
        }

        private void AddSegment(Document content, IRatDocument target,
            Option<Document> hiddenSegmentContent)
        {
            // Both ids are created up front, but hiddenSegmentId is only used when isDlpSegment is
            // true.
            var segmentId = Guid.NewGuid();
            var hiddenSegmentId = Guid.NewGuid();

            // Hidden content supplied outside XBRL tagging mode is dropped.
            var isDlpSegment = hiddenSegmentContent.HasValue &&
                               _applicationModeState.ApplicationMode == ApplicationMode.XBRLTagging;

            // The hierarchy entry is created before any content is stored in
            // target.DocumentSegments. The hidden segment id is passed only for a DLP segment and
            // is None otherwise.
            _segmentHierarchyService.Execute(new AddNewRootSegmentWithoutContentCommand(target.Id, segmentId,
                GetSegmentType(content), _headerFooterService.HasLinkToPreviousSectionHeader(target, content.Sections.First(), content),
                _headerFooterService.HasLinkToPreviousSectionFooter(target, content.Sections.First(), content),
                isDlpSegment,
                isDlpSegment
                    ? hiddenSegmentId
                    : Option<Guid>.None()));

            // Content is keyed by the same segmentId given to the hierarchy command, which links
            // the two records.
            target.DocumentSegments.Add(new RaSegmentContent(segmentId, content));
            if (isDlpSegment)
            {
                // Hidden content becomes its own content entry keyed by hiddenSegmentId, next to
                // the visible segment's entry.
                target.DocumentSegments.Add(
                    new RaSegmentContent(hiddenSegmentId, hiddenSegmentContent.Value));
            }
        }

        /// <summary>
        /// Only the first section counts: a Continuous start type gives ContinuousSection, and any
        /// other start type, such as NextPage, gives Section. LINQ First() throws on a document
        /// with no sections.
        /// </summary>
        static SegmentType GetSegmentType(Document segmentContent)
        {
            var firstSection = segmentContent.Sections.First();
            return firstSection.StartType != SectionStartType.Continuous ? SegmentType.Section : SegmentType.ContinuousSection;
        }

        void AddSegmentLegacy(RadDocument content, IRatDocument target, RadDocument sourceDocument)
        {
            var segmentId = Guid.NewGuid();
            // Legacy segments never carry hidden content, so the DLP flag is false and the hidden
            // id is None.
            _segmentHierarchyService.Execute(new AddNewRootSegmentWithoutContentCommand(target.Id, segmentId,
                GetLegacySegmentType(content), _headerFooterService.HasLinkToPreviousSectionHeaderLegacy(target, content.Sections.First, sourceDocument),
                _headerFooterService.HasLinkToPreviousSectionFooterLegacy(target, content.Sections.First, sourceDocument),
                false,
                Option<Guid>.None()));

            target.DocumentSegments.Add(new RaSegmentContent(segmentId, content));
        }

        /// <summary>
        /// Telerik counterpart of GetSegmentType, deciding from whether the first section is
        /// continuous.
        /// </summary>
        static SegmentType GetLegacySegmentType(RadDocument segmentContent)
        {
            return segmentContent.IsFirstSectionContinuous() ? SegmentType.ContinuousSection : SegmentType.Section;
        }
    }
}
