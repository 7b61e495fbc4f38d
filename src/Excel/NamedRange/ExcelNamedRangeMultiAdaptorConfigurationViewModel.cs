/*
 * Manages a grid of Excel named-range adaptor rows. LoadRows builds one row per tag anchor of this
 * adaptor type, taken from the current segment or, for DPM documents, from the selected table. It
 * keeps existing row view models, adds rows for new anchors, drops rows whose anchor is gone and
 * publishes them sorted by anchor position. The test command runs validation through an
 * asynchronous delegate that marshals back to the dispatcher, and find and replace rewrites
 * user-entered report variables stored as XML in row configurations. IsBusy, IsLoading and
 * BusyMessage are shared across threads and set through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Text.RegularExpressions;
using System.Threading;
using log4net;
using Common;
using Common.Collections;
using Common.Enums;
using Common.FindAndReplaceDialog;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;
using Excel.Adaptors;
using Excel.Properties;
using Services;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.ReportVariables;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using Services.Interfaces;
using Services.Presentation.Contracts;
using TaxonomyData;
using FlexCel.XlsAdapter;

namespace Excel.NamedRange
{
    /// <summary>
    /// Relies on Grid, Document, Dispatcher, DataService, IsBusy, IsLoading and BusyMessage, which
    /// are members not declared in this class body.
    /// </summary>
    public class ExcelNamedRangeMultiAdaptorConfigurationViewModel : ExcelBaseMultiAdaptorConfigurationViewModel
    {
        private readonly IReportVariableService _reportVariableService;
        private readonly IReportVariablesFactory _reportVariablesFactory;
        private readonly IValidationService _validationService;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        private readonly IMessageService _messageService;
        private readonly ITablesDocumentEditor _tdevm;
        /// <summary>
        /// ShowFindAndReplaceDialog returns null when nothing is to be done; otherwise its first
        /// entry is the text to find and its last entry is the replacement.
        /// </summary>
        private readonly FindAndReplaceDialogService _findAndReplaceDialogService;

        /// <summary>
        /// Backing list for Rows. LoadRows clears it and then swaps in a new collection, and a
        /// Document change empties it.
        /// </summary>
        private ObservableCollection<ExcelNamedRangeMultiAdaptorRowViewModel> _rows;
        /// <summary>
        /// Called once for each row that passes scope and range checks, so every validated row
        /// reads through a fresh adaptor instance.
        /// </summary>
        private readonly Func<ExcelNamedRangeDataAdaptor> _excelNamedRangeDataAdaptorFactory;
        /// <summary>
        /// Receives this view model as the row's parent, so rows can call back into
        /// GetReportVariables, GetVariables and GetScopes.
        /// </summary>
        private readonly Func<ExcelNamedRangeMultiAdaptorConfigurationViewModel,
            ExcelNamedRangeMultiAdaptorRowViewModel>
            _rowViewModelFactory;

        private static readonly ILog Log = LogManager.GetLogger(typeof(ExcelNamedRangeMultiAdaptorConfigurationViewModel));

        /// <summary>
        /// EnsureThat throws on any null dependency before fields are assigned, so a half-built
        /// instance is never stored. The row list and both commands exist before the constructor
        /// returns.
        /// </summary>
        public ExcelNamedRangeMultiAdaptorConfigurationViewModel(IDataService dataService, IDocumentEditorState
            documentEditorState, IExcelDataConnectionFactory excelDataConnectionFactory, IAnchorPositionService
            anchorPositionService, ITagAnchorNamingService tagAnchorNamingService, IReportVariableService
            reportVariableService, IReportVariablesFactory reportVariablesFactory, IValidationService
            validationService, IMessageService messageService, ITablesDocumentEditor tdevm, FindAndReplaceDialogService
            findAndReplaceDialogService, Func<ExcelNamedRangeDataAdaptor> excelNamedRangeDataAdaptorFactory,
            Func<ExcelNamedRangeMultiAdaptorConfigurationViewModel, ExcelNamedRangeMultiAdaptorRowViewModel>
                rowViewModelFactory) : base(
                dataService, excelDataConnectionFactory, documentEditorState, anchorPositionService)
        {
            Ensure.That(tagAnchorNamingService,"tagAnchorNamingService").IsNotNull();
            Ensure.That(reportVariableService, "reportVariableService").IsNotNull();
            Ensure.That(reportVariablesFactory, "reportVariablesFactory").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(tdevm, "tdevm").IsNotNull();
            Ensure.That(findAndReplaceDialogService, "findAndReplaceDialogService").IsNotNull();
            Ensure.That(excelNamedRangeDataAdaptorFactory, "excelNamedRangeDataAdaptorFactory").IsNotNull();
            Ensure.That(rowViewModelFactory, "rowViewModelFactory").IsNotNull();

            _tagAnchorNamingService = tagAnchorNamingService;
            _reportVariableService = reportVariableService;
            _reportVariablesFactory = reportVariablesFactory;
            _validationService = validationService;
            _messageService = messageService;
            _tdevm = tdevm;
            _findAndReplaceDialogService = findAndReplaceDialogService;
            _excelNamedRangeDataAdaptorFactory = excelNamedRangeDataAdaptorFactory;
            _rowViewModelFactory = rowViewModelFactory;
            _rows = new ObservableCollection<ExcelNamedRangeMultiAdaptorRowViewModel>();

            // The test command is only enabled with at least one row, and find and replace only
            // with a grid selection.
            TestAdaptorsCommand = new DelegateCommand(ExecuteTestAdaptorsCommand, CanExecuteTestAdaptorsCommand);
            FindAndReplaceCommand = new DelegateCommand(ExecuteFindAndReplaceCommand, CanExecuteFindAndReplaceCommand);

            IsBusy = false;
        }

        /// <summary>
        /// The full type name is the key LoadRows passes to GetAnchorsByAdaptorType, so only
        /// anchors made for this adaptor become rows.
        /// </summary>
        public override string AdaptorType
        {
            get { return typeof(ExcelNamedRangeDataAdaptor).FullName; }
        }

        public override GridViewExportSource ExportSource
        {
            get { return GridViewExportSource.ExcelNamedRange; }
        }

        public ObservableCollection<ExcelNamedRangeMultiAdaptorRowViewModel> Rows
        {
            get { return _rows; }
            // Assigning a new collection raises the Rows change notice. LoadRows publishes results
            // this way instead of adding items one at a time.
            set { _rows = value; OnPropertyChanged(nameof(Rows)); }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // When the document changes, the current collection is emptied so rows of the previous
            // document do not remain on screen until the next load.
            if (e.PropertyName == "Document")
            {
                Rows.Clear();
            }
        }

        public bool CanExecuteFindAndReplaceCommand(object parameter)
        {
            // Grid must be set before command state is queried, since Grid.SelectedItems is read
            // without a null check.
            return Grid.SelectedItems.Count > 0;
        }
        /// <summary>
        /// The parameter names the grid column, either "RangeName" or "RangeNamePrefix". A null
        /// parameter, a cancelled dialog or any other column name ends without changes.
        /// </summary>
        public void ExecuteFindAndReplaceCommand(object parameter)
        {
           List<string> searchParameters = _findAndReplaceDialogService.ShowFindAndReplaceDialog();

            if (searchParameters != null)
            {
                if (parameter != null)
                {
                    string find = searchParameters.First();
                    string replace = searchParameters.Last();
                    string itemToUpdate = parameter.ToString();

                    int totalNumberOfValues = 0;
                    List<ExcelNamedRangeMultiAdaptorRowViewModel> rowsWithValuesToUpdate = new List<ExcelNamedRangeMultiAdaptorRowViewModel>();

                    // Each selected item is cast with as and then dereferenced, so every selected
                    // item must be a row view model. Only rows whose variable is UserEntered are
                    // counted.
                    if (itemToUpdate == "RangeName")
                    {
                        foreach (var selectedItem in Grid.SelectedItems)
                        {
                            ExcelNamedRangeMultiAdaptorRowViewModel selectedRow = selectedItem as ExcelNamedRangeMultiAdaptorRowViewModel;
                            if (selectedRow.RangeName.VariableType == ReportVariableType.UserEntered)
                            {
                                // Matching is case-insensitive and literal, because both sides are
                                // lowercased and the search text is regex-escaped. For example,
                                // the value "SalesSales" with find "sales" gives 2 matches, adding
                                // 2 to the total and the row once.
                                int numberOfValuesToReplace = Regex.Matches(selectedRow.RangeName.Value.ToLower(), Regex.Escape(find.ToLower())).Count;
                                if (numberOfValuesToReplace > 0)
                                {
                                    totalNumberOfValues += numberOfValuesToReplace;
                                    rowsWithValuesToUpdate.Add(selectedRow);
                                }
                            }
                        }

                        // "Name" is the configuration key holding the variable's XML, and
                        // "RangeName" is the property raised so the cell refreshes.
                        ReplaceValues(totalNumberOfValues, find, replace, rowsWithValuesToUpdate, "Name", "RangeName");

                        return;
                    }
                    else if (itemToUpdate == "RangeNamePrefix")
                    {
                        foreach (var selectedItem in Grid.SelectedItems)
                        {
                            ExcelNamedRangeMultiAdaptorRowViewModel selectedRow = selectedItem as ExcelNamedRangeMultiAdaptorRowViewModel;
                            if (selectedRow.RangeNamePrefix.VariableType == ReportVariableType.UserEntered)
                            {
                                int numberOfValuesToReplace = Regex.Matches(selectedRow.RangeNamePrefix.Value.ToLower(), Regex.Escape(find.ToLower())).Count;
                                if (numberOfValuesToReplace > 0)
                                {
                                    totalNumberOfValues += numberOfValuesToReplace;
                                    rowsWithValuesToUpdate.Add(selectedRow);
                                }
                            }
                        }

                        // The same flow for the prefix column, using the "Prefix" configuration
                        // key.
                        ReplaceValues(totalNumberOfValues, find, replace, rowsWithValuesToUpdate, "Prefix", "RangeNamePrefix");

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A zero count shows a not-found message. Otherwise the user confirms with the total
        /// count, and each listed row's XML variable is parsed, edited and written back.
        /// </summary>
        private void ReplaceValues(int numberOfValuesToReplace, string textToFind, string textToReplace,
            List<ExcelNamedRangeMultiAdaptorRowViewModel> rowsToUpdate, string configurationPropertyName,
            string propertyName)
        {
            List<IReportVariable> reportVariables;

            if (numberOfValuesToReplace > 0)
            {
                string message = String.Format("GalveRia{0}", String.Format(Resources.FindAndReplaceAreYouSureMessage, numberOfValuesToReplace));

                // Only an OK answer changes anything; any other result leaves every row untouched.
                if (_messageService.ShowWarningQuestion(message, false) == System.Windows.MessageBoxResult.OK)
                {
                    // The variable list is fetched once, without the custom entry, and shared by
                    // FromXml for every row.
                    reportVariables =
                        _reportVariableService.GetReportVariables(false).ToList();

                    rowsToUpdate.ForEach(row =>
                    {
                        var workingItem =
                               _reportVariablesFactory.FromXml(row.DataObject
                                        .Configuration[configurationPropertyName],
                                    reportVariables);

                        // The stored value is lowercased before replacing, so text outside the
                        // match is also lowercased: "SalesTotal" with find "total" and replace
                        // "Sum" becomes "salesSum".
                        var currentValue = workingItem.Value.ToLower();
                        workingItem.Value = currentValue.Replace(textToFind.ToLower(), textToReplace);

                        row.DataObject.Configuration[configurationPropertyName] =
                            _reportVariablesFactory.ToXml(workingItem);

                        // Raising the change under the grid's property name makes the edited cell
                        // re-read its value.
                        row.OnPropertyChangedd(propertyName);
                    });
                }
            }
            else
            {
                _messageService.ShowInformation(String.Format(Resources.CannotFindStringMessage, textToFind));
            }
        }


        private bool CanExecuteTestAdaptorsCommand(object sender)
        {
            // Disabled for a null or empty row collection.
            return Rows != null && Rows.Count > 0;
        }

        /// <summary>
        /// IsBusy is set synchronously at Send priority before the work starts. BeginInvoke then
        /// runs BeginTestingAdaptors asynchronously, and EndTestingAdaptors runs as the completion
        /// callback.
        /// </summary>
        internal void ExecuteTestAdaptorsCommand(object parameter)
        {
            Dispatcher.Invoke(() => IsBusy = true, System.Windows.Threading.DispatcherPriority.Send);

            new TestTheAdaptors(BeginTestingAdaptors).BeginInvoke(success => EndTestingAdaptors(success), null);
        }

        /// <summary>
        /// Thin pass-through to the report variable service that materialises the result as a list.
        /// </summary>
        internal List<IReportVariable> GetReportVariables(bool incldeCustomEntry)
        {
            return _reportVariableService.GetReportVariables(incldeCustomEntry).ToList();
        }

        /// <summary>
        /// Pass-through that builds a new manual report variable from the factory.
        /// </summary>
        internal IReportVariable GetManualReportVariable()
        {
            return _reportVariablesFactory.CreateManualReportVariable();
        }

        /// <summary>
        /// Returns the service's hierarchical variable view, with manual entries included only when
        /// asked.
        /// </summary>
        internal IEnumerable<object> GetVariables(bool includeManual)
        {
            return _reportVariableService.GetReportVariablesHierarchy(includeManual);
        }

        /// <summary>
        /// Runs off the UI thread. It sets the busy text, pauses 200 ms, then blocks while
        /// ValidateRows runs on the dispatcher thread at Send priority, so all row updates happen
        /// on the UI thread.
        /// </summary>
        private void BeginTestingAdaptors()
        {
            BusyMessage = Resources.ExcelTestingDefaultBusyMessage;
            Thread.Sleep(200);

            Dispatcher.Invoke(() =>
            {
                ValidateRows(Rows);
            }, System.Windows.Threading.DispatcherPriority.Send);
        }

        private void EndTestingAdaptors(IAsyncResult result)
        {

            // The callback only gets an IAsyncResult, so the cast to AsyncResult is how the
            // delegate instance needed for EndInvoke is reached.
            AsyncResult aResult = (AsyncResult)result;
            TestTheAdaptors testTheConnections = (TestTheAdaptors)aResult.AsyncDelegate;

            // EndInvoke must be called to finish the asynchronous call, and it rethrows any
            // exception from BeginTestingAdaptors, which is logged here; IsBusy is reset either way.
            try
            {
                testTheConnections.EndInvoke(result);
            }
            catch (Exception ex)
            {
                Log.Error("Testing the adaptors failed.", ex);
            }

            // This runs on the callback thread, so IsBusy is cleared through the dispatcher.
            Dispatcher.Invoke(() => IsBusy = false, System.Windows.Threading.DispatcherPriority.Send);
        }

        /// <summary>
        /// Loading happens only when a document is present and no load is running. IsLoading blocks
        /// re-entry, and a call made during a load returns at once. Without a document, an empty
        /// collection is published.
        /// </summary>
        public override void LoadRows(CancellationToken ct)
        {
            Log.InfoFormat("Entering LoadRows()");

            Stopwatch sw = new Stopwatch();
            sw.Start();

            if ((Document != null) && (!IsLoading))
            {
                IsLoading = true;
                try
                {

                List<ITableDataCellItem> cells = new List<ITableDataCellItem>();
                List<string> tagRefIds = new List<string>();

                // Non-DPM documents use anchors of the current segment. DPM documents use the
                // selected table's cell tag references and keep its cells sorted by X then Y.
                // Without a selected table, both lists stay empty.
                if (!Document.IsDPMDocument)
                {
                    tagRefIds = Document.TagAnchors.GetAnchorsByDocumentSegmentId(Document.CurrentSegment.SegmentId)
                        .Select(a => a.Id).ToList();
                }
                else
                {
                    if (_tdevm.SelectedTable != null)
                    {
                        tagRefIds = _tdevm.SelectedTable.Cells.Select(c => c.TagIdRef).ToList();
                        cells = _tdevm.SelectedTable.Cells.OrderBy(c => c.CellData.X).ThenBy(c => c.CellData.Y).ToList();
                    }
                }

                IReadOnlyCollection<ITagAnchor> allTagContainers = Document.TagAnchors.GetAnchorsByAdaptorType(AdaptorType, tagRefIds);

                // Existing rows are copied before _rows is cleared, so rows for known anchors keep
                // their view models and settings, and only new anchors create rows.
                List<string> allRowAnchorIds = _rows.Select(row => row.Anchor.Id).ToList();
                List<ExcelNamedRangeMultiAdaptorRowViewModel> tempCopyOfRows = _rows.ToList();
                _rows.Clear();

                foreach (ITagAnchor anchor in allTagContainers)
                {
                    // Cancelling here returns with _rows already cleared and skips the final grid
                    // rebind. The finally block still resets IsLoading.
                    if (ct.IsCancellationRequested)
                    {
                        IsLoading = false;

                        return;
                    }

                    // An anchor with null Data never gets a row, even if it matches the adaptor
                    // type.
                    bool isNewAnchorFound = !allRowAnchorIds.Contains(anchor.Id) && anchor.Data != null;
                    if (isNewAnchorFound)
                    {
                        DataType type = DataType.Text;
                        string taxonomyId = string.Empty;
                        string elementName = string.Empty;
                        // DPM rows take data type, element name and taxonomy id from the anchor's
                        // first XBRL tag, but only when the anchor belongs to a gathered cell.
                        // Otherwise they stay Text with empty names.
                        if (Document.IsDPMDocument)
                        {
                            if (cells.FirstOrDefault(cel => cel.Anchor.Id == anchor.Id) != null && anchor.Tags.Any())
                            {
                                var tag = Document.XbrlTags.Find(anchor.Tags.First());
                                type = tag.DataType;
                                elementName = tag.ElementName;
                                taxonomyId = tag.TaxonomyId;
                            }
                        }
                        else
                        {
                            // Non-DPM rows get their data type from the validation service, based
                            // on the anchor data's type name.
                            type = _validationService.GetTagDataType(anchor.Data.Type, string.Empty);
                        }

                        var rowAdaptorViewModel = _rowViewModelFactory(this);
                        rowAdaptorViewModel.Anchor = anchor;
                        rowAdaptorViewModel.DataType = type;
                        rowAdaptorViewModel.TaxonomyId = taxonomyId;
                        rowAdaptorViewModel.ElementName = elementName;
                        if (cells.Any())
                        {
                            // The anchors were filtered by these cells' TagIdRef values, so First
                            // is expected to find the row's cell and copy its table position.
                            var cel = cells.First(cell => cell.TagIdRef == anchor.Id);
                            rowAdaptorViewModel.TablePosition = cel.Position;
                        }

                        tempCopyOfRows.Add(rowAdaptorViewModel);
                    }
                }

                // Drops kept rows whose anchor object is no longer among the current anchors. The
                // ToList snapshot lets tempCopyOfRows be modified while the removals run.
                tempCopyOfRows
                    .Where(row => row != null && !allTagContainers.ToList().Contains(row.Anchor))
                    .ToList()
                    .ForEach(deletedTagRow =>
                    {
                        if (ct.IsCancellationRequested)
                        {
                            IsLoading = false;

                            return;
                        }

                        tempCopyOfRows.Remove(deletedTagRow);
                    });


                foreach (var tempCopyOfRow in tempCopyOfRows)
                {
                    if (ct.IsCancellationRequested)
                    {
                        IsLoading = false;

                        return;
                    }

                    // AnchorIndex comes from the table cell position for DPM documents and from
                    // the tag anchor position otherwise. It is also the sort key for the published
                    // rows.
                    tempCopyOfRow.AnchorIndex = Document.IsDPMDocument ? Document.TableCells.GetCellByAnchorRef(
                            tempCopyOfRow.Anchor.Id).Position
                        : Document.TagAnchors.Find(
                            tempCopyOfRow.Anchor.Id).Position; // This is so that we can easily identify it when its value is changed
                    tempCopyOfRow.ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(tempCopyOfRow.Anchor,
                        this.Document);
                    tempCopyOfRow.OnPropertyChangedd("DataObject"); // This is so that we can update the displayed info on the datagrid screen
                    // Runs after the container name and DataObject notice are refreshed, so every
                    // kept or new row has its scope set before publication.
                    tempCopyOfRow.SetScopeInternal();
                }

                if (ct.IsCancellationRequested)
                {
                    IsLoading = false;

                    return;
                }

                // The new collection is built and assigned on the dispatcher thread, sorted by
                // AnchorIndex, so the grid shows rows in document order.
                Dispatcher.Invoke(() =>
                {
                    Rows = new ObservableCollection<ExcelNamedRangeMultiAdaptorRowViewModel>(
                        tempCopyOfRows.OrderBy(row => row.AnchorIndex));
                });
                }
                finally
                {
                    IsLoading = false;
                }
            }
            else
            {
                if (IsLoading)
                {
                    return;
                }
                Dispatcher.Invoke(() =>
                {
                    Rows = new ObservableCollection<ExcelNamedRangeMultiAdaptorRowViewModel>();
                });
            }

            // Rebinds the grid at Send priority after both the normal and the no-document path,
            // when a grid is attached.
            Dispatcher.Invoke(() =>
            {
                if (Grid != null)
                    Grid.Rebind();
            }, System.Windows.Threading.DispatcherPriority.Send);

            IsLoading = false;

            sw.Stop();

            Log.DebugFormat("LoadRows() completed in {0}ms", sw.ElapsedMilliseconds);
            Log.InfoFormat("Exiting LoadRows()");
        }

        /// <summary>
        /// Passes no worker, so none of the cancellation checks in the main overload can fire.
        /// </summary>
        private void ValidateRows(IEnumerable<ExcelNamedRangeMultiAdaptorRowViewModel> rows)
        {
            ValidateRows(rows, null);
        }

        /// <summary>
        /// Rows are grouped by connection. A null connection fails every row in its group, and a
        /// null workbook fails each row. Each remaining row is reset, checked for scope and named
        /// range, read, mapped to an enumeration member when relevant and validated, and any
        /// exception marks it Fail.
        /// </summary>
        private void ValidateRows(IEnumerable<ExcelNamedRangeMultiAdaptorRowViewModel> rows,
            BackgroundWorker bw)
        {
            IEnumerable<IGrouping<ExcelDataConnection, ExcelNamedRangeMultiAdaptorRowViewModel>> groups =
                rows.GroupBy(item => item.Connection);

            int numberOfRowsValidated = 0;
            // The counter runs across all groups, so 3 rows spread over two connections report
            // progress as 1, 2 and 3 of 3.
            int totalNumberOfRowsToValidate = rows.Count();

            foreach (IGrouping<ExcelDataConnection, ExcelNamedRangeMultiAdaptorRowViewModel> group in groups)
            {
                // Cancellation is only possible when a worker is passed; it stops mid-run and
                // leaves earlier rows as already validated.
                if ((bw != null) && (bw.CancellationPending))
                {
                    this.IsLoading = false;
                    return;
                }

                if (group.Key != null)
                {
                    var excelWorkbook = group.Key.ExcelWorkbook;
                    CustomNamedRangeCollection workbookRanges = CustomNamedRangeCollection.Empty;
                    CustomNamedRangeCollection worksheetRanges = CustomNamedRangeCollection.Empty;

                    bool connectionValid = false;

                    if (excelWorkbook != null)
                    {
                        // A connection counts as valid only when the workbook reports a non-empty
                        // active file name. Workbook-scoped ranges are read once per group under
                        // the "Workbook" key.
                        connectionValid = !string.IsNullOrEmpty(excelWorkbook.ActiveFileName);
                        workbookRanges = group.Key.WorkbookScopedNamedRanges["Workbook"];
                    }

                    foreach (var row in group)
                    {
                        if ((bw != null) && (bw.CancellationPending))
                        {
                            this.IsLoading = false;
                            return;
                        }
                        numberOfRowsValidated++;

                        UpdateBusyMessage(numberOfRowsValidated, totalNumberOfRowsToValidate);
                        if (excelWorkbook != null)
                        {
                            // Results from an earlier test are reset first, so a row that fails
                            // now does not keep a stale value or flag.
                            row.LastReadValue = string.Empty;
                            row.LookupRangeValid = true;
                            row.LastReadValueValid = true;
                            row.ConnectionValid = connectionValid;
                            row.Status = DataAdaptorStatus.Unvalidated;

                            try
                            {
                                if (row.ConnectionValid)
                                {
                                    CustomNamedRange range = null;
                                    row.ScopeValid = false;
                                    // A missing "Scope" key gives an empty label. A label absent
                                    // from the workbook is recorded as an invalid sheet scope
                                    // carrying that label.
                                    var scopeLabel = row.DataObject.Configuration.ContainsKey("Scope")
                                        ? row.DataObject.Configuration["Scope"] : string.Empty;
                                    if (!FlexCelHelper.ScopeExists(excelWorkbook, scopeLabel))
                                    {
                                        row.InvalidScope = new NamedRangeScope
                                        {
                                            Scope = ExcelHelper.ExcelScopeType.Sheet,
                                            Label = scopeLabel
                                        };
                                        row.ScopeValid = false;                                     
                                    }
                                    else
                                    {
                                        row.InvalidScope = null;
                                        row.ScopeValid = true;
                                    }
                                    // Runs after InvalidScope and ScopeValid are set, and before
                                    // SelectedScope is read below.
                                    row.SetScopeInternal();

                                    // Names are compared in lower case, so "Revenue" finds a range
                                    // named "REVENUE". Sheet-scoped ranges are fetched per row for
                                    // the selected scope and may be null, which leaves range null.
                                    if (row.SelectedScope.Scope == ExcelHelper.ExcelScopeType.WorkBook)
                                    {
                                        range =
                                            workbookRanges.Where(
                                                r =>
                                                    r.Name.ToLower() ==
                                                    row.LookUpRange.ToLower()).FirstOrDefault();                                        
                                    }
                                    else
                                    {
                                        worksheetRanges = FlexCelHelper.GetNameRangesInWorkbook(excelWorkbook, group.Key.SheetScopedNamedRanges, row.SelectedScope);
                                        if (worksheetRanges != null)
                                        {
                                            range = worksheetRanges.Where(r => r.Name.ToLower() == row.LookUpRange.ToLower()).FirstOrDefault();                                            
                                        }
                                    }

                                    // With an invalid scope, LookupRangeValid keeps its reset
                                    // value of true, and the row still fails through the else
                                    // branch below.
                                    if (row.ScopeValid)
                                    {
                                        row.LookupRangeValid = range != null;
                                    }

                                    if (row.ScopeValid && row.LookupRangeValid)
                                    {
                                        ExcelNamedRangeDataAdaptor adaptor = _excelNamedRangeDataAdaptorFactory();

                                        // The value is read from the same collection the range was
                                        // found in, chosen by the selected scope.
                                        string fetchedValue = adaptor.GetNamedRangeValue(range.Name, row.SelectedScope.Scope == ExcelHelper.ExcelScopeType.WorkBook ? workbookRanges : worksheetRanges);

                                        string enumLabel = string.Empty;
                                        string enumValue = string.Empty;
                                        // Numeric and enumeration values are matched to an
                                        // enumeration member by trimmed label or value. Fetched "
                                        // Yes " with a member labelled "Yes" whose value is "1"
                                        // gives label "Yes" and value "1". Without a match, the
                                        // fetched text is used for both.
                                        if (row.DataType == DataType.Numeric || row.DataType == DataType.Enumeration)
                                        {
                                            EnumMember member = EnumMember.Empty;
                                            if (!string.IsNullOrEmpty(fetchedValue))
                                            {
                                                member =
                                                    _validationService.GetEnumerationMembers(row.DataObject.Type,
                                                            row.TaxonomyId, row.ElementName, Document.IsDPMDocument).Where(
                                                                mem => mem.Label == fetchedValue.Trim() || mem.Value == fetchedValue.Trim()).FirstOrDefault();
                                            }

                                            if (member != null && member.Value != null)
                                            {
                                                enumLabel = member.Label;
                                                enumValue = member.Value;
                                            }
                                            else
                                            {
                                                enumLabel = fetchedValue;
                                                enumValue = fetchedValue;
                                            }
                                        }
                                        else
                                        {
                                            enumValue = fetchedValue;
                                        }

                                        // In non-DPM documents, a numeric row with an empty read
                                        // value is shown as "0". All other rows keep the mapped
                                        // label and value.
                                        if (!Document.IsDPMDocument && row.DataType == DataType.Numeric &&
                                            string.IsNullOrEmpty(enumValue))
                                        {
                                            row.LastReadValue = "0";
    }
    else
    {
                                            row.LastReadEnumValue = enumLabel;
                                            row.LastReadValue = enumValue;
                                        }

                                        // The read value is first formatted for the document
                                        // culture, and LastReadValueValid then mirrors whether
                                        // validation passed.
                                        row.Status =
                                            ValidateAndGetDataAdaptorStatus(
                                                DataService.GetFormatCultureBasedValue(
                                                    Document.FormatCulture, row.DataObject.Type,
                                                    row.LastReadValue), row.DataObject.Type,
                                                row.Anchor);

                                        row.LastReadValueValid =
                                            row.Status != DataAdaptorStatus.Fail;
                                    }
                                    else
                                    {
                                        row.Status = DataAdaptorStatus.Fail;
                                    }
                                }
                                else
                                {
                                    row.Status = DataAdaptorStatus.Fail;
                                }
                            }
                            catch
                            {
                                // Any exception during lookup, reading or validation marks the row
                                // Fail, keeping whatever flags were already set for it.
                                row.Status = DataAdaptorStatus.Fail;
                            }
                        }
                        else
                        {
                            row.Status = DataAdaptorStatus.Fail;
                        }
                    }
                }
                else
                {
                    foreach (var row in group)
                    {                        
                        // Rows without a connection are marked invalid and failed without any
                        // workbook access.
                        row.ConnectionValid = false;
                        row.Status = DataAdaptorStatus.Fail;
                    }
                }
            }
        }

        private void UpdateBusyMessage(int numberOfRowsValidated, int totalNumberOfRowsToValidate)
        {
            // Posts the progress text at Background priority, filling in the validated count and
            // the total.
            Dispatcher.Invoke(
                () =>
                    BusyMessage = string.Format(Resources.ExcelTestingAdaptorsBusyMessage, numberOfRowsValidated,
                        totalNumberOfRowsToValidate),
                    System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Starts at Fail and returns Pass only when the validation service accepts the value.
        /// Element name and taxonomy id come from the anchor's first tag, or stay empty when it has
        /// none.
        /// </summary>
        private DataAdaptorStatus ValidateAndGetDataAdaptorStatus(string lastReadValue, string typeName,
            ITagAnchor anchor)
        {
            DataAdaptorStatus status = DataAdaptorStatus.Fail;
            var tagId = anchor.Tags.FirstOrDefault();
            string elementName = string.Empty;
            string taxonomyId = string.Empty;
            if (tagId != null)
            {
                var tag = Document.XbrlTags.Find(tagId);
                elementName = tag.ElementName;
                taxonomyId = tag.TaxonomyId;
            }
            ValidationResult result = _validationService.ValidateValue(Document.FormatCulture, lastReadValue, typeName, elementName, taxonomyId, Document.IsDPMDocument);
            if (result.IsValid)
                status = DataAdaptorStatus.Pass;
            return status;
        }

        internal List<NamedRangeScope> GetScopes(ExcelDataConnection connection)
        {
            // A null connection, or a null Scopes list, yields a new empty list, so callers never
            // get null.
            return connection?.Scopes ?? new List<NamedRangeScope>();
        }

        /// <summary>
        /// A parameterless delegate type, so BeginInvoke and EndInvoke can drive
        /// BeginTestingAdaptors asynchronously.
        /// </summary>
        private delegate void TestTheAdaptors();
    }
}
