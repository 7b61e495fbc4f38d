/*
 * Hosts an ISingleDataAdaptorConfigurationViewModel in a window. The property setter moves weak
 * subscriptions for RequestClose and OpenConnectionsDialog from the old view model to the new one.
 * Initialise merges into this window's resources the UI dictionaries of adaptors that support
 * individual configuration for the current document, so their templates resolve inside the dialog.
 * Initialise relies on the three-argument constructor, because the parameterless one leaves the
 * services null. After the content first renders, the dialog stops the busy indicator on the
 * DataAdaptorViewModel resolved from the container.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Linq;
using System.Windows;
using Common.ViewModelInfrastructure;
using Data;
using Unity;
using Services.Contracts.Data;

namespace GalveRia.DataAdaptorConfiguration
{
    public partial class DataAdaptorConfigurationDialog
    {
        public static readonly DependencyProperty ConfigurationViewModelProperty =
            DependencyProperty.Register(
                nameof(ConfigurationViewModel),
                typeof(ISingleDataAdaptorConfigurationViewModel),
                typeof(DataAdaptorConfigurationDialog));

        public ISingleDataAdaptorConfigurationViewModel ConfigurationViewModel
        {
            get => (ISingleDataAdaptorConfigurationViewModel) GetValue(ConfigurationViewModelProperty);
            // Handlers are moved only when the value is assigned through this CLR property. A
            // binding or a direct SetValue on ConfigurationViewModelProperty skips this code and
            // attaches nothing.
            set
            {
                // The old view model is detached first, so it can no longer close this window or
                // open the connections dialog.
                if (ConfigurationViewModel != null)
                {
                    WeakEventManager<ISingleDataAdaptorConfigurationViewModel, RequestCloseEventArgs>
                        .RemoveHandler(ConfigurationViewModel, nameof(ConfigurationViewModel.RequestClose),
                            ConfigurationViewModel_RequestClose);
                    WeakEventManager<ISingleDataAdaptorConfigurationViewModel, EventArgs>
                        .RemoveHandler(ConfigurationViewModel, nameof(ConfigurationViewModel.OpenConnectionsDialog),
                            ConfigurationViewModel_OpenConnectionsDialog);
                }
                SetValue(ConfigurationViewModelProperty, value);
                if (ConfigurationViewModel != null)
                {
                    WeakEventManager<ISingleDataAdaptorConfigurationViewModel, RequestCloseEventArgs>
                        .AddHandler(ConfigurationViewModel, nameof(ConfigurationViewModel.RequestClose),
                            ConfigurationViewModel_RequestClose);
                    WeakEventManager<ISingleDataAdaptorConfigurationViewModel, EventArgs>
                        .AddHandler(ConfigurationViewModel, nameof(ConfigurationViewModel.OpenConnectionsDialog),
                            ConfigurationViewModel_OpenConnectionsDialog);
                }
            }
        }

        private readonly IUnityContainer _container;
        private readonly IDataService _dataService;
        private readonly ApplicationMenuViewModel _avm;

        public DataAdaptorConfigurationDialog()
        {
            InitializeComponent();
        }

        [SuppressMessage("ReSharper", "UseNameofExpressionForArgument")]
        public DataAdaptorConfigurationDialog(IUnityContainer container, IDataService dataService, ApplicationMenuViewModel avm) : this()
        {
            _container = container;
            _dataService = dataService;
            _avm = avm;
        }

        public void Initialise()
        {

            var adaptors = _dataService.GetAvailableAdaptors(_avm.CurrentDocument);
            
            // Only adaptors that support individual configuration and have a non-blank dictionary
            // URI are loaded.
            var filteredAdaptors =
                adaptors.Where(adaptor => adaptor.SupportsIndividualConfiguration && !string.IsNullOrWhiteSpace(adaptor.UserInterfaceDictionaryUri));
            foreach (var dataAdaptor in filteredAdaptors)
            {
                // A failure for one adaptor is written to the console and the loop moves on to the
                // next adaptor.
                try
                {
                    var resourceDictionary =
                        Application.LoadComponent(new System.Uri(dataAdaptor.UserInterfaceDictionaryUri, System.UriKind.Relative))
                            as ResourceDictionary;
                    // The as cast yields null when the component is not a ResourceDictionary, and
                    // such a component is skipped.
                    if (resourceDictionary != null)
                        Resources.MergedDictionaries.Add(resourceDictionary);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        void ConfigurationViewModel_RequestClose(object parameter, RequestCloseEventArgs e)
        {
            // As in the other dialogs, DialogResult becomes the return value of ShowDialog.
            DialogResult = e.Value;
            Close();
        }

        void ConfigurationViewModel_OpenConnectionsDialog(object parameter, EventArgs e)
        {
            // Opening the connection manager is delegated to the application menu's command,
            // called with no parameter.
            _avm.ShowDataConnectionManagerDialogCommand.Execute(null);
        }

      void DataAdaptorConfigurationDialog_Window_ContentRendered(object sender, EventArgs e)
        {
            // The cast throws if the container returns a different type. The null check only
            // covers a null result.
            DataAdaptorViewModel viewmodel = (DataAdaptorViewModel)_container.Resolve(typeof(DataAdaptorViewModel));
            if (viewmodel != null)
            {
                viewmodel.StopBusyIndicator();
            }
        }

    }
}
