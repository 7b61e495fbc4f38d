using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Common.Events;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using Services.Contracts.Mapping;
using Services.Presentation.Contracts.Events;

namespace GalveRia.MappingPane
{
    /// <summary>
    /// View model of the mapping pane: one table view model for each mapping table of the current
    /// document, and the table the grid shows. MainModule registers it as a singleton that handles
    /// document changes and completed link refreshes; MainWindow hands it to the pane.
    /// </summary>
    public class MappingPaneViewModel : ViewModel, IHandles<CurrentDocumentChangedEvent>, IHandles<RefreshLinksCompletedEvent>
    {
        private readonly IMappingService _mappingService;
        private readonly Func<MappingTable, IMappingTableViewModel> _mappingTableViewModelFactory;
        private IMappingTableViewModel _selectedTable;

        public MappingPaneViewModel(IMappingService mappingService, Func<MappingTable, IMappingTableViewModel> mappingTableViewModelFactory)
        {
            _mappingService = mappingService;
            _mappingTableViewModelFactory = mappingTableViewModelFactory;
        }

        /// <summary>
        /// The view cancels the grid's pending edit when this is raised.
        /// </summary>
        public event EventHandler CancelGridViewEdit;

        public ObservableCollection<IMappingTableViewModel> Tables { get; } = new ObservableCollection<IMappingTableViewModel>();

        public IMappingTableViewModel SelectedTable
        {
            get => _selectedTable;
            set
            {
                if (_selectedTable == value)
                {
                    return;
                }
                CancelGridViewEdit?.Invoke(this, EventArgs.Empty);
                _selectedTable = value;
                OnPropertyChanged(nameof(SelectedTable));
            }
        }

        /// <summary>
        /// The tables are rebuilt once every handler of the change has run, since the application
        /// menu's handler loads the document's mapping tables into the mapping service.
        /// </summary>
        public void Handle(CurrentDocumentChangedEvent @event)
        {
            Dispatcher.BeginInvoke(new Action(LoadTables), DispatcherPriority.Background);
        }

        /// <summary>
        /// A refresh may bring new connections, which name the columns.
        /// </summary>
        public void Handle(RefreshLinksCompletedEvent @event)
        {
            foreach (var table in Tables)
            {
                table.UpdateColumnHeaders();
            }
        }

        public void LoadTables()
        {
            CancelGridViewEdit?.Invoke(this, EventArgs.Empty);
            Tables.Clear();
            foreach (var table in _mappingService.GetMappingTables())
            {
                var tableViewModel = _mappingTableViewModelFactory(table);
                tableViewModel.Initialise();
                Tables.Add(tableViewModel);
            }
            SelectedTable = Tables.FirstOrDefault();
        }
    }
}
