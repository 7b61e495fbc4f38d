namespace Services.Presentation.Contracts
{
    /// <summary>
    /// Contains boolean calculations that represent whether
    /// the current selection settings are valid/invalid.
    /// </summary>
    public interface ITableSelectionStatusService
    {
        /// <summary>
        /// Determines if the caret is positioned inside a table.
        /// </summary>
        bool IsCaretPositionInsideTable { get; }

        /// <summary>
        /// Determines if 1 or more cells are selected between the start of selection and end of selection, and
        /// all the selected cells are contained inside a single table.
        /// </summary>
        bool IsSelectionInsideSingleTable { get; }
    }
}
