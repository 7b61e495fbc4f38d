namespace Controls.TableEditor.Interfaces
{
    /// <summary>
    /// Provides features for selecting a cell within a grid representation of a table.
    /// </summary>
    public interface ISelectableCell
    {
        /// <summary>A value indicating whether or not the cell is selected.</summary>
        bool IsSelected { get; set; }
    }
}
