/*
 * Maps an integer exponent to the description text of the matching MeasureExponentsEnum member
 * through EnumHelper.
 */
using System;
using System.Windows.Data;
using Common.Helpers;
using TaxonomyData;

namespace GalveRia.Converters
{
    public class IntegerExponentToDescriptionConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string returnString = string.Empty;

            // The value must be a boxed int; null, or a boxed value of another type such as a
            // string or long, makes this cast throw.
            var returnExponent = (int)value;

            // 1 gives none (no exponent), 2 squared, 3 cubed; every other number, including 0
            // and negatives, falls through to not applicable (blank).
            if (returnExponent == 1)
            {
                returnString = EnumHelper.GetDescription(MeasureExponentsEnum.None);
            }
            else if (returnExponent == 2)
            {
                returnString = EnumHelper.GetDescription(MeasureExponentsEnum.Squared);
            }
            else if (returnExponent == 3)
            {
                returnString = EnumHelper.GetDescription(MeasureExponentsEnum.Cubed);
            }
            else
            {
                returnString = EnumHelper.GetDescription(MeasureExponentsEnum.NotApplicable);
            }

            return returnString;
        }

        /// <summary>
        /// Returns null; descriptions are not mapped back to exponents.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion

    }
}
