/*
 * Lets XAML use the equality converter inline as a markup extension by returning
 * EqualityToBoolConverter.Current from ProvideValue.
 */
using System;
using System.Windows.Markup;

namespace OneStream.Converters
{
    /// <summary>
    ///     <see cref="MarkupExtension" /> for <see cref="EqualityToBoolConverter" />.
    /// </summary>
    internal sealed class EqualityToBoolExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return EqualityToBoolConverter.Current;
        }
    }
}
