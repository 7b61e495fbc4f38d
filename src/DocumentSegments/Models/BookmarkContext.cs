namespace DocumentSegments.Models
{
    using DevExpress.XtraRichEdit.API.Native;
    using EnsureThat;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represent bookmark context.
    /// </summary>
    internal sealed class BookmarkContext
    {
        private readonly int _sectionCount;
        private readonly Bookmark _bookmark;

        /// <summary>
        /// Initializes new instance of <see cref="BookmarkContext"/>.
        /// </summary>
        /// <param name="sections">The document sections.</param>
        /// <param name="index">The section index.</param>
        /// <param name="bookmark">The bookmark.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="sections"/> is <c>null</c>.
        /// -or-
        /// <paramref name="bookmark"/> is <c>null</c>.
        /// </exception>
        public BookmarkContext(IReadOnlyList<Section> sections, int index, Bookmark bookmark)
        {
            Ensure.That(sections, nameof(sections)).IsNotNull();
            Ensure.That(bookmark, nameof(bookmark)).IsNotNull();

            // index must be a valid position in sections; the indexer throws otherwise.
            Section = sections[index];
            _sectionCount = sections.Count;
            // With a single section, index 0 is classed First, not Last. With two sections, index
            // 1 is Last, and only three or more produce Middle.
            SectionOrder = index == 0
                ? SectionOrder.First
                : index == sections.Count - 1 ? SectionOrder.Last : SectionOrder.Middle;
            _bookmark = bookmark;
        }

        /// <summary>
        /// Gets the section.
        /// </summary>
        public Section Section { get; }

        /// <summary>
        /// Gets the section order.
        /// </summary>
        public SectionOrder SectionOrder { get; }

        /// <summary>
        /// Gets name.
        /// </summary>
        public string Name => _bookmark.Name;

        /// <summary>
        /// Gets the start position index.
        /// </summary>
        public int StartPositionIndex => _bookmark.Range.Start.ToInt() - Section.Range.Start.ToInt();

        /// <summary>
        /// Gets length.
        /// </summary>
        public int Length => _bookmark.Range.End.ToInt() - Section.Range.Start.ToInt() + (_sectionCount - 1) * 2;
    }
}
