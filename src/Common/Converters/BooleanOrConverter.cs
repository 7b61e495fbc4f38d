/*
 * Multi-value converter that returns true when at least one bound value is a Boolean true; values
 * of other types are ignored, so an empty array or one with no Booleans gives false.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Common.Converters
{
    public class BooleanOrConverter : MultiValueConverterBase<BooleanOrConverter>
    {
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            return values.OfType<Boolean>().Any(value => value);
        }
    }
}
