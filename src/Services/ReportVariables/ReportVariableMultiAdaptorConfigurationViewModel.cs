/*
 * Backs a grid with one row per tag anchor that uses the report-variable adaptor, taken from the
 * current segment of an ordinary document or from the selected table of a DPM document. LoadRows
 * rebuilds the rows, reuses rows that are already shown, and then rebinds the grid on the
 * dispatcher. The shared report-variable hierarchy is refreshed when a non-null Document is set
 * and when a ReportVariablesChangedEvent arrives. After that refresh, each row updates its
 * variables. Grid selection and per-anchor updates go out to the editor as ScrollToAnchors and
 * UpdateTag events. LoadRows and Handle take one lock, so a rebuild and a variables refresh never
 * run at the same time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using Common.Events;
using Common.Extensions;
using Common.FindAndReplaceDialog;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Prism.Logging;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Contracts.ReportVariables;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using Services.Interfaces;
using Services.Presentation.Contracts;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using ViewModel = Common.ViewModelInfrastructure.ViewModel;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;

namespace Services.ReportVariables
{
    /// <summary>
    /// Serves as the report-variable member of the multiple-adaptor configuration views, with fixed
    /// values for connection and export details and no connection list.
    /// </summary>
    public class ReportVariableMultiAdaptorConfigurationViewModel : ViewModel, IMultipleDataAdaptorConfigurationViewModel,
        INotifyPropertyChanged, IDocumentEditorStateAware, IHandles<ReportVariablesChangedEvent>
    {
        public event EventHandler<EventArgs> SetIsDirtyFlag;
        /// <summary>
        /// Raised from SelectionChanged with the ids of every row selected in the grid.
        /// </summary>
        public event EventHandler<ScrollToAnchorEventArgs> ScrollToAnchors;
        /// <summary>
        /// Raised by TriggerAnchorUpdate, one event per call, carrying only the anchor id it is
        /// given.
        /// </summary>
        public event EventHandler<UpdateTagEventArgs> UpdateTag;
        /// <summary>
        /// There is no connection to choose for report variables, so the name is always empty and
        /// the connection UI stays collapsed.
        /// </summary>
        public string SelectedConnectionName => string.Empty;
        public GridViewExportSource ExportSource => GridViewExportSource.ReportVariable;
        public Visibility ConnectionsVisibility => Visibility.Collapsed;

        /// <summary>
        /// Taken by LoadRows and Handle, so rows are never rebuilt while their variables are being
        /// refreshed.
        /// </summary>
        private readonly object _lockUpdate = new object();

        private readonly IMessageService _messageService;
        private readonly ITablesDocumentEditor _tablesDocumentEditor;
        private readonly IReportVariableService _reportVariableService;
        private readonly IValidationService _validationService;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        private readonly FindAndReplaceDialogService _findAndReplaceDialogService;
        private readonly IReportVariablesFactory _reportVariablesFactory;
        /// <summary>
        /// Receives this view model, and LoadRows creates every new row through it before filling
        /// in the row's data, anchor and type.
        /// </summary>
        private readonly Func<ReportVariableMultiAdaptorConfigurationViewModel, ReportVariableMultiAdaptorRowViewModel> _rowViewModelFactory;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// LoadRows reads this field to find the rows it can reuse, then replaces it through the
        /// Rows setter.
        /// </summary>
        private ObservableCollection<ReportVariableMultiAdaptorRowViewModel> _rows = new ObservableCollection<ReportVariableMultiAdaptorRowViewModel>();
        private RadGridView _grid;
        private IRatDocument _document;
        private string _busyMessage;

        public RadGridView Grid
        {
            get { return _grid; }
            set
            {
                _grid = value;

                if (_grid != null)
                {
                    // The weak subscription keeps the grid's event from holding this view model
                    // alive.
                    WeakEventManager<RadGridView, SelectionChangeEventArgs>.AddHandler(_grid, "SelectionChanged",
                        SelectionChanged);
                }

                OnPropertyChanged(nameof(Grid));
            }
        }

        /// <summary>
        /// Setting a non-null document raises PropertyChanged, and the OnPropertyChanged override
        /// then reloads the report-variable hierarchy.
        /// </summary>
        public IRatDocument Document
        {
            get { return _document; }
            set
            {
                _document = value;
                OnPropertyChanged(nameof(Document));
            }
        }

        /// <summary>
        /// Full type name of ReportVariableDataAdaptor, which LoadRows uses to ask the document
        /// only for anchors of this adaptor type.
        /// </summary>
        public string AdaptorType => typeof(ReportVariableDataAdaptor).FullName;
        public ICommand TestAdaptorsCommand { get; set; }

        public ObservableCollection<ReportVariableMultiAdaptorRowViewModel> Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
                OnPropertyChanged(nameof(Rows));
            }
        }

        /// <summary>
        /// Raises no change notification; LoadRows uses it only to skip a reload while another is
        /// marked as running.
        /// </summary>
        public bool IsLoading { get; set; }

        public string BusyMessage
        {
            get { return _busyMessage; }
            set
            {
                _busyMessage = value;
                OnPropertyChanged(nameof(BusyMessage));
            }
        }

        /// <summary>
        /// Stays null until a non-null Document is set or Handle runs, because it is loaded only by
        /// UpdateReportVariablesHierarchy.
        /// </summary>
        internal IEnumerable<object> ReportVariableHierarchy { get; private set; }

        /// <summary>
        /// Every dependency is checked for null before it is stored, so a missing registration
        /// fails here rather than at first use.
        /// </summary>
        public ReportVariableMultiAdaptorConfigurationViewModel(
            IMessageService messageService,
            ITablesDocumentEditor tablesDocumentEditor,
            IReportVariableService reportVariableService,
            IValidationService validationService,
            IDocumentEditorState documentEditorState,
            IAnchorPositionService anchorPositionService,
            ITagAnchorNamingService tagAnchorNamingService,
            FindAndReplaceDialogService findAndReplaceDialogService,
            IReportVariablesFactory reportVariablesFactory,
            Func<ReportVariableMultiAdaptorConfigurationViewModel, ReportVariableMultiAdaptorRowViewModel> rowViewModelFactory,
            ILoggerFacade logger)
        {
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(tablesDocumentEditor, nameof(tablesDocumentEditor)).IsNotNull();
            Ensure.That(reportVariableService, nameof(reportVariableService)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(anchorPositionService, nameof(anchorPositionService)).IsNotNull();
            Ensure.That(tagAnchorNamingService, nameof(tagAnchorNamingService)).IsNotNull();
            Ensure.That(findAndReplaceDialogService, nameof(findAndReplaceDialogService)).IsNotNull();
            Ensure.That(reportVariablesFactory, nameof(reportVariablesFactory)).IsNotNull();
            Ensure.That(rowViewModelFactory, nameof(rowViewModelFactory)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            this._messageService = messageService;
            this._tablesDocumentEditor = tablesDocumentEditor;
            this._reportVariableService = reportVariableService;
            this._validationService = validationService;
            DocumentEditorState = documentEditorState;
            this._tagAnchorNamingService = tagAnchorNamingService;
            this._findAndReplaceDialogService = findAndReplaceDialogService;
            this._reportVariablesFactory = reportVariablesFactory;
            this._rowViewModelFactory = rowViewModelFactory;
            this._logger = logger;

            this._rows = new ObservableCollection<ReportVariableMultiAdaptorRowViewModel>();

            // Rows start empty, so the test command cannot execute until LoadRows has produced at
            // least one row.
            TestAdaptorsCommand = new DelegateCommand(ExecuteTestAdaptorsCommand, CanExecuteTestAdaptorsCommand);
        }

        private ReportVariableMultiAdaptorConfigurationViewModel()
        {
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Setting Document to null leaves the previous hierarchy in place, because only a
            // non-null document triggers the refresh.
            if (e.PropertyName == nameof(Document) && Document != null)
            {
                UpdateReportVariablesHierarchy();
            }
        }

        public void CancelEdit()
        {
            // Does nothing when no grid has been attached.
            Grid?.CancelEdit();
        }

        /// <summary>
        /// For example, if Rows holds A and B and the containers are now B and C, with C having
        /// data, then C gets a new row, A is dropped, B is reused, and the result is B and C sorted
        /// by AnchorIndex.
        /// </summary>
        public void LoadRows(CancellationToken ct)
        {
            // LoadRows and Handle take the same lock, so a variables-changed event cannot rewrite
            // rows while a reload is rebuilding them.
            lock (_lockUpdate)
            {
                _logger.Info("Entering LoadRows()");
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                // A reload already in progress is skipped, and with no document the list is
                // replaced by an empty one.
                if (_document != null && !IsLoading)
                {
                    // The finally block below resets the flag, so an exception while loading
                    // cannot leave later reloads skipped.
                    IsLoading = true;
                    try
                    {

                    var tableCells = new List<ITableDataCellItem>();
                    var tagIdRefs = new List<string>();

                    // Ordinary documents list the tags of the current segment; DPM documents list
                    // the cells of the selected table, and with no selected table the id list
                    // stays empty.
                    if (!Document.IsDPMDocument)
                    {
                        tagIdRefs = Document.TagAnchors
                            .GetAnchorsByDocumentSegmentId(Document.CurrentSegment.SegmentId)
                            .Select(a => a.Id).ToList();
                    }
                    else if (_tablesDocumentEditor.SelectedTable != null)
                    {
                        tagIdRefs = _tablesDocumentEditor.SelectedTable.Cells.Select(c => c.TagIdRef).ToList();
                        // Cells are ordered by X, then Y, and are used later for the data type
                        // lookup and table position.
                        tableCells = _tablesDocumentEditor.SelectedTable.Cells.Select(c => c)
                            .OrderBy(c => c.CellData.X)
                            .ThenBy(cell => cell.CellData.Y)
                            .ToList();
                    }

                    var allTagContainers =
                        _document.TagAnchors.GetAnchorsByAdaptorType(AdaptorType, tagIdRefs);

                    // Ids of rows already shown are kept so those rows are reused rather than
                    // rebuilt; only new anchors with data get a row.
                    var existingRowIds = _rows.Select(row => row.Anchor.Id).ToList();
                    // The old rows are rebuilt in this copy, and the bound collection is replaced
                    // only at the end.
                    List<ReportVariableMultiAdaptorRowViewModel> tempCopyOfRows = _rows.ToList();
                    // Clearing the bound collection empties the grid until Rows is replaced with
                    // the finished list.
                    _rows.Clear();

                    var addedRows = new List<ReportVariableMultiAdaptorRowViewModel>();
                    foreach (var anchor in allTagContainers)
                    {
                        if (ct.IsCancellationRequested)
                        {
                            // Cancelling leaves Rows cleared and returns without rebinding the
                            // grid.
                            IsLoading = false;
                            return;
                        }

                        // An anchor with null Data gets no row, but a row that is already shown is
                        // kept even if its anchor's data is now null.
                        if (!existingRowIds.Contains(anchor.Id) && anchor.Data != null)
                        {
                            var dataType = DataType.NotSet;
                            var taxId = String.Empty;
                            var elementName = String.Empty;

                            if (Document.IsDPMDocument)
                            {
                                // In a DPM document, only an anchor that belongs to a
                                // selected-table cell takes its type, element name and taxonomy id
                                // from its first tag; other anchors keep DataType.NotSet and
                                // empty strings.
                                if (tableCells.FirstOrDefault(cel => cel.Anchor.Id == anchor.Id) != null && anchor.Tags.Any())
                                {
                                    var item = Document.XbrlTags.Find(anchor.Tags.First());
                                    dataType = item.DataType;
                                    elementName = item.ElementName;
                                    taxId = item.TaxonomyId;
                                }
                            }
                            else
                            {
                                // Outside DPM documents, the data type is derived from the anchor
                                // data's Type, with an empty string as the second argument.
                                dataType = _validationService.GetTagDataType(anchor.Data.Type, string.Empty);
                            }

                            // A row starts with DataType.NotSet and empty taxonomy and element
                            // names unless the branch above set them.
                            var row = _rowViewModelFactory(this);
                            row.DataObject = anchor.Data;
                            row.Anchor = anchor;
                            row.DataType = dataType;
                            row.TaxonomyId = taxId;
                            row.ElementName = elementName;
                            // TablePosition is set only in DPM documents with a selected table,
                            // because tableCells is filled only there.
                            if (tableCells.Any())
                            {
                                // First throws if no cell of the selected table references this
                                // anchor.
                                var tableCell = tableCells.First(cell => cell.TagIdRef == anchor.Id);
                                row.TablePosition = tableCell.Position;
                            }

                            // New rows join the reused ones in the copy, and the position loop
                            // below then treats both alike.
                            tempCopyOfRows.Add(row);
                            addedRows.Add(row);
                        }
                    }

                    // Rows whose anchor is no longer among the current containers are dropped,
                    // including reused rows from another segment or table.
                    var deletedTagRows = tempCopyOfRows
                        .Where(row => row != null && !allTagContainers.ToList().Contains(row.Anchor)).ToList();
                    deletedTagRows.ForEach(deletedTagRow =>
                    {
                        if (ct.IsCancellationRequested)
                        {
                            IsLoading = false;
                            // This return leaves only the current lambda, so removal carries on
                            // and the loop below checks for cancellation again.
                            return;
                        }

                        tempCopyOfRows.Remove(deletedTagRow);
                    });

                    // Positions and short names are recomputed for reused rows too, so rows that
                    // moved in the document are re-sorted correctly.
                    foreach (var row in tempCopyOfRows)
                    {
                        if (ct.IsCancellationRequested)
                        {
                            IsLoading = false;
                            return;
                        }

                        // The display position comes from the table cell in DPM documents and from
                        // the tag anchor otherwise; rows are then sorted by it.
                        row.AnchorIndex = Document.IsDPMDocument
                            ? Document.TableCells.GetCellByAnchorRef(row.Anchor.Id).Position
                            : Document.TagAnchors.Find(row.Anchor.Id).Position;
                        row.ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(row.Anchor, Document);
                    }

                    if (ct.IsCancellationRequested)
                    {
                        IsLoading = false;
                        return;
                    }

                    // A new collection replaces Rows so the binding raises one change instead of
                    // one per row.
                    Rows = new ObservableCollection<ReportVariableMultiAdaptorRowViewModel>(
                        tempCopyOfRows.OrderBy(row => row.AnchorIndex));
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }
                else
                {
                    // This branch also runs when IsLoading was already set on entry, so a skipped
                    // reload still leaves an empty list.
                    Rows = new ObservableCollection<ReportVariableMultiAdaptorRowViewModel>();
                }

                // Rebind runs on the dispatcher at Send priority, and Invoke blocks until the grid
                // has rebound.
                Dispatcher.Invoke(() =>
                {
                    if (Grid != null)
                    {
                        Grid.Rebind();
                    }
                }, DispatcherPriority.Send);

                IsLoading = false;
                stopwatch.Stop();
                // The count logged is that of the Rows collection after the replacement, or of the
                // empty list.
                _logger.Debug($"LoadRows() {Rows.Count} rows completed in {stopwatch.ElapsedMilliseconds}ms");
                _logger.Info("Exiting LoadRows()");
            }

        }

        /// <summary>
        /// Testing is only possible when at least one row is present.
        /// </summary>
        private bool CanExecuteTestAdaptorsCommand(object sender)
        {
            if (Rows == null || Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates a snapshot of the rows, so changes to Rows made during validation do not
        /// disturb the loop.
        /// </summary>
        internal void ExecuteTestAdaptorsCommand(object parameter)
        {
            var rows = Rows.ToList();
            rows.ForEach(row => { row.ValidateRow(); });
        }


        /// <summary>
        /// A change to the report variables refreshes the shared hierarchy first, then each row's
        /// variable list.
        /// </summary>
        public void Handle(ReportVariablesChangedEvent a)
        {
            // Holds the same lock as LoadRows, so rows are not replaced while their variables are
            // being updated.
            lock (_lockUpdate)
            {
                UpdateReportVariablesHierarchy();
                UpdateVariablesInRows();
            }
        }

        private void UpdateReportVariablesHierarchy()
        {
            // The null-conditional leaves the hierarchy null if no service is set, as on an
            // instance built with the private constructor.
            ReportVariableHierarchy = _reportVariableService?.GetReportVariablesHierarchy(false);
        }

        private void UpdateVariablesInRows()
        {
            // Iterates the current Rows collection, so rows dropped by the last reload are not
            // updated.
            foreach (var row in Rows)
            {
                row.UpdateVariables();
            }
        }

        internal List<IReportVariable> GetReportVariables(bool includeCustomEntry)
        {
            // Builds a new list from the service on each call, so callers can change it without
            // affecting the service.
            return _reportVariableService.GetReportVariables(includeCustomEntry).ToList();
        }

        internal void TriggerAnchorUpdate(string anchorId)
        {
            UpdateTag.Raise(this, new UpdateTagEventArgs { AnchorId = anchorId });
        }

        /// <summary>
        /// Selecting rows in the grid asks the editor to scroll to the anchors of every selected
        /// row.
        /// </summary>
        private void SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // Uses the grid's full current selection rather than only the change in the event
            // arguments, and casts each selected item to a row view model.
            var selectedAnchorIds = Grid
                .SelectedItems.Select(item => ((ReportVariableMultiAdaptorRowViewModel)item).Anchor.Id).ToList();

            ScrollToAnchors.Raise(this, new ScrollToAnchorEventArgs { AnchorIds = selectedAnchorIds});
        }

        /// <summary>
        /// Both the grid-level descriptors and each column's own filters are cleared; with no grid
        /// this does nothing.
        /// </summary>
        public void ClearFilters()
        {
            if (Grid == null)
            {
                return;
            }

            Grid.FilterDescriptors.Clear();
            foreach (GridViewColumn column in Grid.Columns)
            {
                // Column filters are cleared one by one because removing the grid's descriptors
                // does not reset what each column shows as filtered.
                column.ClearFilters();
            }
        }

        /// <summary>
        /// Assigned once in the constructor from the injected state and never replaced.
        /// </summary>
        public IDocumentEditorState DocumentEditorState { get; }
    }
}
