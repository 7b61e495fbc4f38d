using System.Collections.Generic;
using System.ComponentModel;

namespace Data.Interfaces
{
    /// <summary>
    /// Represents an interface to be used for the table data cell items
    /// </summary>
    public interface ITableDataCellItem : IAnchorPresenter, INotifyPropertyChanged
    {
        /// <summary>
        /// The document namespace property value used to reference this table
        /// </summary>
        string TableReferenceId { get; }

        ///<summary>
        /// The label in the cell to represent the cell code
        ///</summary>
        string CellReferenceCode { get; }

        /// <summary>
        /// The text of the unit value to be displayed in the column
        /// </summary>
        string Position { get; }

        /// <summary>
        /// The tag anchor
        /// </summary>
        ITagAnchor Anchor { get; }

        /// <summary>
        /// The data cell data
        /// </summary>
        ITableCellData CellData { get; set; }

        /// <summary>
        /// The cell's codes, declared here separately from CellData.CellCodes.
        /// </summary>
        ICollection<CellCode> CellCodes { get; }

        /// <summary>
        /// Calculated x value ignoring the rolled up and header cells in the same row 
        /// </summary>
        int DisplayableX { get; }

        /// <summary>
        /// Calculated y value ignoring the rolled up and header cells in the same column 
        /// </summary>
        int DisplayableY { get; }

        /// <summary>
        /// Specifies whether the item is selected or not
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Whether this cell should be saved or not
        /// </summary>
        bool SaveCellData { get; set; }

        /// <summary>
        /// While set, the item ignores tag anchor events; SetAnchorWithoutNotifications changes the
        /// anchor without raising them.
        /// </summary>
        bool IsTagAnchorEventsSuspended { get; set; }

        void SetAnchorWithoutNotifications(ITagAnchor anchor);

        /// <summary>
        /// Raises a value-changed notification even when the value is the same.
        /// </summary>
        void ForceValueChanged();
    }
}
