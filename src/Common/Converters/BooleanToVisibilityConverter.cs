/*
 * Turns a boolean into Visible or Collapsed for WPF bindings, with options to swap what true gives
 * and to react to false instead.
 */
using System;
using System.Windows;

namespace Common.Converters
{
    public class BooleanToVisibilityConverter : ValueConverterBase<BooleanToVisibilityConverter>
    {
        public bool TrueIsCollapsed { get; set; }

        public bool IsInverted { get; set; }

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is the result for null and for the value that does not match. With both options
            // off, true gives Visible, while false and null give Collapsed.
            Visibility fallbackVisibility = this.TrueIsCollapsed ? Visibility.Visible : Visibility.Collapsed;

            if (value == null)
            {
                return fallbackVisibility;
            }

            // Parses the text form, so true and the string "True" both work; any other text throws
            // FormatException.
            bool booleanValue = bool.Parse(value.ToString());

            if (!IsInverted)
            {
                if (booleanValue)
                {
                    return this.TrueIsCollapsed ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            else
            {
                // With IsInverted set, false takes the branch that true takes otherwise. Null
                // ignores IsInverted and still gets the fallback.
                if (!booleanValue)
                {
                    return this.TrueIsCollapsed ? Visibility.Collapsed : Visibility.Visible;
                }
            }

            return fallbackVisibility;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
