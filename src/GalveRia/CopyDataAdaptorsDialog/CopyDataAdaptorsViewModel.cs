/*
 * Lets the user choose tables from a filtered list. Initialise fills AvailableTables, and the view
 * supplies the RadListBox whose selection drives the OK command. On OK, the user is asked to
 * confirm, the selected items are copied into SelectedTables, and RequestClose is raised with
 * true. The dialog turns that into its DialogResult, and the caller then reads SelectedTables.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Kent.Boogaart.HelperTrinity.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using Services.Application.Contracts.MessageService;
using Telerik.Windows.Controls;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;

namespace GalveRia.CopyDataAdaptorsDialog
{
    public class CopyDataAdaptorsViewModel : ViewModel
    {
        private readonly IMessageService _messageService;

        public event EventHandler<RequestCloseEventArgs> RequestClose;

        private ObservableCollection<ITableEditor> _availableTables;
        private RadListBox _listBox;
        private List<ITableEditor> _selectedTables;

        public ObservableCollection<ITableEditor> AvailableTables => _availableTables;

        public RadListBox ListBox
        {
            get => _listBox;

            set
            {
                _listBox = value;

                OnPropertyChanged(nameof(ListBox));
            }
        }

        public List<ITableEditor> SelectedTables
        {
            get => _selectedTables;
            set
            {
                _selectedTables = value;
                OnPropertyChanged(nameof(SelectedTables));
            }
        }

        public ICommand OKCommand { get; private set; }

         
        public CopyDataAdaptorsViewModel(IMessageService messageService)
        {
            _messageService = messageService;
            
            OKCommand = new DelegateCommand(ExecuteOKCommand, CanExecuteOKCommand);
        }

        [SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global")]
        public bool CanExecuteOKCommand(object parameter)
        {
            // ListBox stays null until the view's DataContextChanged handler sets it, so OK is
            // disabled until then and while nothing is selected.
            return ListBox != null && ListBox.SelectedItems.Count > 0;
        }

        private void ExecuteOKCommand(object parameter)
        {
            // Any answer other than OK returns early, which leaves SelectedTables unchanged and
            // the dialog open.
            if (
                _messageService.ShowWarningQuestion(Properties.Resources.CopyDataAdaptorsViewModelAreYouSureMessage,
                    false) != MessageBoxResult.OK)
                return;

            // An existing list is reused, so a reference obtained earlier from SelectedTables sees
            // the new contents.
            if (_selectedTables == null)
                _selectedTables = new List<ITableEditor>();
            else
                _selectedTables.Clear();

            foreach (ITableEditor item in ListBox.SelectedItems)
            {
                _selectedTables.Add(item);
            }

            // The field was changed directly rather than through the setter, so the notification
            // is raised here by hand.
            OnPropertyChanged(nameof(SelectedTables));

            RequestClose?.Raise(this, new RequestCloseEventArgs {Value = true});
        }

        internal void Initialise(List<ITableEditor> filteredtables)
        {
            // The same collection instance is kept, so bound controls see the items change rather
            // than a new collection.
            if (_availableTables == null)
                _availableTables = new ObservableCollection<ITableEditor>();
            else
                _availableTables.Clear();


            filteredtables.ToList().ForEach(tab => { _availableTables.Add(tab); });


            OnPropertyChanged(nameof(AvailableTables));
        }


    }
}
