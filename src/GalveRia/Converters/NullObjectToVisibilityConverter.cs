/*
 * Shows an element when the bound value is non-null; for null, the parameter chooses between
 * Hidden and Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using Common.Converters;

namespace GalveRia.Converters
{
	public sealed class NullObjectToVisibilityConverter : ValueConverterBase<NullObjectToVisibilityConverter>
	{
		#region IValueConverter Members

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Visibility selectedVisibility;

			if (value != null)
			{
				selectedVisibility = Visibility.Visible;
			}
			else
			{
				string hideWithHidden = parameter as string;

				// Only a string parameter equal to "h", in any case, gives Hidden, which keeps
				// layout space; any other parameter, or none, gives Collapsed.
				selectedVisibility = hideWithHidden != null && String.Equals(hideWithHidden, "h", StringComparison.OrdinalIgnoreCase) ?
					Visibility.Hidden :
					Visibility.Collapsed;
			}

			return selectedVisibility;
		}

		#endregion
	}
}
