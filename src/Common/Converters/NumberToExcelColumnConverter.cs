/*
 * Converts between column numbers and spreadsheet column names in both directions by passing the
 * work to ExcelHelper.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Common.Helpers;

namespace Common.Converters
{
    public class NumberToExcelColumnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // int.Parse on the text form throws FormatException for non-integer input such as
            // "1.5".
            return ExcelHelper.GetExcelColumnName(int.Parse(value.ToString()));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ExcelHelper.GetExcelColumnNumber(value.ToString());
        }
    }
}
