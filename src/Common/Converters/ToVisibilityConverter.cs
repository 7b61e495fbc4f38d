/*
 * Maps how "truthy" a value is to Visible or Collapsed. An optional string parameter can invert
 * the result and choose Hidden over Collapsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Common.Converters
{
    public class ToVisibilityConverter : ValueConverterBase<ToVisibilityConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isVisible;

            if (value == null)
            {
                isVisible = false;
            }
            else if (value is bool booleanValue)
            {
                isVisible = booleanValue;
            }
            else if (value is int integerValue)
            {
                isVisible = integerValue != 0;
            }
            else if (value is string stringValue)
            {
                isVisible = !string.IsNullOrEmpty(stringValue);
            }
            else if (value is ICollection collectionValue)
            {
                isVisible = collectionValue.Count != 0;
            }
            else if (value.GetType().GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IReadOnlyCollection<>)) is Type readOnlyCollectionType)
            {
                isVisible = (int)readOnlyCollectionType.GetProperty("Count").GetValue(value) != 0;
            }
            else
            {
                // Any other non-null value counts as visible, even a zero long or double, because
                // only int is tested for zero.
                isVisible = true;
            }

            // Flags are single lowercase letters tested with Contains: "i" inverts, and "h" makes
            // a non-visible result Hidden. For example, value 5 with "ih" becomes false after
            // inversion and returns Hidden; "I" and "H" are ignored.
            if (parameter is string parameterString && !string.IsNullOrEmpty(parameterString))
            {
                if (parameterString.Contains("i"))
                {
                    isVisible = !isVisible;
                }

                if (!isVisible)
                {
                    if (parameterString.Contains("h"))
                    {
                        return Visibility.Hidden;
                    }
                }
            }

            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
