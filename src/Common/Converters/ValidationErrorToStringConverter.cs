/*
 * Turns a WPF ValidationError into display text, preferring the inner exception's message and then
 * ErrorContent's text; any other value gives an empty string.
 */
using System;
using System.Windows.Controls;

namespace Common.Converters
{
    public class ValidationErrorToStringConverter : ValueConverterBase<ValidationErrorToStringConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is ValidationError validationError ? (validationError.Exception?.InnerException?.Message) ?? validationError.ErrorContent.ToString() : string.Empty;
        }
    }
}
