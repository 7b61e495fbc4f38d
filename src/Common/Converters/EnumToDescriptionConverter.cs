/*
 * Converts an enum value to its description text via EnumHelper, and converts back by finding the
 * first value of the target enum type whose description matches.
 */
using System;
using System.Globalization;
using Common.Extensions;
using Common.Helpers;
using JetBrains.Annotations;
using SuccincT.Options;

namespace Common.Converters
{
    public sealed class EnumToDescriptionConverter : ValueConverterBase<EnumToDescriptionConverter>
    {
        public override Object Convert(Object value, Type targetType, Object ___, CultureInfo _)
        {
            var localizableEnum = value as Enum;
            // Null or non-enum input gives an empty string.
            if (localizableEnum == null)
            {
                return String.Empty;
            }
            return EnumHelper.GetDescription(localizableEnum);
        }

        [UsedImplicitly]
        public override Object ConvertBack(Object value, Type targetType, Object _, CultureInfo __)
        {
            var description = value as string;
            if (description == null)
            {
                return null;
            }
            // The ordinal comparison is case-sensitive; when no value's description matches, null
            // is returned.
            return EnumHelper.GetValues(targetType)
                .TryFirst(em => String.Equals(description, EnumHelper.GetDescription(em), StringComparison.Ordinal))
                .OrValue(() => null);
        }
    }
}
