/*
 * Shows an element only when the bound value equals the converter parameter and collapses it
 * otherwise; two nulls count as equal, so they give Visible.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Common.Converters
{
    public sealed class EqualityToVisibilityConverter : ValueConverterBase<EqualityToVisibilityConverter>
    {
        public override Object Convert(Object value, Type _, Object parameter, CultureInfo __)
        {
            return Equals(value, parameter) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
