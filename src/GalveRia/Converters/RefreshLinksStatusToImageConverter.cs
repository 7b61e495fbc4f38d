/*
 * Maps a refresh-links status to the full pack URI of its icon, so the path resolves against the
 * application package. The status is parsed by name, then matched in a switch, and None or unknown
 * members get UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Data;

namespace GalveRia.Converters
{
    internal class RefreshLinksStatusToImageConverter : IValueConverter
	{
        #region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			//Convert value of enum to the matching path for an image
			RefreshLinksStatus status = (RefreshLinksStatus)Enum.Parse(typeof(RefreshLinksStatus), value.ToString());

			switch (status)
			{
				case RefreshLinksStatus.InProgress:
					return "pack://application:,,,/GalveRia.Professional;component/Images/Small/Symbol Refresh.png";
				case RefreshLinksStatus.Done:
					return "pack://application:,,,/GalveRia.Professional;component/Images/Small/Symbol Check.png";
				case RefreshLinksStatus.Failed:
					return "pack://application:,,,/GalveRia.Professional;component/Images/Small/Symbol Error.png";
				case RefreshLinksStatus.AbortedOrDoneSomeErrors:
					return "pack://application:,,,/GalveRia.Professional;component/Images/Small/Symbol Warning 2.png";
				case RefreshLinksStatus.None:
				default:
					// UnsetValue makes the binding fall back to its FallbackValue or the default,
					// unlike null.
					return DependencyProperty.UnsetValue;
			}
		}

		/// <summary>
		/// Writing back yields null for any value instead of throwing.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}

        #endregion
    }
}
