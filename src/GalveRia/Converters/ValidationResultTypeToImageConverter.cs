/*
 * Maps a validation result type, given as an enum value or its name, to the relative path of a
 * small status icon, or to null when the value does not parse or has no icon.
 */
namespace GalveRia.Converters
{
    using System;
    using System.Globalization;
    using Common.Converters;
    using JetBrains.Annotations;
    using Validation.Contracts;

    [UsedImplicitly]
    internal sealed class ValidationResultTypeToImageConverter : ValueConverterBase<ValidationResultTypeToImageConverter>
    {
        /// <summary>
        /// Each result is this folder plus a file name; for example, Pass gives this path followed
        /// by Symbol Check.png.
        /// </summary>
        private const string BasePath = "/GalveRia.Professional;component/Images/Small/";

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value.ToString() throws on null. The parse ignores case, so "errormessage" also
            // matches.
            if (Enum.TryParse(value.ToString(), true, out ValidationResultType resultType))
            {
                switch (resultType)
                {
                    case ValidationResultType.Pass:
                        return BasePath + "Symbol Check.png";
                    case ValidationResultType.FailBlocking:
                        return BasePath + "Symbol Error.png";
                    case ValidationResultType.FailNonBlocking:
                        return BasePath + "Symbol Warning 2.png";
                }
            }

            // Text that fails to parse, or a parsed value without a case above, gives null.
            return null;
        }
    }
}
