/*
 * Links untagged numeric table cells to a later-period cell by writing the target cell's anchor Id
 * into the source anchor's RollForwardDO. SetRelationships first gathers, for each table in each
 * segment's new content, the cells holding exactly one numeric tag anchor, positioned by column
 * index X and row index Y. It then makes two passes per table. Previous-period cells look left on
 * their row for a current-period cell of the same role, then down their column. Manual
 * opening-balance cells look down for a closing cell, then right. A cell with no match gets null,
 * overwriting any earlier link.
 */
using Common.Extensions;

using Data;
using Data.Interfaces;

using DevExpress.XtraRichEdit.API.Native;

using GalveRia.RollForwardRelationship.Data;

using System;
using System.Collections.Generic;
using System.Linq;

using TaxonomyData;

namespace GalveRia.RollForwardRelationship.Services
{
    internal sealed class LegacyTableUntaggedAnchorRollForwardRelationshipResolver : ILegacyTableUntaggedAnchorRollForwardRelationshipResolver
    {
        private readonly ITableSelectedTagNumericAnchorsProvider _tableSelectedTagNumericAnchorsProvider;

        public LegacyTableUntaggedAnchorRollForwardRelationshipResolver(
            ITableSelectedTagNumericAnchorsProvider tableSelectedTagNumericAnchorsProvider)
        {
            _tableSelectedTagNumericAnchorsProvider = tableSelectedTagNumericAnchorsProvider;
        }

        public void SetRelationships(IRatDocument document)
        {
            foreach (var tableInfo in GroupToRollForwardUntaggedTables(document))
            {
                foreach (var cellToProcess in GetPreviousPeriodCells(tableInfo))
                {
                    // The row match wins over the column match; for a previous-period cell at X=3,
                    // Y=5, current-period cells at X=1 and X=2 on row 5 both qualify and X=2 is
                    // chosen.
                    var targetCell = 
                        TryGetLeftCurrentPeriodCell(cellToProcess, tableInfo) ?? 
                        TryGetBottomCell(cellToProcess, tableInfo, cellToProcess.Role);

                    cellToProcess.TagAnchor.RollForwardDO = targetCell?.TagAnchor.Id;
                }

                foreach (var cellToProcess in GetCurrentPeriodOpeningCells(tableInfo))
                {
                    // Opening cells prefer a closing cell below them and only then look along the
                    // row.
                    var targetCell = 
                        TryGetBottomCell(cellToProcess, tableInfo, PeriodRole.ClosingPeriod) ?? 
                        TryGetCurrentPeriodClosingRightCell(cellToProcess, tableInfo);

                    cellToProcess.TagAnchor.RollForwardDO = targetCell?.TagAnchor.Id;
                }
            }
        }

        /// <summary>
        /// A table with no qualifying cells still yields an entry whose empty cell list makes both
        /// passes do nothing.
        /// </summary>
        private IEnumerable<RollForwardUntaggedTable> GroupToRollForwardUntaggedTables(IRatDocument document)
        {
            var tableInfos = new List<RollForwardUntaggedTable>();

            foreach (var segmentContent in document.DocumentSegments.GetAllSegments().Select(s => s.NewContent))
                foreach (var table in segmentContent.Tables)
                {
                    var tableInfo = new RollForwardUntaggedTable();
                    foreach (var row in table.Rows)
                        foreach (var cell in row.Cells)
                        {
                            // A cell with zero or several numeric anchors is skipped, since each
                            // grid position must map to one anchor for the neighbour searches to
                            // be meaningful.
                            var anchors = _tableSelectedTagNumericAnchorsProvider.GetNumericTagAnchors(cell.Yield(), document);
                            if (anchors.Count == 1)
                                tableInfo.Cells.Add(
                                    new RollForwardUntaggedCell(
                                        cell.Index,
                                        row.Index,
                                        anchors.Single()));
                        }

                    tableInfos.Add(tableInfo);
                }

            return tableInfos;
        }

        private static IEnumerable<RollForwardUntaggedCell> GetPreviousPeriodCells(RollForwardUntaggedTable tableInfo) =>
            tableInfo.Cells.Where(cell => !cell.HasXbrlTags && !cell.IsCurrentPeriod);

        /// <summary>
        /// Nearest to the left means the highest X below the source's X on the same row.
        /// </summary>
        private static RollForwardUntaggedCell TryGetLeftCurrentPeriodCell(RollForwardUntaggedCell cellToProcess, RollForwardUntaggedTable tableInfo) =>
            tableInfo.Cells
                .Where(cell => cell.Y == cellToProcess.Y && cell.X < cellToProcess.X && cell.IsCurrentPeriod && cell.Role == cellToProcess.Role && cell.DataType == cellToProcess.DataType)
                .OrderByDescending(cell => cell.X)
                .FirstOrDefault();

        /// <summary>
        /// The role to match is passed in, so previous-period cells keep their own role while
        /// opening cells search for closing ones; the smallest Y below the source is the nearest.
        /// </summary>
        private static RollForwardUntaggedCell TryGetBottomCell(RollForwardUntaggedCell cellToProcess, RollForwardUntaggedTable tableInfo, PeriodRole periodRole) =>
            tableInfo.Cells
                .Where(cell => cell.Y > cellToProcess.Y && cell.X == cellToProcess.X && cell.IsCurrentPeriod && cell.Role == periodRole && cell.DataType == cellToProcess.DataType)
                .OrderBy(cell => cell.Y)
                .FirstOrDefault();

        /// <summary>
        /// Only anchors whose data comes from the manual data adaptor, compared by full type name,
        /// take part in the opening-to-closing pass.
        /// </summary>
        private static IEnumerable<RollForwardUntaggedCell> GetCurrentPeriodOpeningCells(RollForwardUntaggedTable tableInfo) =>
            tableInfo.Cells.Where(cell => !cell.HasXbrlTags && cell.IsCurrentPeriod && cell.Role == PeriodRole.OpeningPeriod && cell.AdaptorType == typeof(global::Services.ManualDataAdaptor).FullName);

        /// <summary>
        /// Nearest to the right means the lowest X above the source's X on the same row.
        /// </summary>
        private static RollForwardUntaggedCell TryGetCurrentPeriodClosingRightCell(RollForwardUntaggedCell cellToProcess, RollForwardUntaggedTable tableInfo) =>
            tableInfo.Cells
                .Where(cell => cell.Y == cellToProcess.Y && cell.X > cellToProcess.X && cell.IsCurrentPeriod && cell.Role == PeriodRole.ClosingPeriod && cell.DataType == cellToProcess.DataType)
                .OrderBy(cell => cell.X)
                .FirstOrDefault();
    }
}
