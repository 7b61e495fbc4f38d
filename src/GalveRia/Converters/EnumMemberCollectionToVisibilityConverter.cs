/*
 * Shows or collapses an element depending on whether a collection of EnumMember is empty, with the
 * converter parameter choosing which case is visible.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TaxonomyData;
using System.Linq;

namespace GalveRia.Converters
{
	public class EnumMemberCollectionToVisibilityConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Collapsed is the default, so a value that is null or not an IEnumerable<EnumMember>
			// always hides the element.
			Visibility visibility = Visibility.Collapsed;
			IEnumerable<EnumMember> memberCollection = value as IEnumerable<EnumMember>;
			// The parameter's text must parse as a boolean ("True" or "false", in any case); a
			// null parameter or any other text makes the conversion throw.
			bool shouldBeVisibleIfNotEmpty = bool.Parse(parameter.ToString());

			if (memberCollection != null)
			{
				// True shows the element only when the collection has members, and false only when
				// it is empty.
				if (shouldBeVisibleIfNotEmpty && memberCollection.Count() > 0)
					visibility = Visibility.Visible;

				if (!shouldBeVisibleIfNotEmpty && memberCollection.Count() == 0)
					visibility = Visibility.Visible;
			}

			return visibility;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only source-to-target binding is supported.
			throw new NotSupportedException();
		}

		#endregion
	}
}
