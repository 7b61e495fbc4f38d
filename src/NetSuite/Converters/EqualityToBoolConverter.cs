using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Common.Converters;

namespace NetSuite.Converters
{
    /// <summary>
    /// Converts instances of <see cref="Object" /> to boolean values.
    /// </summary>
    internal sealed class EqualityToBoolConverterExtension : MarkupExtension
    {
        /// <summary>
        /// When implemented in a derived class, returns an object that is provided as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">A service provider helper that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Return a reference to the singleton converter, which reduces object pressure dramatically
            return SingletonBase<EqualityToBoolConverter>.Current;
        }
    }

    /// <summary>
    /// Converts instances of <see cref="Object" /> to boolean values.
    /// </summary>
    /// <seealso cref="Common.Converters.ValueConverterBase{T}" />
    internal sealed class EqualityToBoolConverter : ValueConverterBase<EqualityToBoolConverter>
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns <see langword="null" />, the valid <see langword="null" />
        /// value is used.
        /// </returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The static object Equals compares by value and treats two nulls as equal, so a null
            // binding value matches a null parameter.
            return Equals(value, parameter);
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns <see langword="null" />, the valid <see langword="null" />
        /// value is used.
        /// </returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a bool, including null, leaves the source unchanged.
            if ((value is bool) == false)
                return Binding.DoNothing;

            var boolValue = (bool)value;
            // Only a true value writes the parameter back; false does nothing, so clearing one
            // radio-style option never resets the source, and the newly checked option sets it
            // instead.
            return boolValue == false
                ? Binding.DoNothing
                : parameter;
        }
    }
}
