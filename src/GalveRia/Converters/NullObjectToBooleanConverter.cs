/*
 * Reports whether the bound value is non-null, optionally inverted.
 */
using System;
using System.Globalization;
using Common.Converters;

namespace GalveRia.Converters
{
	public sealed class NullObjectToBooleanConverter : ValueConverterBase<NullObjectToBooleanConverter>
	{
		public bool InvertValue { get; set; }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// XOR applies the inversion: a null value with the "i" parameter gives false ^ true,
			// which is true.
			return (value != null) ^ GetInvertFlag(parameter);
		}

		private bool GetInvertFlag(object parameter)
		{
			// Only without a parameter does InvertValue decide; any parameter other than exactly
			// "i" means no inversion.
			if (parameter == null)
			{
				return InvertValue;
			}

			return parameter.ToString() == "i";
		}
	}
}
