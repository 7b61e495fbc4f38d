/*
 * Maps a validation flag to an icon path: null gives the warning icon; otherwise FalseIsError
 * decides between the error and check icons.
 */
using System;
using System.Text;

namespace Common.Converters
{
    public class ValidationBooleanToImageConverter : ValueConverterBase<ValidationBooleanToImageConverter>
    {
        public bool FalseIsError { get; set; }

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            StringBuilder imagePath = new StringBuilder("/GalveRia.Professional;component/Images/Small/");

            if (value == null)
            {
                imagePath.Append("Symbol Warning 2.png");
            }
            else
            {
                // bool.Parse returns true or false or throws, so validationError is never null
                // here.
                bool? validationError = bool.Parse(value.ToString());

                // By default true means an error; with FalseIsError set, false gives the error
                // icon and true the check.
                if (!FalseIsError)
                {
                    imagePath.Append(validationError == true ? "Symbol Error.png" : "Symbol Check.png");
                }
                else
                {
                    imagePath.Append(validationError == false ? "Symbol Error.png" : "Symbol Check.png");
                }
            }

            return imagePath.ToString();
        }
    }
}
