using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using DocumentSegments.Contracts;
using DocumentSegments.Models;
using EnsureThat;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Model;
using Section = DevExpress.XtraRichEdit.API.Native.Section;

namespace DocumentSegments.Services.Content
{
    internal sealed class DocumentSplitter : IDocumentSplitter
    {
        private readonly IRadSectionFactory _sectionFactory;
        private readonly IDocumentFactory _documentFactory;
        public DocumentSplitter(IRadSectionFactory sectionFactory, IDocumentFactory documentFactory)
        {
            Ensure.That(sectionFactory, "sectionFactory").IsNotNull();
            Ensure.That(documentFactory, "documentFactory").IsNotNull();
            _sectionFactory = sectionFactory;
            _documentFactory = documentFactory;
        }
        public IEnumerable<Document> Split(Document document)
        {
            Ensure.That(document, "document").IsNotNull();
            // Returns the source instance itself, not a copy, when there is nothing to split.
            if (document.Sections.Count <= 1) return new[] { document };
            // Built once from the source and passed to every section copy, so all results are
            // synchronized against the same styles.
            var styleSheet = new StyleSheet(document);
            // Names taken from the source; ProcessBookmarks removes any bookmark in a copy whose
            // name is not in this set.
            var bookmarkNames = new HashSet<string>(document.Bookmarks.Select(b => b.Name));
            var bookmarkContextsBySection = GetBookmarkContextsBySection(document);
            // The Select is deferred, so each enumeration of the result builds fresh documents. A
            // section with no crossing bookmarks gets an empty context sequence.
            return document.Sections
                .Select((section, index) => ToDocument(
                    section, document, bookmarkNames,
                    bookmarkContextsBySection.TryGetValue(section, out var bookmarks) ? bookmarks : Enumerable.Empty<BookmarkContext>(),
                    styleSheet));
        }
        public IEnumerable<RadDocument> SplitLegacy(RadDocument document)
        {
            Ensure.That(document, "document").IsNotNull();
            if (document.Sections.Count <= 1) return new[] { document };
            // This shell is only a template; CloneDocumentWithSingleSection deep-copies it again
            // for each section, so the outputs do not share one document object.
            var clone = CloneWithoutContent(document);
            return document.Sections.Select(s => CloneDocumentWithSingleSection(s, clone));
        }

        /// <summary>
        /// Only bookmarks whose section count is not one produce contexts. For example, a bookmark
        /// spanning sections 2 to 4 yields three contexts with indexes 0, 1 and 2, each keyed by
        /// its own section, while a bookmark inside one section yields none.
        /// </summary>
        private static IReadOnlyDictionary<Section, IReadOnlyCollection<BookmarkContext>> GetBookmarkContextsBySection(Document document)
        {
            var bookmarkContexts = new List<BookmarkContext>();
            foreach (var bookmark in document.Bookmarks)
            {
                var sections = GetBookmarkSections(document, bookmark);
                if (sections.Count != 1)
                {
                    bookmarkContexts.AddRange(Enumerable.Range(0, sections.Count)
                        .Select(index => new BookmarkContext(sections, index, bookmark)));
                }
            }
            return bookmarkContexts
                .GroupBy(bc => bc.Section)
                .ToDictionary(g => g.Key, g => g.ToReadOnly());
        }
        /// <summary>
        /// Takes sections from the one containing the bookmark start through the first one
        /// containing its end, since TakeUntil keeps that section. If the bookmark ends exactly
        /// where the last taken section starts, that section holds none of it and is dropped. For
        /// example, a bookmark ending at offset 500 when section 3 starts at 500 maps to sections 1
        /// and 2 only.
        /// </summary>
        private static IReadOnlyList<Section> GetBookmarkSections(Document document, Bookmark bookmark)
        {
            var sections = document.Sections.SkipWhile(s => !s.Range.Contains(bookmark.Range.Start))
                .TakeUntil(s => s.Range.Contains(bookmark.Range.End))
                .ToList();
            return sections.Last().Range.Start == bookmark.Range.End ? sections.Take(sections.Count - 1).ToList() : sections;
        }
        private Document ToDocument(Section section, Document sourceDocument, ISet<string> bookmarkNames, IEnumerable<BookmarkContext> bookmarkContexts, StyleSheet styleSheet)
        {
            var document = _documentFactory.CreateDocument();
            document.AppendDocumentContent(section.Range, InsertOptions.KeepSourceFormatting);
            // The fresh document's first paragraph sits ahead of the appended section and is
            // deleted, so the copy begins with the section's own text.
            document.Delete(document.Paragraphs.First().Range);

            // For each section except the last, an empty closing paragraph is dropped from the
            // copy; the final section keeps its last paragraph.
            if ((sourceDocument.Sections.Last() != section) &&
                String.IsNullOrEmpty(sourceDocument.GetText(section.Paragraphs.Last().Range)))
            {
                document.Delete(document.Paragraphs.Last().Range);
            }

            ProcessBookmarks(document, bookmarkNames, bookmarkContexts);
            
            // Single throws unless the copy holds exactly one section, which then takes the source
            // section's properties.
            document.Sections.Single().CopyProperties(section);
            styleSheet.Synchronize(document, true);
            return document;
        }
        private static void ProcessBookmarks(Document document, ISet<string> bookmarkNames, IEnumerable<BookmarkContext> bookmarkContexts)
        {
            // ToList snapshots the matches so the bookmark collection is not modified while it is
            // being enumerated.
            foreach (var bookmark in document.Bookmarks.Where(b => !bookmarkNames.Contains(b.Name)).ToList())
            {
                document.Bookmarks.Remove(bookmark);
            }
            foreach (var bookmarkContext in bookmarkContexts)
            {
                // The first section holds the bookmark from its start offset to the end of the
                // copy, a middle section is covered whole, and the last section holds it from
                // offset 0 for the context's length.
                switch (bookmarkContext.SectionOrder)
                {
                    case SectionOrder.First:
                        document.Bookmarks.Create
                        (
                            document.CreatePosition(bookmarkContext.StartPositionIndex),
                            document.Range.Length - bookmarkContext.StartPositionIndex,
                            bookmarkContext.Name
                        );
                        break;
                    case SectionOrder.Middle:
                        document.Bookmarks.Create(document.Range, bookmarkContext.Name);
                        break;
                    case SectionOrder.Last:
                        document.Bookmarks.Create(document.CreatePosition(0), bookmarkContext.Length, bookmarkContext.Name);
                        break;
                }
            }
        }
        private RadDocument CloneDocumentWithSingleSection(Telerik.Windows.Documents.Model.Section section, RadDocument document)
        {
            var clone = CloneWithoutContent(document);
            clone.Sections.Add(_sectionFactory.CloneSection(section));
            return clone;
        }
        private static RadDocument CloneWithoutContent(DocumentElement document)
        {
            // The cast requires a RadDocument; both callers pass one.
            var clone = (RadDocument)document.CreateDeepCopy();
            clone.Sections.Clear();
            return clone;
        }
    }
}
