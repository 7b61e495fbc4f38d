/*
 * Measures each block container of the rich-edit document by the log position at the end of its
 * last paragraph, and answers nesting and tag-containment questions by comparing those positions.
 */
using System;
using System.Linq;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class LegacyBlockContentService : ILegacyBlockContentService
    {
        private readonly LegacyInlineXbrlExportingContext _context;

        public LegacyBlockContentService(LegacyInlineXbrlExportingContext context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            _context = context;
        }

        public bool IsNestedBlock(object rootBlockContainer, object childBlockContainer)
        {
            // False when the root is null; otherwise only the end positions are compared. Example:
            // root ending at 120 and child at 80 gives true; child at 130 gives false.
            return rootBlockContainer != null &&
                   GetPositionInEndOfDocumentElement(childBlockContainer) <= GetPositionInEndOfDocumentElement(rootBlockContainer);
        }

        public bool DoesBlockContainTagBookmark(object blockContainer, Bookmark tagBookmark)
        {
            var endDocumentLogPosition = GetPositionInEndOfDocumentElement(blockContainer);

            // A tag counts as contained when its end is at most one past the block's end: if the
            // block ends at 40, tag ends up to 41 pass and 42 fails.
            return tagBookmark.NormalizedEnd <= endDocumentLogPosition
                   || tagBookmark.NormalizedEnd <= endDocumentLogPosition + 1;
        }

        private DocumentLogPosition GetPositionInEndOfDocumentElement(object blockContainer)
        {
            var paragraphs = _context.PieceTable.Paragraphs;

            // Every case resolves to the end position of the container's last paragraph. Null or
            // an unlisted type throws ArgumentOutOfRangeException.
            switch (blockContainer)
            {
                case Section section:
                    return paragraphs[section.LastParagraphIndex].EndLogPosition;

                case Paragraph paragraph:
                    return paragraph.EndLogPosition;

                case Table table:
                    return paragraphs[table.EndParagraphIndex].EndLogPosition;

                case TableCell tableCell:
                    return paragraphs[tableCell.EndParagraphIndex].EndLogPosition;

                case ListContainer listContainer:
                    // Last() throws on a list container with no paragraphs.
                    return listContainer.Paragraphs.Last().EndLogPosition;

                default:
                    throw new ArgumentOutOfRangeException(
                        $"Unsupported '{blockContainer?.GetType().Name}' block container type");
            }
        }
    }
}
