/*
 * Picks a small icon path for a period type. Instant gets the calendar icon, duration the blue
 * spreadsheet icon, and null gets no image.
 */
using System;
using Common.Converters;
using TaxonomyData.Enums;

namespace GalveRia.Converters
{
    internal sealed class PeriodTypeToImageConverter : ValueConverterBase<PeriodTypeToImageConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value of another type throws on this cast; null gives no image.
            var type = (PeriodType?)value;
            if (type.HasValue)
            {
                // A PeriodType member with no case here leaves the switch and returns null below.
                switch (type.Value)
                {
                    case PeriodType.Instant:
                        return "/GalveRia.Professional;component/Images/Small/Calendar 1 (31 Day).png";
                    case PeriodType.Duration:
                        return "/GalveRia.Professional;component/Images/Small/Spread Sheet Blue.png";
                }
            }

            return null;
        }
    }
}
