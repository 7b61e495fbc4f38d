/*
 * Opens the data connection manager for the current document after two checks: the user must pass
 * a full-licence check, and at least one non-internal data adaptor must exist. The dialog runs
 * synchronously on the UI thread. OpenDataConnectionManager records in two fields whether any
 * connection was changed and whether any connection uses mappings. Execute then reads those fields
 * to refresh the document's tags, anchors and connections and to show or hide the mapping panel.
 */
using System.Linq;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using GalveRia.DataConnectionManager;
using GalveRia.Properties;
using Services;
using Services.Application.Contracts.MessageService;
using Services.Interfaces;
using EnsureThat;
using Unity;
using Prism.Logging;

namespace GalveRia.Commands
{
    public class ShowDataConnectionManagerDialogCommand : Command
    {
        private readonly Unity.IUnityContainer _container;
        private readonly IMessageService _messageService;
        private readonly ILicensingService _licenseService;
        private readonly ApplicationMenuViewModel _avm;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Set each time the dialog closes; the value is kept between runs but is overwritten
        /// before Execute reads it.
        /// </summary>
        private bool _anyChangesMade;
        private bool _usesMappings;

        public ShowDataConnectionManagerDialogCommand(Unity.IUnityContainer container, IMessageService messageService, ILicensingService licenseService, ApplicationMenuViewModel avm, ILoggerFacade logger)
        {
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(licenseService, "licenseService").IsNotNull();
            Ensure.That(avm, "avm").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();
            _container = container;
            _messageService = messageService;
            _licenseService = licenseService;
            _avm = avm;
            _logger = logger;
        }

        public override bool CanExecute(object parameter)
        {
            return (!_avm.IsInWindowClosingProcess) && (_avm.CurrentDocument != null);
        }

        public override void Execute(object parameter)
        {
            // When the licence check fails, nothing else runs.
            if (!_licenseService.CheckAccessAndNotifyOnFailure(Data.LicenseType.Full)) return;

            // Ensure that there is at least one non-internal data adaptor available.
            if (_avm.AvailableAdaptors.All(IsInternalAdapter))
            {
                // All is also true for an empty adaptor list, so having no adaptors at all shows
                // this error too.
                _messageService.ShowError(Resources.ShowDataConnectionManagerDialogCommandNoDataAdaptorsAvailableMessage);
                return;
            }

            // Invoke is synchronous, so the two fields below already reflect the dialog that just
            // closed.
            Dispatcher.Invoke(OpenDataConnectionManager);

            if (_anyChangesMade)
            {
                _avm.CurrentDocument.IsDirty = true;
                _avm.ForceUpdateDataTags();
                _avm.RaiseAnchorCollectionChanged();
                _avm.NotifyConnectionsChanged();
            }

            // Set whether or not changes were made: the panel is hidden unless some connection
            // uses mappings.
            _avm.MappingPanelHidden = !_usesMappings;
        }

        private void OpenDataConnectionManager()
        {
            _logger.Info("Show 'Data Connections' Dialog");
            var dialog = _container.Resolve<DataConnectionManagerDialog>();
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.Initialise(_avm.CurrentDocument);
            dialog.ShowDialog();
            var connectionsViewModels = dialog.DataConnectionManagerViewModel.ConnectionViewModels;
            _anyChangesMade = connectionsViewModels.Any(vm => vm.AreAnyChangesMade);
            _usesMappings = connectionsViewModels.Any(vm => vm.DoesUseMappings);
        }

        /// <summary>
        /// An adaptor counts as internal when its TypeName is in InternalDataAdaptorTypes.
        /// </summary>
        private static bool IsInternalAdapter(DataAdaptorInfo adaptor)
        {
            return InternalDataAdaptorTypes.Contains(adaptor.TypeName);
        }
    }
}
