/*
 * Maps a validation error flag to an icon path: null gives the warning icon, true the error icon
 * and false the check icon.
 */
using System;
using System.Text;

namespace Common.Converters
{
    public class ValidationErrorToImageConverter : ValueConverterBase<ValidationErrorToImageConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            StringBuilder imagePath = new StringBuilder("/GalveRia.Professional;component/Images/Small/");

            if (value == null)
            {
                imagePath.Append("Symbol Warning 2.png");
            }
            else
            {
                // Text other than true or false, in any letter case, makes bool.Parse throw
                // FormatException.
                bool? validationError = bool.Parse(value.ToString());

                imagePath.Append(validationError == true ? "Symbol Error.png" : "Symbol Check.png");
            }

            return imagePath.ToString();
        }
    }
}
