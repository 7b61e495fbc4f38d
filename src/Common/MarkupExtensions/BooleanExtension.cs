/*
 * XAML markup extension that supplies a fixed bool, given in markup, as the boxed result of every
 * ProvideValue call.
 */
using System;
using System.Windows.Markup;

namespace Common.MarkupExtensions
{
    public sealed class BooleanExtension : MarkupExtension
    {
        private readonly bool _value;

        public BooleanExtension(bool value)
        {
            _value = value;
        }

        public override object ProvideValue(IServiceProvider service)
        {
            return _value;
        }
    }
}
