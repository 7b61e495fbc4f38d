/*
 * Turns a list of import validation results into row view models for a dialog, and lets the dialog
 * close through a command that raises RequestClose. Callers fill Data and then call LoadRows,
 * which resolves one row per entry from the container and links each row back here. Rows is an
 * observable collection, so a bound list sees each row as it is added.
 */
using Data;
using Common.ViewModelInfrastructure;
using Kent.Boogaart.HelperTrinity;
using Kent.Boogaart.HelperTrinity.Extensions;
using Unity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using log4net;

namespace GalveRia.TablesImportDialog
{
    /// <summary>
    /// Holds the import validation data and the row view models built from it.
    /// </summary>
    public class TablesImportViewModel : ViewModel
    {
        private IUnityContainer _container;

        public event System.EventHandler<RequestCloseEventArgs> RequestClose;

        public ICommand CloseCommand { get; private set; }

        public List<TablesImportRowValidationData> Data { get; set; }

        public ObservableCollection<TablesImportRowViewModel> Rows { get; private set; }

        private static ILog _log = LogManager.GetLogger(typeof(TablesImportViewModel));

        public TablesImportViewModel(IUnityContainer container)
        {
            _container = container;

            // Both collections start empty, so calling LoadRows on a fresh instance adds nothing
            // until Data is filled or replaced.
            Data = new List<TablesImportRowValidationData>();
            Rows = new ObservableCollection<TablesImportRowViewModel>();
            CloseCommand = new DelegateCommand(ExecuteCloseCommand, CanExecuteCloseCommand);
        }

        /// <summary>
        /// Appends rows without clearing, so calling this again duplicates every row.
        /// </summary>
        public void LoadRows()
        {
            // Each entry of Data becomes one row, and rows keep the same order as Data.
            foreach(var importRowData in Data)
            {
                // The row is resolved rather than constructed, so Unity injects the container into
                // the row's constructor.
                var tabelsImportRowViewModel = _container.Resolve<TablesImportRowViewModel>();
                tabelsImportRowViewModel.Data = importRowData;
                tabelsImportRowViewModel.Parent = this;

                Rows.Add(tabelsImportRowViewModel);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        #region CloseCommand

        /// <summary>
        /// Always returns true, so the close command is never disabled.
        /// </summary>
        private bool CanExecuteCloseCommand(object parameter)
        {
            return true;
        }

        private void ExecuteCloseCommand(object parameter)
        {
            // Closing always reports true as the dialog result.
            OnRequestClose(true);
        }

        private void OnRequestClose(bool value)
        {
            RequestClose.Raise(this, new RequestCloseEventArgs() { Value = value });
        }

        #endregion
    }
}
