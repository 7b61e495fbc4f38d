using System;
using System.Linq;

using DevExpress.XtraRichEdit.API.Native;

using Services.Contracts;

using SuccincT.Options;

namespace Services
{
    /// <summary>
    /// Widens a range that overlaps fields so that it covers those fields whole, since a bookmark
    /// may not start or end inside a field.
    /// </summary>
    internal sealed class BookmarkPositioningService : IBookmarkPositioningService
    {
        public Option<DocumentRange> TryHandleFieldInRange(SubDocument document, DocumentRange range)
        {
            var start = range.Start.ToInt();
            var end = range.End.ToInt();
            var fieldRanges = document.Fields
                .Select(field => field.Range)
                .Where(fieldRange => fieldRange.Start.ToInt() < end && start < fieldRange.End.ToInt())
                .ToList();

            if (!fieldRanges.Any())
            {
                return Option<DocumentRange>.None();
            }

            var newStart = Math.Min(start, fieldRanges.Min(fieldRange => fieldRange.Start.ToInt()));
            var newEnd = Math.Max(end, fieldRanges.Max(fieldRange => fieldRange.End.ToInt()));

            return Option<DocumentRange>.Some(document.CreateRange(newStart, newEnd - newStart));
        }
    }
}
