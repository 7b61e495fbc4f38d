/*
 * Maps a Boolean-like bound value to one of three image path strings set as properties, and the
 * converter parameter can force the null image; converting back always yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.Converters
{
    public class BooleanToImageConverter : IValueConverter
    {
        public BooleanToImageConverter()
        {
        }

        public String FalseImage
        {
            get;
            set;
        }

        public String TrueImage
        {
            get;
            set;
        }

        public String NullableImage
        {
            get;
            set;
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var showFalse = true;
            // A non-empty parameter must parse as a Boolean or FormatException is thrown; "false"
            // skips the true and false images, so NullableImage is returned even for a real
            // Boolean.
            if (parameter != null && !String.IsNullOrEmpty(parameter.ToString()))
            {
                showFalse = Boolean.Parse(parameter.ToString());
            }

            if (showFalse && value != null)
            {
                // The value's text must parse as a Boolean, so true or "True" work but any other
                // text throws FormatException.
                if (!Boolean.Parse(value.ToString()))
                {
                    return FalseImage;
                }
                else
                {
                    return TrueImage;
                }
            }

            // Reached for a null value or when the parameter is false.
            return NullableImage;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
