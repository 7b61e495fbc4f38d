/*
 * Contract for the view model of one mapping table, which raises property change notifications. It
 * exposes the table, its type, its rows and its grid columns, and offers steps to initialise, load
 * rows, save the table, update column headers and create a new row.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Data;
using Telerik.Windows.Controls;

namespace GalveRia.MappingPane
{
    public interface IMappingTableViewModel : INotifyPropertyChanged
    {
        MappingIdentifierType TableType { get; }

        string TableTypeDescription { get; }

        ObservableCollection<DataRowViewModel> Rows { get; }

        bool AreRowsEditable { get; }

        ObservableCollection<GridViewColumn> Columns { get; }

        string SelectedColumnId { get; set; }

        string SelectedColumnName { get; set; }

        MappingTable Table { get; set; }

        void Initialise();

        void LoadRows();

        void SaveTable();

        void UpdateColumnHeaders();

        DataRowViewModel GetNewRow();
    }
}
