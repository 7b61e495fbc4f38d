/*
 * Markup extension that hands XAML the single shared EnumToInverseBooleanConverter instance kept
 * by SingletonBase.
 */
using System;
using System.Windows.Markup;
using JetBrains.Annotations;

namespace Common.Converters
{
    [UsedImplicitly]
    public sealed class EnumToInverseBooleanExtension : MarkupExtension
    {
        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return SingletonBase<EnumToInverseBooleanConverter>.Current;
        }
    }
}
