/*
 * Opposite of the equality converter: collapses the element when the bound value equals the
 * parameter and shows it otherwise, so two nulls give Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Common.Converters
{
    public sealed class InverseEqualityToVisibilityConverter : ValueConverterBase<InverseEqualityToVisibilityConverter>
    {
        public override Object Convert(Object value, Type _, Object parameter, CultureInfo __)
        {
            return Equals(value, parameter) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
