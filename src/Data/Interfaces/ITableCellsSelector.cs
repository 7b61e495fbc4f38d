namespace Data.Interfaces
{
    /// <summary>
    /// Supports UI interactions with the table's cells such as un-highlighting the selected cells
    /// </summary>
    public interface ITableCellsSelector
    {
        /// <summary>
        /// Un-highlights all the cells
        /// </summary>
        void ClearCellSelection();
    }
}
