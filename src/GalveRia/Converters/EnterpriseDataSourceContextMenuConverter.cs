/*
 * Value converter that, when constructed, fetches the Unity container from the service locator and
 * resolves the data service and the explorer panel view model from it; both Convert and
 * ConvertBack return null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using GalveRia.ExplorerPanel;
using Services.Contracts.Data;
using CommonServiceLocator;
using Unity;
using System.Windows.Controls;
using System.Windows;
using Data;
using Telerik.Windows.Controls;

namespace GalveRia.Converters
{
	public class EnterpriseDataSourceContextMenuConverter : IValueConverter
	{
        IUnityContainer _container;
        IDataService _dataService;
        ExplorerPanelViewModel _evm;

		/// <summary>
		/// The service locator must already be set up and the container able to resolve both types,
		/// or creating the converter, for example from XAML, fails.
		/// </summary>
		public EnterpriseDataSourceContextMenuConverter()
		{
			_container = ServiceLocator.Current.GetInstance<IUnityContainer>();
			_dataService = _container.Resolve<IDataService>();
			_evm = _container.Resolve<ExplorerPanelViewModel>();
		}

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            return null;
        }

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}

		#endregion
	}
}
