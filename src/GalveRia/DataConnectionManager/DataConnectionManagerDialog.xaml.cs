/*
 * Hosts a connection manager view model in a window and keeps the window open while work is
 * pending. The two-argument constructor checks both dependencies, stores the data service, sets
 * the view model dependency property and subscribes to the view model's RequestClose event, whose
 * handler closes the window. Initialise must follow that constructor, because it asks the stored
 * data service for the document's connection providers and merges each provider's resource
 * dictionary into the window. Closing is cancelled while the view model reports busy or any
 * connection view model is in editing mode.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using EnsureThat;
using Data;
using Services.Contracts.Data;

namespace GalveRia.DataConnectionManager
{
    /// <summary>
    ///     Interaction logic for DataConnectionManagerDialog.xaml
    /// </summary>
    public partial class DataConnectionManagerDialog : Window
    {
        /// <summary>
        /// Backing store for the view model property, so XAML bindings can reach it; no default
        /// value or change callback is registered.
        /// </summary>
        public static readonly DependencyProperty DataConnectionManagerViewModelProperty =
            DependencyProperty.Register(
                "DataConnectionManagerViewModel",
                typeof (DataConnectionManagerViewModel),
                typeof (DataConnectionManagerDialog));

        private readonly IDataService _dataService;

        /// <summary>
        /// On this path neither the view model nor the data service is set.
        /// </summary>
        public DataConnectionManagerDialog()
        {
            InitializeComponent();
        }

        public DataConnectionManagerDialog(
            DataConnectionManagerViewModel dataConnectionManagerViewModel,
            IDataService dataService)
            : this()
        {
            Ensure.That(dataConnectionManagerViewModel, "dataConnectionManagerViewModel").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();

            _dataService = dataService;
            DataConnectionManagerViewModel = dataConnectionManagerViewModel;
            AttachHandlers();
        }

        public DataConnectionManagerViewModel DataConnectionManagerViewModel
        {
            get { return (DataConnectionManagerViewModel)GetValue(DataConnectionManagerViewModelProperty); }
            set { SetValue(DataConnectionManagerViewModelProperty, value); }
        }

        private void AttachHandlers()
        {
            // The subscription goes through WeakEventManager, so the view model's event does not
            // hold a strong reference to this window.
            WeakEventManager<DataConnectionManagerViewModel, EventArgs>.AddHandler(
                DataConnectionManagerViewModel,
                "RequestClose",
                DataConnectionManagerViewModel_RequestClose);
        }

        public void Initialise(IRatDocument document)
        {
            foreach (var info in _dataService.GetAvailableConnectionProviderInfos(document))
            {
                try
                {
                    // Each provider's dictionary is loaded from its relative URI, and a result
                    // that is not a ResourceDictionary is skipped. A load failure is written to
                    // the console, so the remaining providers still load.
                    var resources = Application.LoadComponent(new Uri(info.UserInterfaceDictionaryUri, UriKind.Relative)) as ResourceDictionary;
                    if (resources!=null)
                    {
                        Resources.MergedDictionaries.Add(resources);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        internal void DataConnectionManagerViewModel_RequestClose(
            object sender,
            EventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The view model is null when the parameterless constructor was used, and closing then
            // goes ahead.
            if (DataConnectionManagerViewModel == null)
            {
                return;
            }

            if (DataConnectionManagerViewModel.BusyState.IsBusy
                || IsAnyConnectionInEditingMode)
            {
                e.Cancel = true;
            }
        }

        private bool IsAnyConnectionInEditingMode
        {
            get { return DataConnectionManagerViewModel.ConnectionViewModels.Any(v => v.IsInEditingMode); }
        }
    }
}
