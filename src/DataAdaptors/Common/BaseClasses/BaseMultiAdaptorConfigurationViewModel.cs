/*
 * Base for view models that configure many data adaptors at once through a Telerik grid. The
 * constructor requires the data and editor-state services. Derived classes supply the grid, row
 * loading, the adaptor type and the export source. The base handles filter clearing, edit
 * cancelling and sorted connection lookup, and raises two events: one asks listeners to scroll to
 * anchors, the other reports that the document became dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Common;
using Common.ViewModelInfrastructure;
using Data;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using EnsureThat.Extensions;
using Kent.Boogaart.HelperTrinity.Extensions;
using Services.Contracts.Data;
using Services.Presentation.Contracts;
using Telerik.Windows.Controls;

namespace DataAdaptors.Common.BaseClasses
{
    public abstract class BaseMultiAdaptorConfigurationViewModel : ViewModel, IMultipleDataAdaptorConfigurationViewModel
    {
        private IRatDocument _document;
        protected readonly IDataService DataService;

        protected BaseMultiAdaptorConfigurationViewModel(IDataService dataService,
            IDocumentEditorState documentEditorState)
        {
            // Ensure throws when either service is null, so DataService and DocumentEditorState
            // are non-null for the object's lifetime.
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();

            DataService = dataService;
            DocumentEditorState = documentEditorState;
        }

        public event EventHandler<ScrollToAnchorEventArgs> ScrollToAnchors;
        public event EventHandler<EventArgs> SetIsDirtyFlag;

        public IRatDocument Document
        {
            get { return _document; }
            set
            {
                // Change notification is raised on every assignment, even when the same document
                // is set again.
                _document = value;
                OnPropertyChanged(nameof(Document));
            }
        }

        public abstract string SelectedConnectionName { get; }
        public abstract Visibility ConnectionsVisibility { get; }
        public abstract RadGridView Grid { get; set; }
        public ICommand TestAdaptorsCommand { get; set; }

        public abstract void LoadRows(CancellationToken ct);

        public virtual void ClearFilters()
        {
            // Grid may still be unset, and clearing filters is then a no-op.
            if (Grid == null)
            {
                return;
            }

            // Both the grid's own filter descriptors and every column's filters are cleared, so no
            // filter survives in either place.
            Grid.FilterDescriptors.Clear();
            foreach (var column in Grid.Columns)
            {
                column.ClearFilters();
            }
        }

        public abstract string AdaptorType { get; }

        /// <summary>
        /// This is a plain property without change notification.
        /// </summary>
        public bool IsLoading { get; set; }

        public void CancelEdit()
        {
            Grid?.CancelEdit();
        }

        protected void RaiseScrollToAnchors(ScrollToAnchorEventArgs args)
        {
            ScrollToAnchors?.Invoke(this, args);
        }

        protected IEnumerable<IGenericDataConnection> GetGenericConnectionsSortedByName(string connectionType)
        {
            // The data service is queried when this method is called, but the name sort runs only
            // when the result is enumerated.
            return DataService.GetAvailableConnections(Document, connectionType)
                .OrderBy(connection => connection.Name);
        }

        private string _busyMessage;
        public string BusyMessage
        {
            get { return _busyMessage; }
            set
            {
                _busyMessage = value;
                OnPropertyChanged(nameof(BusyMessage));
            }
        }

        public void RaiseSetIsDirtyDocumentEvent()
        {
            SetIsDirtyFlag?.Invoke(this, new EventArgs());
        }

        public IDocumentEditorState DocumentEditorState { get; }
        public abstract global::Common.GridViewExportSource ExportSource { get; }
    }
}
