/*
 * Answers position questions about layout block containers (area, column and row wrappers) for the
 * inline XBRL export. Each container is reduced to log positions in the context's piece table.
 * Nesting compares the last positions of two containers. Bookmark containment checks a tag
 * bookmark's normalized end against the container's last row, then against the start of the row
 * after it. Any other container type throws ArgumentOutOfRangeException.
 */
using System;
using System.Linq;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class BlockContentService : IBlockContentService
    {
        #region Fields

        private readonly InlineXbrlExportingContext _context;

        #endregion

        #region Constructors

        public BlockContentService(InlineXbrlExportingContext context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            _context = context;
        }

        #endregion

        #region Methods

        public bool IsNestedBlock(object rootBlockContainer, object childBlockContainer)
        {
            // A null root never contains anything. Only end positions are compared, so a child
            // counts as nested when it ends at or before the root's end, whatever its start.
            return rootBlockContainer is not null && GetPositionInEndOfDocumentElement(childBlockContainer) <= GetPositionInEndOfDocumentElement(rootBlockContainer);
        }

        public bool DoesBlockContainTagBookmark(object blockContainer, Bookmark tagBookmark)
        {
            RowWrapper lastDocumentElementRow = GetLastDocumentElementRow(blockContainer);

            if (tagBookmark.NormalizedEnd <= lastDocumentElementRow.Row.GetLastPosition(_context.PieceTable).LogPosition)
            {
                return true;
            }

            // A bookmark ending past the last row still counts as inside when it ends no later
            // than the next row's first position. For example, with the last row ending at 40 and
            // the next row starting at 41, an end of 41 is accepted.
            RowWrapper? nextRow = lastDocumentElementRow.TryFindNextRow();

            // With no following row, any bookmark ending past the last row is outside the block.
            return nextRow is not null && tagBookmark.NormalizedEnd <= nextRow.Row.GetFirstPosition(_context.PieceTable).LogPosition;
        }

        private DocumentLogPosition GetPositionInEndOfDocumentElement(object blockContainer)
        {
            return blockContainer switch
            {
                AreaWrapper area => area.Area.GetLastPosition(_context.PieceTable).LogPosition,
                ColumnWrapper column => column.Column.GetLastPosition(_context.PieceTable).LogPosition,
                RowWrapper row => row.Row.GetLastPosition(_context.PieceTable).LogPosition,
                _ => throw new ArgumentOutOfRangeException($"Unsupported '{blockContainer?.GetType().Name}' block container type")
            };
        }

        /// <summary>
        /// Areas and columns reduce to their final row; Last() throws on an area or column with no
        /// columns or rows.
        /// </summary>
        private static RowWrapper GetLastDocumentElementRow(object blockContainer)
        {
            return blockContainer switch
            {
                AreaWrapper area => area.Columns.Last().Rows.Last(),
                ColumnWrapper column => column.Rows.Last(),
                RowWrapper row => row,
                _ => throw new ArgumentOutOfRangeException($"Unsupported '{blockContainer?.GetType().Name}' block container type")
            };
        }

        #endregion
    }
}
