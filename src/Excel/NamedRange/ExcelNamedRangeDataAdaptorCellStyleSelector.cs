using System.Windows;
using System.Windows.Controls;
using Common.Enums;

namespace Excel.NamedRange
{
    /// <summary>
    /// Selects the error style for grid cells whose field failed validation.
    /// </summary>
    internal class ExcelNamedRangeDataAdaptorCellStyleSelector : StyleSelector
    {
        /// <summary>
        /// Gets or sets the field.
        /// </summary>
        /// <value>
        /// The field.
        /// </value>
        public ExcelNamedRangeValidationField Field { get; set; }
        /// <summary>
        /// Returned as-is for an invalid cell; if left unset, invalid cells keep the default style.
        /// </summary>
        public Style ErrorStyle { get; set; }
        /// <summary>
        /// It will set style for invalid cell.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var row = item as ExcelNamedRangeMultiAdaptorRowViewModel;
            // Individual cells are only marked when the whole row reports NotValid; a row with
            // another status shows no error cells even if a per-field flag is false.
            if (row != null && row.Status == DataAdaptorStatus.Fail)
            {
                switch (this.Field)
                {
                    case ExcelNamedRangeValidationField.Connection:
                        if (!row.ConnectionValid)
                        {
                            return this.ErrorStyle;
                        }
                        break;
                    case ExcelNamedRangeValidationField.LookUpRange:
                        //We will display lookuprange validation error cell only if connection is valid.
                        //note: without this nested if, if connection is invalid
                        //and lookuprange is invalid, both the connection and lookuprange
                        //validation error cells would be marked with error style. the 
                        //lookuprange error can confuse the customer and generally
                        //the error cell on the connection alone is sufficient. showing the lookuprange
                        //error cell after the customer corrects the connection is helpful.
                        if (row.ConnectionValid)
                        {
                            if (!row.LookupRangeValid)
                            {
                                return this.ErrorStyle;
                            }
                        }
                        break;
                    case ExcelNamedRangeValidationField.LastReadValue:
                        //We will display validation error cell only if connection is valid.
                        if (row.ConnectionValid)
                        {
                            // The read value is only flagged once both the connection and the
                            // lookup range are valid, so at most one earlier error shows at a time
                            // and the user fixes them in order.
                            if (row.LookupRangeValid)
                            {
                                if (!row.LastReadValueValid)
                                {
                                    return this.ErrorStyle;
                                }
                            }
                        }
                        break;
                    // Scope is gated on the connection alone, not on the lookup range, so a scope
                    // error can show alongside a lookup range error.
                    case ExcelNamedRangeValidationField.Scope:
                        //We will display combobox validation error cell only if connection is valid.
                        if (row.ConnectionValid)
                        {
                            if (!row.ScopeValid)
                            {
                                return this.ErrorStyle;
                            }
                        }
                        break;
                }
            }

            // Returning null leaves the grid's default cell style in place, so valid rows, rows of
            // another type and fields not listed here are never highlighted.
            return null;
        }
    }
}
