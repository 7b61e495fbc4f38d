/*
 * Wraps one document table for the export list with a selection flag that starts true and raises
 * PropertyChanged only when the value actually changes.
 */
using EnsureThat;
using Common.ViewModelInfrastructure;
using Data.Interfaces;

namespace GalveRia.ExportToExcelDialog
{
    public class TableItemViewModel : ViewModel
    {
        private bool _isSelected = true;

        public TableItemViewModel(ITableEditor table)
        {
            Table = table;
        }

        public ITableEditor Table { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (value == _isSelected)
                {
                    return;
                }

                _isSelected = value;
                OnPropertyChanged();
            }
        }
    }
}
