/*
 * Formats a bound date with the short date pattern of the culture named by the application menu
 * view model's ReportFormatCulture; other values, and any failure, pass the original value
 * through.
 */
using System;
using Common.Converters;
using GalveRia.Properties;
using System.Globalization;
using Common.Helpers;
using System.Windows.Data;
using CommonServiceLocator;
using Unity;
using GalveRia.ExplorerPanel;

namespace GalveRia.Converters
{
    public class ReportDateFormatConverter : IValueConverter
    {
		IUnityContainer _container;
        ApplicationMenuViewModel _avm;

        /// <summary>
        /// The service locator must be configured and ApplicationMenuViewModel resolvable when the
        /// converter is created.
        /// </summary>
        public ReportDateFormatConverter()
        {
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _avm = _container.Resolve<ApplicationMenuViewModel>();
        }

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
            DateTime? date = value as DateTime?;
            // Read on every conversion, so a changed report culture applies the next time the
            // binding updates.
            String reportCulture = _avm.ReportFormatCulture;
            
            if (date != null)
            {
                try
                {
                    CultureInfo oCulture = new CultureInfo(reportCulture);
                    // Only the pattern comes from the report culture; the binding's culture still
                    // supplies the date separator and names, so "M/d/yyyy" renders with the
                    // binding culture's separator.
                    return date.Value.ToString(oCulture.DateTimeFormat.ShortDatePattern, culture);
                }
                catch
                {
                    // A null or unknown culture name makes CultureInfo throw, and the unformatted
                    // value is returned.
                    return value;
                }
            }
            
            return value;
		}

		/// <summary>
		/// Formatted text is never parsed back.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
