/*
 * An ordered list of header cells for one axis, with a label and a flag that records whether any
 * added cell spans more than one slot. Callers set spans and then call RecalculateStartIndices to
 * lay the cells out one after another from zero, after which LastIndex reports the last index
 * covered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace Data
{
    public class TableHeaderDefinition : ICloneable
    {
        private List<TableHeaderCellDefinition> _headerCells = new List<TableHeaderCellDefinition>();

        public IReadOnlyList<TableHeaderCellDefinition> HeaderCells => _headerCells;

        public int CellCount => HeaderCells.Count;

        /// <summary>
        /// Throws on a header with no cells, since Last() has no element to return.
        /// </summary>
        public int LastIndex => HeaderCells.Last().EndIndex;

        public string Label { get; set; }

        public bool HasSpannedCells { get; private set; }

        public void AddHeaderCell(TableHeaderCellDefinition tableHeaderCellDefinition)
        {
            _headerCells.Add(tableHeaderCellDefinition);
            UpdateHasSpannedCells(tableHeaderCellDefinition);
        }

        public int GetHeaderCellIndex(TableHeaderCellDefinition headerCell)
        {
            return _headerCells.IndexOf(headerCell);
        }

        /// <summary>
        /// Example: spans 1, 3 and 2 give start indices 0, 1 and 4, and LastIndex then is 5.
        /// </summary>
        public void RecalculateStartIndices()
        {
            int currentStartIndex = 0;

            foreach (TableHeaderCellDefinition headerCell in HeaderCells)
            {
                headerCell.StartIndex = currentStartIndex;
                currentStartIndex += headerCell.Span;
            }
        }

        public object Clone()
        {
            return new TableHeaderDefinition
            {
                _headerCells = new List<TableHeaderCellDefinition>(HeaderCells.Clone()),
                HasSpannedCells = HasSpannedCells,
                Label = Label
            };
        }

        private void UpdateHasSpannedCells(TableHeaderCellDefinition addedCell)
        {
            // The flag is only ever raised and is computed when a cell is added, so changing a
            // cell's Span afterwards does not update it.
            HasSpannedCells |= addedCell.Span > 1;
        }
    }
}
