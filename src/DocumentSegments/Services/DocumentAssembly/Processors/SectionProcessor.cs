/*
 * Merges the permitted segments' content documents into the assembling document, section by
 * section. Segments marked for the hidden section are dropped, each remaining segment is paired
 * with its content, and the sequence is split at section-type segments. In each group, the first
 * segment is inserted as a section and the rest are appended into the destination's last section.
 * Each insertion renumbers the content's numbering lists and recreates same-named bookmarks.
 * Segment processors from the factory then set the section properties. All edits run between
 * BeginUpdate and EndUpdate.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentSegments.Services.Models;
using Data.DocumentSegments;
using Data.Interfaces;
using Common.DevExpressExtensions;
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using JetBrains.Annotations;
using SuccincT.Functional;
using DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors;
using EnsureThat;

namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    [UsedImplicitly]
    internal sealed class SectionProcessor : DocumentAssemblyProcessorBase, ISectionProcessor
    {
        /// <summary>
        /// Supplies, for each segment type, the processors that SetSectionProperties runs.
        /// </summary>
        private readonly IDocumentAssemblySegmentProcessorFactory _segmentProcessorFactory;
        private readonly IDocumentListProcessor _documentListProcessor;

        public SectionProcessor(IDocumentAssemblySegmentProcessorFactory segmentProcessorFactory,
                                IDocumentListProcessor documentListProcessor)
        {
            Ensure.That(segmentProcessorFactory, nameof(segmentProcessorFactory)).IsNotNull();
            Ensure.That(documentListProcessor, nameof(documentListProcessor)).IsNotNull();
            _segmentProcessorFactory = segmentProcessorFactory;
            _documentListProcessor = documentListProcessor;
        }

        protected override void ProcessImpl(IDocumentSegmentsContainer segmentsContainer, IReadOnlyCollection<IRaSegment> permittedSegments, Document assemblingDocument)
        {
            // Batches every edit below into a single update, which EndUpdate closes after the
            // final paragraph is deleted.
            assemblingDocument.BeginUpdate();
            IReadOnlyCollection<IReadOnlyCollection<(IRaSegment, Document)>> sectionGroups = GetSectionGroups(permittedSegments, segmentsContainer);
            // Only the first group is written into the destination's existing first section; every
            // later group gets a newly appended section.
            IReadOnlyCollection<(IRaSegment, Document)> firstSectionGroup = sectionGroups.First();
            AddSectionToDocument(firstSectionGroup, assemblingDocument, true);
            foreach (IReadOnlyCollection<(IRaSegment, Document)> sectionGroup in sectionGroups.Skip(1))
            {
                AddSectionToDocument(sectionGroup, assemblingDocument, false);
            }

            // Runs after every group is in place, so it removes the final paragraph of the
            // assembled result rather than that of any single segment.
            assemblingDocument.Delete(assemblingDocument.Paragraphs.Last().Range);
            assemblingDocument.EndUpdate();
        }

        private IReadOnlyCollection<IReadOnlyCollection<(IRaSegment, Document)>> GetSectionGroups(IEnumerable<IRaSegment> segments,
                                                                                                  IDocumentSegmentsContainer segmentsContainer)
        {
            // Segments flagged ShouldBeIncludedInHiddenSection are filtered out before grouping,
            // so they neither start nor join a section here.
            return segments.Where(s => !s.ShouldBeIncludedInHiddenSection)
                                   .Select(s => (s, GetSegmentContent(s.Id, segmentsContainer)))
                                   .Into(GroupIntoSections);
        }

        private static IReadOnlyCollection<IReadOnlyCollection<(IRaSegment, Document)>> GroupIntoSections(IEnumerable<(IRaSegment, Document)> segmentsWithContent)
        {
            // Group boundaries come from SegmentType.IsSection(). AddSectionToDocument treats each
            // group's first element as the section start and the rest as contents of that section.
            return segmentsWithContent.SplitBy(swc => swc.Item1.SegmentType.IsSection())
                                      .ToReadOnly();
        }

        private void AddSectionToDocument(IReadOnlyCollection<(IRaSegment segment, Document segmentContent)> segmentsWithContent, Document document, bool isFirstSectionGroup)
        {
            (IRaSegment firstSegment, Document firstSegmentContent) = segmentsWithContent.First();
            // The first segment opens the section; each later segment is appended to the
            // destination's last section, which is the one just added.
            AddSectionPartToDocument(firstSegment, firstSegmentContent, document, isFirstSectionGroup);
            foreach ((IRaSegment segment, Document segmentContent) in segmentsWithContent.Skip(1))
            {
                AddContentsToLastSection(segment, document, segmentContent);
            }
        }

        private void AddSectionPartToDocument(IRaSegment segment, Document segmentContent, Document document, bool isFirstSectionGroup)
        {
            // This flag is set on the segment before SetSectionProperties runs the segment
            // processors.
            segment.IsFirstSegment = isFirstSectionGroup;
            // Both adjustments edit the content's first section before AddSegment inserts the
            // content. The layout source is the destination's current last section, which the new
            // content follows.
            TryChangeSectionBreakType(segmentContent.Sections[0], segment.SegmentType, isFirstSectionGroup);
            TryCopyLayoutProperties(segmentContent.Sections[0], document.Sections[document.Sections.Count - 1], isFirstSectionGroup);
            Section addedSection = AddSegment(segmentContent, document, isFirstSectionGroup);
            SetSectionProperties(segment, document, addedSection);
        }

        private static void TryChangeSectionBreakType(Section section, SegmentType segmentType, bool isFirstSection)
        {
            // The first group always starts on a new page, whatever its segment type.
            if (isFirstSection)
            {
                section.StartType = SectionStartType.NextPage;
                return;
            }

            // Section segments start on a new page and continuous sections continue on the current
            // one; other types keep the start type they already have.
            switch (segmentType)
            {
                case SegmentType.Section:
                    section.StartType = SectionStartType.NextPage;
                    break;
                case SegmentType.ContinuousSection:
                    section.StartType = SectionStartType.Continuous;
                    break;
            }
        }

        private static void TryCopyLayoutProperties(Section segmentFirstSection, Section destDocumentLastSection, bool isFirstSection)
        {
            // A continuous section shares the page with the preceding section, so it takes that
            // section's layout. Next-page sections and the first section keep their own layout.
            if (isFirstSection || segmentFirstSection.StartType != SectionStartType.Continuous)
            {
                return;
            }

            segmentFirstSection.CopyLayoutProperties(destDocumentLastSection);
        }

        private Section AddSegment(Document segmentContent, Document destDocument, bool isFirstSectionGroup)
        {
            // Bookmark names present in both documents are captured first, then removed from both
            // so the insertion meets no duplicate name. They are recreated in the destination
            // afterwards.
            IReadOnlyCollection<BookmarkContext> bookmarkContexts = GetBookmarkContextsToRecreate(segmentContent, destDocument);
            RemoveBookmarks(segmentContent, bookmarkContexts);
            RemoveBookmarks(destDocument, bookmarkContexts);
            Section section = destDocument.Sections[0];
            Section lastDestDocSection = destDocument.Sections[destDocument.Sections.Count - 1];
            if (!isFirstSectionGroup)
            {
                section = destDocument.AppendSection();
                // Unlinking the previous last section's headers and footers from the next one
                // keeps the new section's headers and footers separate from it.
                lastDestDocSection.UnlinkHeadersFromNext();
                lastDestDocSection.UnlinkFootersFromNext();
            }

            // This renumbering must run before the insert, so the incoming lists already have ids
            // above the destination's highest.
            _documentListProcessor.Process(segmentContent.AbstractNumberingLists, destDocument);
            destDocument.InsertDocumentContent(section.Range.Start, segmentContent.Range, InsertOptions.UseDestinationStyles);
            if (!isFirstSectionGroup)
            {
                // Later groups copy properties from the content's last section onto the new last
                // section. The first group skips this and keeps the destination's first section
                // properties.
                destDocument.Sections[destDocument.Sections.Count - 1].CopyProperties(segmentContent.Sections[segmentContent.Sections.Count - 1]);
            }
            RecreateBookmarks(destDocument, bookmarkContexts);
            return section;
        }

        private static IReadOnlyCollection<BookmarkContext> GetBookmarkContextsToRecreate(Document segmentContent, Document destDocument)
        {
            // Pairs each segment bookmark with the destination bookmark of the same name. Only
            // names found in both documents are kept; a name missing from the destination yields
            // null and is filtered out.
            return segmentContent.Bookmarks
                                         .Select(scb => (scb, destDocument.Bookmarks[scb.Name]))
                                         .Where(x => x.Item2 != null)
                                         .Select(x => new BookmarkContext(x.Item2, x.Item1))
                                         .ToReadOnly();
        }

        private static void RemoveBookmarks(Document document, IEnumerable<BookmarkContext> bookmarkContexts)
        {
            foreach (BookmarkContext bookmarkContext in bookmarkContexts)
            {
                // Looks each bookmark up by the context's name, because the same context is used
                // to remove bookmarks from both documents.
                Bookmark bookmark = document.Bookmarks[bookmarkContext.Name];
                document.Bookmarks.Remove(bookmark);
            }
        }

        private static void RecreateBookmarks(Document document, IEnumerable<BookmarkContext> bookmarkContexts)
        {
            foreach (var (name, start, end) in bookmarkContexts)
            {
                // Recreates bookmarks only in the destination; the segment content keeps them
                // removed.
                document.Bookmarks.Create(document.CreateRange(start, end), name);
            }
        }

        private void AddContentsToLastSection(IRaSegment segment, Document destDocument, Document segmentContent)
        {
            // For a Page segment, a form feed is added so this content starts on a new page
            // without a new section.
            AddPageBreakIfNeeded(segment, destDocument);
            // Here the segment processors act on the segment's own content and first section
            // before insertion, not on the destination's section.
            SetSectionProperties(segment, segmentContent, segmentContent.Sections.First());
            _documentListProcessor.Process(segmentContent.AbstractNumberingLists, destDocument);
            IReadOnlyCollection<BookmarkContext> bookmarkContexts = GetBookmarkContextsToRecreate(segmentContent, destDocument);
            RemoveBookmarks(segmentContent, bookmarkContexts);
            RemoveBookmarks(destDocument, bookmarkContexts);
            Section section = destDocument.Sections.Last();
            // The content is inserted at the end of the last section, so it joins that section
            // instead of starting a new one.
            destDocument.InsertDocumentContent(destDocument.CreatePosition(section.Range.End.ToInt()), segmentContent.Range, InsertOptions.UseDestinationStyles);
            RecreateBookmarks(destDocument, bookmarkContexts);
        }

        private static void AddPageBreakIfNeeded(IRaSegment segment, Document document)
        {
            if (segment.SegmentType != SegmentType.Page)
            {
                return;
            }

            Paragraph lastParagraph = document.Paragraphs.Last();
            // The form feed character is inserted at the end of the last paragraph as a page
            // break.
            document.InsertText(lastParagraph.Range.End, '\f'.ToString());
        }

        private void SetSectionProperties(IRaSegment segment, Document document, Section section)
        {
            // Runs every processor the factory returns for this segment type, in the order given.
            // An empty set leaves the section unchanged.
            foreach (IDocumentAssemblySegmentProcessor processor in _segmentProcessorFactory.GetSegmentProcessors(segment.SegmentType))
            {
                processor.Process(document, section, segment);
            }
        }
    }
}
