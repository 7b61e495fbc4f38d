/*
 * A WPF value converter for bindings that show or enable things by report variable type. Convert
 * turns the incoming value into its string form and parses that into ReportVariableType, so the
 * value must be non-null and its text must parse.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Common.Helpers;
using Data;

namespace Services.ReportVariables
{
    /// <summary>
    /// Gives true for every variable type except UserEntered, or the opposite when InvertValue is set.
    /// </summary>
    public class VariableTypeToBooleanConverter : IValueConverter
    {
        public bool InvertValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = true;
            // The value goes through ToString, so anything whose text is a ReportVariableType name
            // is accepted.
            var type = value.ToString().ToEnum<ReportVariableType>();
            if (type == ReportVariableType.UserEntered)
            {
                result = false;
            }
            if (InvertValue)
            {
                result = !result;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // There is no reverse mapping; a binding writing back always receives null.
            return null;
        }
    }
}
