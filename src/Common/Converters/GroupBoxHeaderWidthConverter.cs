/*
 * Narrows a width by a fixed 20-unit header margin, e.g. 120 becomes 100; widths of 20 or less and
 * non-Double values pass through unchanged.
 */
using System;
using System.Globalization;

namespace Common.Converters
{
    public sealed class GroupBoxHeaderWidthConverter : ValueConverterBase<GroupBoxHeaderWidthConverter>
    {
        private const Double HeaderMargin = 20.0;

        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is Double doubleValue && doubleValue > HeaderMargin)
            {
                return doubleValue - HeaderMargin;
            }
            return value;
        }
    }
}
