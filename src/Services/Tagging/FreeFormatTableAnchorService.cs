/*
 * Records which tag anchors start inside a table, so later lookups can check a cached set instead
 * of walking the document again. MakeAnchorsSnapshot must run first; IsAnchorInsideTable only
 * reads the set that the latest snapshot stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using JetBrains.Annotations;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.Tagging;
using Telerik.Windows.Documents.Model;

namespace Services.Tagging
{
    internal sealed class FreeFormatTableAnchorService : IFreeFormatTableAnchorService
    {
        /// <summary>
        /// Stays null until the first snapshot; each later snapshot replaces it completely.
        /// </summary>
        private IReadOnlyCollection<string> _insideTableAnchorIds;

        public void MakeAnchorsSnapshot([NotNull] IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            // Scans the content of every segment for annotation range starts and keeps the
            // AnchorRef of each one whose start position lies in a table.
            _insideTableAnchorIds = document.DocumentSegments
                .GetAllSegments()
                .SelectMany(s => ((DocumentElement)s.Content).EnumerateChildrenOfType<DataTagAnnotationRangeStart>())
                .Where(r => r.StartPos().IsPositionInsideTable)
                .Select(r => r.AnchorRef)
                .ToReadOnly();
        }

        public bool IsAnchorInsideTable(Guid documentId, string anchorId)
        {
            Ensure.That(anchorId, nameof(anchorId)).IsNotNullOrWhiteSpace();

            // Before any snapshot exists, this returns false for every anchor.
            return _insideTableAnchorIds?.Contains(anchorId) ?? false;
        }
    }
}
