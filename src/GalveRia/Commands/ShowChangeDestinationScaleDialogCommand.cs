/*
 * Lets the user pick a destination scale for the current DPM document and applies it to the
 * document's data objects in the background. Execute runs OpenDialog on the UI thread, which fills
 * a list dialog with the available destination scales. On confirmation, OpenDialog stores the
 * choice in _selectedDestinationScale and starts BeginUpdating asynchronously through the
 * FileUpdater delegate. BeginUpdating shows a busy indicator, then updates the data objects and
 * the document's default scale off the UI thread. EndUpdating completes the call and, back on the
 * UI thread, ends the indicator and marks the document dirty.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using GalveRia.GetSelectedValueFromAListDialog;
using GalveRia.Properties;
using EnsureThat;
using Unity;
using Prism.Logging;
using Polly;
using Tagging.Contracts.Scales;

namespace GalveRia.Commands
{
    public class ShowChangeDestinationScaleDialogCommand : Command
    {
        private readonly Unity.IUnityContainer _container;
        private readonly IDataObjectScalesService _dataObjectScaleService;
        /// <summary>
        /// Resolved from the container in the constructor rather than injected; every later step
        /// reads the current document through it.
        /// </summary>
        private ApplicationMenuViewModel _avm;
        private readonly IMonetaryDataObjectSettingsUpdater _monetaryDataObjectSettingsUpdater;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Written on the UI thread in OpenDialog before the background update starts, and read by
        /// BeginUpdating on the worker thread.
        /// </summary>
        private IScale _selectedDestinationScale;

        public ShowChangeDestinationScaleDialogCommand(Unity.IUnityContainer container, IDataObjectScalesService dataObjectScaleService, IMonetaryDataObjectSettingsUpdater monetaryDataObjectSettingsUpdater, ILoggerFacade logger)
        {
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(dataObjectScaleService, "dataObjectScaleService").IsNotNull();
            Ensure.That(monetaryDataObjectSettingsUpdater, "monetaryDataObjectSettingsUpdater").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();
            _container = container;
            _dataObjectScaleService = dataObjectScaleService;
            _avm = _container.Resolve<ApplicationMenuViewModel>();
            _monetaryDataObjectSettingsUpdater = monetaryDataObjectSettingsUpdater;
            _logger = logger;
        }

        public override bool CanExecute(object parameter)
        {
            // Enabled only while the window is not closing and the open document is a DPM
            // document.
            return !_avm.IsInWindowClosingProcess &&
                   _avm.CurrentDocument != null &&
                   _avm.CurrentDocument.IsDPMDocument;
        }

        public override void Execute(object parameter)
        {
            // Invoke runs OpenDialog synchronously on the UI thread, so the dialog is created
            // there whichever thread calls Execute.
            Dispatcher.Invoke(new Action<object>(OpenDialog), parameter);
        }

        private void OpenDialog(object param)
        {
            _logger.Info("Show 'Change Destination Scale Dialog' Dialog");
            var dialog = _container.Resolve<GetSelectedValueFromAListDialog.GetSelectedValueFromAListDialog>();
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.Title = Resources.ShowChangeDestinationScaleDialogCommandDialogCaption;
            // The dialog receives the destination scales together with the document's current
            // default destination scale.
            dialog.GetSelectedValueFromAListViewModel.Initialise(new ObservableCollection<object>(_dataObjectScaleService.GetDestinationScales()),
                                                                 _avm.CurrentDocument.AuthorSettings.DefaultDestinationScale);
            var isSubmitted = dialog.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true continues, so cancelling
            // or closing the dialog leaves the document untouched.
            if (isSubmitted.HasValue && isSubmitted.Value)
            {
                _avm.ClearAnySelection();
                // A selected value that is not an IScale becomes null here.
                _selectedDestinationScale = dialog.GetSelectedValueFromAListViewModel.SelectedValue as IScale;
                var updater = new FileUpdater(BeginUpdating);
                // BeginInvoke runs BeginUpdating on a thread-pool thread and calls EndUpdating
                // when it finishes; OpenDialog returns without waiting.
                updater.BeginInvoke(EndUpdating, null);
            }
        }

        private void BeginUpdating()
        {
            Thread.Sleep(500);
            _avm.StartUILevelBusyIndicator(Resources.ShowChangeDestinationScaleDialogCommandUpdateStatedAccuracyBusyMessage, 100);
            _logger.Info("Change Destination Scale Dialog - Updating Destination Scale of Data Objects");
            // Data objects are updated only for a non-null scale, but the line after this block
            // stores the selection as the default even when it is null.
            if (_selectedDestinationScale != null)
            {
                _monetaryDataObjectSettingsUpdater.UpdateDestinationScale(_avm.CurrentDocument, _selectedDestinationScale);
            }
            _avm.CurrentDocument.AuthorSettings.DefaultDestinationScale = _selectedDestinationScale;
        }

        private void EndUpdating(IAsyncResult result)
        {
            ((FileUpdater)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
            // EndInvoke on the previous line completes the asynchronous call and rethrows any
            // exception from BeginUpdating. Only after it returns does this block run on the UI
            // thread at Send priority, ending the busy indicator and marking the document dirty.
            Dispatcher.Invoke(() =>
                                 {
                                     _avm.EndUILevelBusyIndicator();
                                     _avm.CurrentDocument.IsDirty = true;
                                 }
                              , System.Windows.Threading.DispatcherPriority.Send
                             );
        }

        /// <summary>
        /// Its parameterless void signature matches BeginUpdating, and it is used only for its
        /// BeginInvoke and EndInvoke pair.
        /// </summary>
        private delegate void FileUpdater();
    }
}
