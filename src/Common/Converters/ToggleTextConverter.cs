/*
 * Picks one of three configured texts for a toggle state: on for true, off for false and mixed for
 * null; converting back always returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.Converters
{
    public class ToggleTextConverter : IValueConverter
    {
        public ToggleTextConverter()
        {
        }

        public String ToggleOnText
        {
            get;
            set;
        }

        public String ToggleOffText
        {
            get;
            set;
        }

        public String ToggleMixedStateText
        {
            get;
            set;
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The value's text must parse as a Boolean; anything else throws FormatException.
                if (!Boolean.Parse(value.ToString()))
                {
                    return ToggleOffText;
                }
                return ToggleOnText;
            }

            return ToggleMixedStateText;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
