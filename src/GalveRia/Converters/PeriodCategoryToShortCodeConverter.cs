/*
 * Turns a period-category id into a short localized label. Convert reads the id from the value's
 * text, then hands it to a static lookup that picks a resource string.
 */
using System;
using System.Globalization;
using Common.Converters;
using GalveRia.Properties;

namespace GalveRia.Converters
{
    internal sealed class PeriodCategoryToShortCodeConverter : ValueConverterBase<PeriodCategoryToShortCodeConverter>
    {
        /// <summary>
        /// Null or non-numeric input gives null, as do ids other than previous and current period.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int categoryId;

            // Parsing the text form lets a boxed int and the same number as a string give the same
            // label.
            if (!int.TryParse(value != null ? value.ToString() : null, out categoryId))
            {
                return null;
            }

            return GetPeriodCategoryShortCode(categoryId);
        }

        /// <summary>
        /// Only previous and current period have labels. The enum casts let the switch compare
        /// plain ints without converting back to the enum.
        /// </summary>
        private static string GetPeriodCategoryShortCode(int categoryId)
        {
            switch (categoryId)
            {
                case (int)TaxonomyData.Enums.PeriodCategory.PreviousPeriod:
                    return Resources.PeriodCategoryToSmallCategoryTextConverterPreviousPeriodText;
                case (int)TaxonomyData.Enums.PeriodCategory.CurrentPeriod:
                    // Current period uses the current-year resource text.
                    return Resources.PeriodCategoryToSmallCategoryTextConverterCurrentYearText;
                default:
                    return null;
            }
        }
    }
}
