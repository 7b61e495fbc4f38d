/*
 * View model for editing many adaptor rows in a Telerik RadGridView. LoadRows takes a
 * CancellationToken so a load can be cancelled, and its events ask for scrolling to anchors or for
 * the dirty flag to be set.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Common;
using Telerik.Windows.Controls;

namespace Data
{
    public interface IMultipleDataAdaptorConfigurationViewModel : INotifyPropertyChanged
    {
        event EventHandler<ScrollToAnchorEventArgs> ScrollToAnchors;

        event EventHandler<EventArgs> SetIsDirtyFlag;

        string AdaptorType { get; }

        ICommand TestAdaptorsCommand { get; set; }

        IRatDocument Document { get; set; }

        void LoadRows(CancellationToken ct);

        void CancelEdit();

        bool IsLoading { get; set; }

        void ClearFilters();

        RadGridView Grid { get; set; }

        Visibility ConnectionsVisibility { get; }

        string SelectedConnectionName { get; }

        GridViewExportSource ExportSource { get; }
    }
}
