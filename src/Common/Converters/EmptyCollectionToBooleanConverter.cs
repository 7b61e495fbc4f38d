/*
 * Returns true only when the value is a non-empty non-generic ICollection. Null, empty collections
 * and types that implement only generic collection interfaces give false; ConvertBack returns
 * null.
 */
using System;
using System.Collections;
using System.Windows.Data;

namespace Common.Converters
{
    public class EmptyCollectionToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool returnValue = false;

            if (value is ICollection iCollection && iCollection.Count > 0)
            {
                returnValue = true;
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
