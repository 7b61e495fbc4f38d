/*
 * Opens the dimension mapping dialog modally on the UI thread and returns the edited rows only
 * when the user confirms.
 */
using System.Collections.ObjectModel;
using Data;
using EnsureThat;
using log4net;
using Unity;

namespace Services.DimensionMappingService
{
    internal sealed class DimensionMappingService : Interfaces.IDimensionMappingService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DimensionMappingService));

        private IUnityContainer _container;

        public DimensionMappingService(IUnityContainer container)
        {
            _container = container;
        }

        public ObservableCollection<DimensionInfoRowViewModel> ShowDialog(ObservableCollection<DimensionInfoRowViewModel> dimensionInfo, string windowTitle, string dimensionMappingDialogMessage, bool isACustomDimension)
        {
            ObservableCollection<DimensionInfoRowViewModel> returnValue = null;

            // Invoke with Send priority runs the lambda synchronously on the UI dispatcher. A
            // caller on another thread blocks until the dialog closes, and returnValue is filled
            // through the closure.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var dialog = _container.Resolve<DimensionMappingDialog>();
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                dialog.WindowTitle = windowTitle;
                // These two properties must be set before Initialise, because it reads
                // IsACustomDimension and the rows to build each row's options.
                dialog.DimensionMappingViewModel.IsACustomDimension = isACustomDimension;
                dialog.DimensionMappingViewModel.DimensionsInfo = dimensionInfo;
                dialog.DimensionMappingViewModel.Initialise(dimensionMappingDialogMessage);
                bool? dialogResult = dialog.ShowDialog();
                // A result of false (Cancel) or null (window closed another way) leaves
                // returnValue null.
                if (dialogResult is true)
                {
                    returnValue = dialog.DimensionMappingViewModel.DimensionsInfo;
                }
            }, System.Windows.Threading.DispatcherPriority.Send);


            return returnValue;
        }
    }
}
