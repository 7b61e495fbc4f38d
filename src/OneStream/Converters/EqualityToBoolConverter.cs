using System;
using System.Globalization;
using System.Windows.Data;
using Common.Converters;

namespace OneStream.Converters
{
    /// <summary>
    ///     This <see cref="ValueConverterBase{T}" /> converts an input to a <see cref="bool" /> by comparing it to a
    ///     specified value.
    /// </summary>
    internal sealed class EqualityToBoolConverter : ValueConverterBase<EqualityToBoolConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses object.Equals, so two nulls give true and values of different types give false.
            return Equals(value, parameter);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only true maps back to the parameter; false or a non-bool leaves the source
            // unchanged, which suits radio-button groups.
            return value is bool b && b ? parameter : Binding.DoNothing;
        }
    }
}
