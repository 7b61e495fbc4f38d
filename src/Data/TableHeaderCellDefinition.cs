/*
 * Describes one header cell of a table axis: its labels, axis constraints, cell code and the range
 * of indices it covers. Span defaults to 1 and EndIndex is derived from it, so a cell at
 * StartIndex 4 with Span 3 covers 4 through 6. Labels and constraints are exposed read-only and
 * change only through the add and clear methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Data
{
    public class TableHeaderCellDefinition : ICloneable
    {
        private List<TableAxisConstraint> _constraints;
        private List<string> _labels = new List<string>();

        public TableHeaderCellDefinition() : this(Enumerable.Empty<TableAxisConstraint>())
        {
        }

        public int Span { get; set; } = 1;

        public TableHeaderCellDefinition(IEnumerable<TableAxisConstraint> constraints)
        {
            // Copies the sequence, so later AddConstraint calls do not touch the caller's
            // collection.
            _constraints = new List<TableAxisConstraint>(constraints);
        }

        public bool IsRollup { get; set; }

        public IReadOnlyList<string> Labels => _labels;

        public IReadOnlyList<TableAxisConstraint> Constraints => _constraints;


        public int StartIndex { get; set; }

        /// <summary>
        /// A Span of 0 would give an EndIndex one below StartIndex, an empty range.
        /// </summary>
        public int EndIndex => (StartIndex + (Span - 1));

        public string CellCode { get; set; }

        public CellCodeSchema CellCodeSchema { get; set; }

        public void AddLabel(string label)
        {
            _labels.Add(label);
        }

        public void ClearLabels()
        {
            _labels.Clear();
        }

        public void AddConstraint(TableAxisConstraint constraint)
        {
            _constraints.Add(constraint);
        }

        public void AddConstraints(IEnumerable<TableAxisConstraint> constraints)
        {
            _constraints.AddRange(constraints);
        }

        public object Clone()
        {
            // The clone gets its own lists, but the items in them and the CellCodeSchema reference
            // are carried over, not cloned here.
            return new TableHeaderCellDefinition()
            {
                _constraints = Constraints.ToList(),
                IsRollup = IsRollup,
                _labels = Labels.ToList(),
                Span = Span,
                StartIndex = StartIndex,
                CellCode = CellCode,
                CellCodeSchema = CellCodeSchema,
            };
        }
    }
}
