/*
 * Converts period category ids to localized labels: a single int becomes one label and a sequence
 * of ints becomes a list of labels. A label converts back to its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using GalveRia.Properties;

namespace GalveRia.Converters
{
    public class PeriodCategoryIDToCategoryConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
			if (value != null)
			{
				// Only an exact boxed int takes the single-value path; every other non-null value
				// is treated as a sequence.
				if (value.GetType() == typeof(int))
				{
					int periodCategoryId = int.Parse(value.ToString());
					if (periodCategoryId == (int)TaxonomyData.Enums.PeriodCategory.PreviousPeriod)
						return Resources.PeriodCategoryPreviousPeriod;
						
					if (periodCategoryId == (int)TaxonomyData.Enums.PeriodCategory.CurrentPeriod)
						return Resources.PeriodCategoryCurrentPeriod;
					
					return string.Empty;
				}
				else
				{
					// A value that is not an IEnumerable<int> leaves this null, and ToList then
					// throws.
					IEnumerable<int> periodCategoryList = value as IEnumerable<int>;

					List<string> list = new List<string>();
					// The list keeps input order and duplicates, so repeated ids give repeated
					// labels.
					foreach (var p in periodCategoryList.ToList())
					{
						// Other values are skipped.
						if (p == (int)TaxonomyData.Enums.PeriodCategory.PreviousPeriod)
							list.Add(Resources.PeriodCategoryPreviousPeriod);

						if (p == (int)TaxonomyData.Enums.PeriodCategory.CurrentPeriod)
							list.Add(Resources.PeriodCategoryCurrentPeriod);
					}
					return list;
				}
			}
			return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
			if (value != null)
			{
				// Text matching neither label returns 0.
				int periodCategory = 0;

				string returnValue = value.ToString();
				if (returnValue == Resources.PeriodCategoryCurrentPeriod)
				{
					periodCategory = (int)TaxonomyData.Enums.PeriodCategory.CurrentPeriod;
				}
				// This check runs after the current-period one, so if both resources held the same
				// text, the previous period would win.
				if (returnValue == Resources.PeriodCategoryPreviousPeriod)
				{
					periodCategory = (int)TaxonomyData.Enums.PeriodCategory.PreviousPeriod;
				}
				return periodCategory;
			}
			else
			{
				// A null value leaves the source untouched.
				return Binding.DoNothing;
			}
        }
    }
}
