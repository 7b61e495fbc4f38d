/*
 * Turns a validation result type into its localized display text by parsing the value's string
 * form case-insensitively, and returns an empty string when parsing fails or a type has no
 * resource.
 */
using System;
using System.Globalization;

namespace GalveRia.Converters
{
    using Common.Converters;
    using Validation.Contracts;

    internal sealed class ValidationResultTypeToStringConverter : ValueConverterBase<ValidationResultTypeToStringConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (Enum.TryParse(value.ToString(), true, out ValidationResultType resultType))
            {
                switch (resultType)
                {
                    case ValidationResultType.Pass:
                        return Properties.Resources.ValidationViewValidationPassResult;
                    case ValidationResultType.FailBlocking:
                        return Properties.Resources.ValidationViewValidationFailBlockingResult;
                    case ValidationResultType.FailNonBlocking:
                        return Properties.Resources.ValidationViewValidationFailNonBlockingResult;
                }
            }

            // Reached both when parsing fails and when a parsed type has no case in the switch
            // above.
            return string.Empty;
        }
    }
}
