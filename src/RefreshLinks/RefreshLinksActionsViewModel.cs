/*
 * Backs the refresh links actions dialog: it holds the action items, sets all their processable
 * flags at once, and raises events a host window can turn into closing. Processing the selection
 * raises RequestClose, Cancel raises CancelRequestClose, and Export forwards to the export grid
 * command with the refresh-links source. The constructor checks both dependencies, builds the
 * commands, then reads the current document once to decide whether the segment column is required.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using GalveRia.Commands;
using Data;
using Services.Contracts.CurrentDocument;
using Common.ViewModelInfrastructure;
using Common;

namespace RefreshLinks
{
    internal class RefreshLinksActionsViewModel: ViewModel
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ShowExportGridDialogCommand _showExportGridDialogCommand;

        /// <summary>
        /// Starts true, so the select-all box begins checked.
        /// </summary>
        private bool _selectAllChecked = true;
        private bool _isSegmentColumnRequired;

        public event EventHandler<EventArgs> RequestClose;
        public event EventHandler<EventArgs> CancelRequestClose;

        public RefreshLinksActionsViewModel(ShowExportGridDialogCommand showExportGridDialogCommand,
                                            ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(showExportGridDialogCommand, nameof(showExportGridDialogCommand)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _currentDocumentService = currentDocumentService;

            _showExportGridDialogCommand = showExportGridDialogCommand;

            InitializeCommands();
            InitializeMembers();
        }

        private void InitializeCommands()
        {
            SelectAllCommand = new DelegateCommand(ExecuteSelectAllCommand);
            ProcessSelectedItemsCommand = new DelegateCommand(ExecuteProcessSelectedItemsCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand, CanExecuteCancelCommand);
            ExportCommand = new DelegateCommand(ExecuteExportCommand, CanExecuteExportCommand);
        }

        private void InitializeMembers()
        {
            // A DPM document gets false and any other document true. CurrentDocument must be
            // non-null at construction, and it is read only once, so a later document switch does
            // not change this value.
            IsSegmentColumnRequired = _currentDocumentService.CurrentDocument.IsDPMDocument ? false : true;
        }

        public bool SelectAllChecked
        {
            get { return _selectAllChecked; }
            set
            {
                // Unlike IsSegmentColumnRequired, this raises PropertyChanged even when the value
                // is the same.
                _selectAllChecked = value;
                OnPropertyChanged(nameof(SelectAllChecked));
            }
        }

        public bool IsSegmentColumnRequired
        {
            get { return _isSegmentColumnRequired; }
            set
            {
                if (value == _isSegmentColumnRequired) return;
                _isSegmentColumnRequired = value;
                OnPropertyChanged(nameof(IsSegmentColumnRequired));
            }
        }

        /// <summary>
        /// Assigned from outside after construction; the select-all and export commands read it, so
        /// it must be set before either runs.
        /// </summary>
        public ObservableCollection<RefreshLinksActionItem> Actions { get; set; } 

        public ICommand ProcessSelectedItemsCommand { get; private set; }

        public ICommand SelectAllCommand { get; private set; }

        public ICommand CancelCommand { get; set; }

        public ICommand ExportCommand { get; set; }

        private bool CanExecuteCancelCommand(object parameter)
        {
            return true;
        }

        private void ExecuteCancelCommand(object parameter)
        {
            CancelRequestClose.Raise(this, new EventArgs());
        }

        private void ExecuteSelectAllCommand(object parameter)
        {
            // ToList gives a List so ForEach can be used; every item gets the current
            // SelectAllChecked value, e.g. false makes all items not processable.
            Actions.ToList().ForEach(item => { item.IsProcessable = SelectAllChecked; });
        }

        private void ExecuteProcessSelectedItemsCommand(object parameter)
        {
            OnRequestClose();
        }

        private bool CanExecuteExportCommand(object parameter)
        {
            // Export is enabled only when at least one action exists; an empty list disables it.
            return Actions.Any();
        }

        private void ExecuteExportCommand(object parameter)
        {
            // The export source value tells the shared export command which grid to export.
            _showExportGridDialogCommand.Execute(GridViewExportSource.RefreshLinks);
        }

        private void OnRequestClose()
        {
            RequestClose.Raise(this, new EventArgs());
        }
    }
}
