/*
 * Maps a mapping identifier type to a small image path for display.
 */
using System;
using System.Windows.Data;
using Data;

namespace GalveRia.Converters
{
	public class MappingEnumToImageConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string imagePath = null;
			// The value's text is parsed case-sensitively as a member name or as a number; null,
			// or text naming no member, makes the conversion throw.
			Data.MappingIdentifierType mappingType = (Data.MappingIdentifierType)Enum.Parse(typeof(Data.MappingIdentifierType), value.ToString());

			switch (mappingType)
			{
				case MappingIdentifierType.Constant:
					imagePath = "/GalveRia.Professional;component/Images/Small/Card Holder.png";
					break;
				// Calculation, Tag and Period all share the calendar image.
				case MappingIdentifierType.Calculation:
				case MappingIdentifierType.Tag:
				case MappingIdentifierType.Period:
					imagePath = "/GalveRia.Professional;component/Images/Small/Calendar 1 (31 Day).png";
					break;
				case MappingIdentifierType.Ratio:
					imagePath = "/GalveRia.Professional;component/Images/Small/Scale.png";
					break;
			}

			// For members with no case, the path stays null.
			return imagePath;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}

		#endregion
	}
}
