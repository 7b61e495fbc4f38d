/*
 * Turns a period category id into an image path, taken from the small or the large images folder
 * depending on ShouldUseLargeImage.
 */
using System;
using System.Globalization;
using Common.Converters;

namespace GalveRia.Converters
{
	internal sealed class PeriodCategoryIdToImageConverter : ValueConverterBase<PeriodCategoryIdToImageConverter>
	{
		private const string ImagesFolderPath = "/GalveRia.Professional;component/Images/";

		/// <summary>
		/// Determines whether a large image should be
		/// used instead of this method's default resource.
		/// </summary>
		public bool ShouldUseLargeImage { get; set; }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int periodCategoryId;
			// The value's text must parse as an integer; null or non-numeric text returns null.
			if (!int.TryParse(value != null ? value.ToString() : null, out periodCategoryId))
			{
				return null;
			}

			return GetPeriodCategoryImagePath(periodCategoryId, this.ShouldUseLargeImage);
		}

		private static string GetPeriodCategoryImagePath(int periodCategoryId, bool shouldUseLargeImage)
		{
			// For example, the current period id with ShouldUseLargeImage false gives
			// "/GalveRia.Professional;component/Images/Small/New.png", and with it true gives the
			// same file name directly under Images.
			string imageFolder = shouldUseLargeImage ? ImagesFolderPath : ImagesFolderPath + "Small/";
			switch (periodCategoryId)
			{
				case (int)TaxonomyData.Enums.PeriodCategory.PreviousPeriod:
					return imageFolder + "History.png";
				case (int)TaxonomyData.Enums.PeriodCategory.CurrentPeriod:
					return imageFolder + "New.png";
				// Unknown ids give null.
				default:
					return null;
			}
		}
	}
}
