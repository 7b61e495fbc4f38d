/*
 * Table editor contract: a reference, a layout definition, the cells, typed dimension header ids,
 * refresh and cell selection by anchor id, and a command that applies a data tag to the selection.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Data.Interfaces
{
    /// <summary>
    /// Represents a table editor interface
    /// </summary>
    public interface ITableEditor
    {
        ITableReference Reference { get; set; }

        ITableLayoutDefinition Definition { get; set; }

        IReadOnlyCollection<ITableDataCellItem> Cells { get; }

        List<string> TypedDimensionHeaderIds { get; }

        void ForceRefresh();

        void RefreshCellValues(IEnumerable<string> anchorIds);

        /// <summary>
        /// This overload and the next take the same anchor id list; the second also says whether to
        /// scroll to the cells.
        /// </summary>
        void OnSelectCell(List<string> anchorIds);

        void OnSelectCell(List<string> anchorIds, bool scrollToCells);

        ICommand ApplyDataTagToSelection { get; }

        bool IsTypedDimensionalAndAllManualTable();
    }
}
