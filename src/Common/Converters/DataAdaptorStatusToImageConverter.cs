/*
 * Maps a data adaptor status to the pack URI string of a small icon: warning for unvalidated,
 * check for pass, error for fail.
 */
using System;
using Common.Enums;
using Common.Helpers;

namespace Common.Converters
{
    public sealed class DataAdaptorStatusToImageConverter : ValueConverterBase<DataAdaptorStatusToImageConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Works from the value's text through EnumHelper; a null value throws
            // NullReferenceException at ToString.
            switch (EnumHelper.ToEnum<DataAdaptorStatus>(value.ToString()))
            {
                case DataAdaptorStatus.Unvalidated:
                    return "/GalveRia.Professional;component/Images/Small/Symbol Warning 2.png";

                case DataAdaptorStatus.Pass:
                    return "/GalveRia.Professional;component/Images/Small/Symbol Check.png";

                case DataAdaptorStatus.Fail:
                    return "/GalveRia.Professional;component/Images/Small/Symbol Error.png";

                // Any other status returns the input unchanged instead of an image path.
                default:
                    return value;
            }
        }
    }
}
