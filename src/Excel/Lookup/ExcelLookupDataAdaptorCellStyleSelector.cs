/*
 * Picks the cell style for one validation column of the Excel lookup grid. SelectStyle checks a
 * row's validity flags only when its status is Fail. It checks them in a fixed order, so the error
 * style goes to the earliest failing field and the fields that depend on it stay plain.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Enums;
using Excel.Properties;

namespace Excel.Lookup
{
    internal class ExcelLookupDataAdaptorCellStyleSelector : StyleSelector
    {
        /// <summary>
        /// Gets or sets the Validation field that the cell represents.
        /// </summary>
        public ExcelLookupValidationField Field { get; set; }

        /// <summary>
        /// Gets or sets the error style.
        /// </summary>
        public Style ErrorStyle { get; set; }
        
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var r = item as ExcelLookupMultiAdaptorRowViewModel;

            // Items that are not lookup rows, and rows not in Fail status, keep the default style.
            if (r != null && r.Status == DataAdaptorStatus.Fail)
            {
                switch (Field)
                {
                    case ExcelLookupValidationField.Connection:
                        if (!r.ConnectionValid)
                            return ErrorStyle;
                        break;
                    // A later field is flagged only when every field it depends on passed.
                    // Example: connection valid, sheet name invalid, lookup row invalid gives the
                    // error style to the SheetName cell alone.
                    case ExcelLookupValidationField.SheetName:
                        if (r.ConnectionValid && !r.SheetNameValid)
                            return ErrorStyle;
                        break;
                    case ExcelLookupValidationField.NumericColumnLookupRow:
                        if (r.ConnectionValid && r.SheetNameValid && !r.NumericColumnLookupRowValid)
                            return ErrorStyle;
                        break;
                    case ExcelLookupValidationField.NumericColumnLookUpText:
                        if (r.ConnectionValid && r.SheetNameValid && r.NumericColumnLookupRowValid && !r.NumericColumnLookUpTextValid)
                            return ErrorStyle;
                        break;
                    // The row-lookup checks branch from SheetName alongside the column-lookup
                    // checks, so they do not look at NumericColumnLookupRowValid.
                    case ExcelLookupValidationField.NumericRowLookupColumn:
                        if (r.ConnectionValid && r.SheetNameValid && !r.NumericRowLookupColumnValid)
                            return ErrorStyle;
                        break;
                    case ExcelLookupValidationField.NumericRowLookUpText:
                        if (r.ConnectionValid && r.SheetNameValid && r.NumericRowLookupColumnValid && !r.NumericRowLookUpTextValid)
                            return ErrorStyle;
                        break;
                    // LastReadValue needs both the lookup row and the lookup column to be valid,
                    // but not the two lookup text flags.
                    case ExcelLookupValidationField.LastReadValue:
                        if (r.ConnectionValid && r.SheetNameValid && r.NumericColumnLookupRowValid && r.NumericRowLookupColumnValid && !r.LastReadValueValid)
                            return ErrorStyle;
                        break;
                }
            }

            // Returning null lets the grid apply its normal cell style.
            return null;
        }
    }
}
