/*
 * Backs a dialog that picks tables from the current document editor and an Excel data connection,
 * then hands them to ExcelAutoLinkManager to generate named ranges. Connections load lazily on the
 * first read of Connections and are then cached, and the first one becomes the selection. OK
 * raises RequestClose with Value true and then awaits the generation. When the manager raises
 * EndNamedGeneration, this view model raises ProcessComplete. The view must assign ListBox, since
 * the selected tables are read from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DataAdaptors.Common.Contracts;
using Kent.Boogaart.HelperTrinity.Extensions;
using Common.ViewModelInfrastructure;
using GalveRia.Commands;
using Data;
using Data.Interfaces;
using Excel;
using Services.Contracts.Data;
using RelayCommand = Common.ViewModelInfrastructure.DelegateCommand;
using Telerik.Windows.Controls;
using System.Windows;

namespace GalveRia.ExcelDPMNamedRangeAdaptorDialog {
	public class ExcelDPMNamedRangeAdaptorViewModel : ViewModel {
		readonly ApplicationMenuViewModel _avm;
        readonly TablesDocumentEditorViewModel _tdevm;
        readonly IDataService _dataService;
        readonly ExcelAutoLinkManager _excelAutoLinkManager;
        /// <summary>
        /// Type name of the provider whose ConnectionType is "Excel"; it is set on the first
        /// successful lookup and reused afterwards.
        /// </summary>
        string _excelConnectionProviderTypeName;
        bool _preserveCalculations;
        RadListBox _listBox;
        IGenericDataConnection _selectedConnection;
        ObservableCollection<IGenericDataConnection> _connections;
        public event EventHandler<RequestCloseEventArgs> RequestClose;
        public event EventHandler<EventArgs> ProcessComplete;

        public ExcelDPMNamedRangeAdaptorViewModel(ApplicationMenuViewModel avm,
                                                     TablesDocumentEditorViewModel tdevm,
                                                     IDataService dataService,
                                                     ExcelAutoLinkManager autoLinkManager) {
            _avm = avm;
            _tdevm = tdevm;
            _dataService = dataService;
            _excelAutoLinkManager = autoLinkManager;
            InitializeMembers();
            InitializeCommands();
			AttachHandlers();
        }
		
		void InitializeMembers() {
            PreserveCalculations = true;
        }

		void InitializeCommands(){
			OKCommand = new RelayCommand(ExecuteOKCommand, CanExecuteOKCommand);
            AddNewConnectionCommand = new RelayCommand(ExecuteAddNewConnectionCommand);
		}
		
        void AttachHandlers() {
            // A weak subscription, so the manager's event list does not keep this view model
            // alive.
            WeakEventManager<ExcelAutoLinkManager, EventArgs>.AddHandler(_excelAutoLinkManager, "EndNamedGeneration", 
                                                                            OnEndNamedGeneration);
        }

        public bool PreserveCalculations {
            get { return _preserveCalculations; }
            set {
                // Equal values return early, so a no-op set raises no change notification.
                if (value.Equals(_preserveCalculations)) return;
                _preserveCalculations = value;
                OnPropertyChanged(() => PreserveCalculations);
            }
        }

        public ObservableCollection<ITableEditor> AvailableTables {
            // Each read builds a new collection from the editor's Tables, so it is a snapshot;
            // later changes to Tables show only after the property is read again. With no editor
            // it is null.
            get { return _tdevm == null ? null : new ObservableCollection<ITableEditor>(_tdevm.Tables);}
        }
        
        public RadListBox ListBox {
            get { return _listBox; }
            set {
                if (Equals(value, _listBox)) return;
                _listBox = value;
                OnPropertyChanged(() => ListBox);
            }
        }

        public ObservableCollection<IGenericDataConnection> Connections {
            get {
                if (_connections != null) return _connections;
                if (string.IsNullOrEmpty(_excelConnectionProviderTypeName)) {
                    // DefaultIfEmpty(null).First() gives null when no provider has ConnectionType
                    // "Excel", and then an empty list is returned, not cached.
                    var excelProviderInfo = _dataService.GetAvailableConnectionProviderInfos(_avm.CurrentDocument).Where(
	                        pro => pro.ConnectionType == "Excel").DefaultIfEmpty(null).First();
                    if (excelProviderInfo == null) return new ObservableCollection<IGenericDataConnection>();

                    _excelConnectionProviderTypeName = excelProviderInfo.TypeName;
                }

                IEnumerable<IGenericDataConnection> availableConnections = _dataService.GetAvailableConnections(_avm.CurrentDocument,
                                                            _excelConnectionProviderTypeName);
                _connections = new ObservableCollection<IGenericDataConnection>(availableConnections);
                // The first connection is selected by writing the field directly. The notification
                // is therefore raised by hand below, and only when there was something to select.
                _selectedConnection = _connections.Count > 0 ? _connections.First() : null;
                if (_connections.Count > 0)
                    OnPropertyChanged(() => SelectedConnection);

                return _connections;
            }
        }
        public IGenericDataConnection SelectedConnection {
            get { return _selectedConnection; }
            set {
                // Null is ignored, so a binding that clears the selection leaves the previous
                // connection in place.
                if (value == null) return;
                _selectedConnection = value;
                OnPropertyChanged("SelectedConnection");
                
            }
        }
        public ICommand OKCommand { get; private set; }
        public ICommand AddNewConnectionCommand { get; private set; }

        public bool CanExecuteOKCommand(object parameter) {
            // OK needs the list box assigned, at least one table selected in it, and a connection.
            // For example, two selected tables and no connection keep it disabled.
            return ListBox != null && ListBox.SelectedItems.Count > 0 && (SelectedConnection != null);
        }

        async void ExecuteOKCommand(object parameter) 
		{
			//first close the dialog to stop the UI from waiting, then run the code
			var checkedTables = ListBox.SelectedItems.Cast<ITableEditor>().ToList();
			// The selected tables are copied to a list before the close, so the generation works
			// on a fixed set.
			RequestClose.Raise(this, new RequestCloseEventArgs { Value = true});

            // Completion is reported through the manager's EndNamedGeneration event, not through
            // this method.
            await _excelAutoLinkManager.GenerateNamedRangesOnSelectedTablesAsync(checkedTables, 
                                                                                PreserveCalculations, 
                                                                                SelectedConnection);
        }

        void OnEndNamedGeneration(object sender, EventArgs e) {
            // Relays the manager's end event to listeners of this view model, with this view model
            // as the sender.
            ProcessComplete.Raise(this, new EventArgs());
        }

        void ExecuteAddNewConnectionCommand(object parameter){
			//first close the dialog to stop the UI from waiting, then run the code
			RequestClose.Raise(this, new RequestCloseEventArgs { Value = false});
            // Value false marks this close as not coming from OK. The connection manager dialog
            // then opens through the application menu view model's command.
            _avm.ShowDataConnectionManagerDialogCommand.Execute(null);
        }

	}
}
