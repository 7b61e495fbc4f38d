using System.Collections.Generic;

using Controls.TableEditor.Infrastructure;

using Data.Interfaces;

namespace Controls.TableEditor.Interfaces
{
    /// <summary>
    /// Provides features for editing and viewing a table utilizing a grid pattern.
    /// </summary>
    public interface ITableGridEditor
    {
        /// <summary>
        /// Occurs when there were changes to the cell selection.
        /// </summary>
        event SelectedCellsChangedHandler SelectedCellsChanged;

        /// <summary>
        /// Selects the cells containing the provided anchorIds
        /// </summary>
        /// <param name="anchorIds">The anchorIds of the cells to be selected</param>
        /// <param name="scrollToSelection">Whether or not the grid should scroll so that the selected cells are visible</param>
        void SelectCells(IEnumerable<string> anchorIds, bool scrollToSelection = false);

        /// <summary>
        /// Retrieve the anchorIds for the cells that are selected
        /// </summary>
        /// <returns>An enumeration of anchorIds</returns>
        IEnumerable<string> GetSelectedAnchorIds();

        /// <summary>
        /// Loads a table into the grid editor.
        /// </summary>
        /// <param name="cellIndex">The cells to be presented.</param>
        /// <param name="tableDefinition">The layout of the cells.</param>
        /// <param name="tableReference">The diagram name.</param>
        void LoadTable(IReadOnlyDictionary<ITableCellData, ITableDataCellItem>cellIndex, ITableLayoutDefinition tableDefinition, ITableReference tableReference);

        /// <summary>
        /// Provides the name of the table that is being edited
        /// </summary>
        string TableName { set; }

        /// <summary>
        /// Refreshes the cell values based on report values for the provided anchorIds
        /// </summary>
        /// <param name="anchorIds">The anchorIds of the cells to be refreshed</param>
        void RefreshCellValues(IEnumerable<string> anchorIds);
    }
}
