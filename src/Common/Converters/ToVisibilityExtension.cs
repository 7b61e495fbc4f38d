/*
 * Lets XAML get the converter through a markup extension, returning the instance from
 * ToVisibilityConverter.Current.
 */
using System;
using System.Windows.Markup;

namespace Common.Converters
{
    public sealed class ToVisibilityExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return ToVisibilityConverter.Current;
        }
    }
}
