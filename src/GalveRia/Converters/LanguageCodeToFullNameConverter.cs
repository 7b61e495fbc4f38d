using System;
using Common.Converters;
using GalveRia.Properties;
using System.Globalization;

namespace GalveRia.Converters
{
	public class LanguageCodeToFullNameConverter : ValueConverterBase<LanguageCodeToFullNameConverter>
	{
		#region IValueConverter Members

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			//Get the full language name based on the language code
			//	en-US
			//	es-ES
			//	fr-FR
			string valueToConvert = value.ToString();
			// An unknown code throws CultureNotFoundException, and a null value throws before
			// this.
			CultureInfo locale = new CultureInfo(valueToConvert);
			// NativeName is in the language itself, for example "español (España)" for es-ES.
			return locale.NativeName;
		}

		#endregion
	}
}
