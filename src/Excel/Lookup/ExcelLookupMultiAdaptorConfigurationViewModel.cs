/*
 * Backs an editable grid of Excel lookup adaptor rows. Each row links a document tag anchor to a
 * worksheet cell, which is found by matching a row header text and a column header text. LoadRows
 * turns the document's anchors of this adaptor type into row view models, keeping rows that
 * already exist and dropping rows whose anchors are gone. It then calls PopulateReadInValues to
 * fill the sheet and header pick lists from opened workbooks. The test command runs ValidateRows
 * through an asynchronous delegate; ValidateRows reads every lookup value and sets the row flags
 * and statuses. Find and replace rewrites the stored XML configuration of the selected rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using EnsureThat;
using FlexCel.XlsAdapter;
using Excel.Properties;
using log4net;
using Common;
using Common.Enums;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.ReportVariables;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using Services.Interfaces;
using Services.Presentation.Contracts;
using Services.ReportVariables;
using TaxonomyData;
using Telerik.Windows.Controls.GridView;
using Excel.Adaptors;
using Common.FindAndReplaceDialog;
using Common.Collections;

namespace Excel.Lookup
{

    /// <summary>
    /// Configuration view model for lookup adaptors. It extends the shared Excel multi-adaptor
    /// base, which supplies Document, Grid, Dispatcher, IsBusy, IsLoading, BusyMessage and
    /// DataService as they are used here.
    /// </summary>
    public class ExcelLookupMultiAdaptorConfigurationViewModel : ExcelBaseMultiAdaptorConfigurationViewModel
    {
        /// <summary>
        /// Receives the timing and progress messages from LoadRows and the failures caught after an
        /// adaptor test.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(ExcelLookupMultiAdaptorConfigurationViewModel));

        #region Private Member Variables

        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        /// <summary>
        /// Invoked once for each row that passes every check in ValidateRows, so each fetched value
        /// comes from a new adaptor instance.
        /// </summary>
        private readonly Func<ExcelLookupDataAdaptor> _excelLookupDataAdaptorFactory;
        private readonly IReportVariableService _reportVariableService;
        private readonly IReportVariablesFactory _reportVariablesFactory;
        private readonly IValidationService _validationService;
        private readonly IMessageService _messageService;
        /// <summary>
        /// For DPM documents, its SelectedTable decides which anchors LoadRows loads and gives the
        /// table positions of the rows.
        /// </summary>
        private readonly ITablesDocumentEditor _tdevm;
        /// <summary>
        /// Shows the dialog whose first and last strings are the find text and the replace text.
        /// </summary>
        private readonly FindAndReplaceDialogService _findAndReplaceDialogService;
        /// <summary>
        /// Builds each row view model and passes it this view model as its parent.
        /// </summary>
        private readonly Func<ExcelLookupMultiAdaptorConfigurationViewModel, ExcelLookupMultiAdaptorRowViewModel> _rowViewModelFactory;

        #endregion

        /// <summary>
        /// Every dependency is checked with EnsureThat, which throws before any field is set if one
        /// is null; the first four are handed to the base class. The constructor creates an empty
        /// row collection, so Rows is not null before the first load. It also wires both commands
        /// and starts with IsBusy false.
        /// </summary>
        public ExcelLookupMultiAdaptorConfigurationViewModel(IDataService dataService, IDocumentEditorState documentEditorState, IExcelDataConnectionFactory excelDataConnectionFactory, IAnchorPositionService anchorPositionService, ITagAnchorNamingService tagAnchorNamingService, Func<ExcelLookupDataAdaptor> excelLookupDataAdaptorFactory,
                                                                     IReportVariableService reportVariableService, IReportVariablesFactory reportVariablesFactory, IValidationService validationService, IMessageService messageService, ITablesDocumentEditor tdevm, FindAndReplaceDialogService findAndReplaceDialogService,
                                                                     Func<ExcelLookupMultiAdaptorConfigurationViewModel, ExcelLookupMultiAdaptorRowViewModel> rowViewModelFactory) :
            base(dataService, excelDataConnectionFactory, documentEditorState, anchorPositionService)
        {
            Ensure.That(tagAnchorNamingService, "tagAnchorNamingService").IsNotNull();
            Ensure.That(excelLookupDataAdaptorFactory, "excelLookupDataAdaptorFactory").IsNotNull();
            Ensure.That(reportVariableService, "reportVariableService").IsNotNull();
            Ensure.That(reportVariablesFactory, "reportVariablesFactory").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(tdevm, "tdevm").IsNotNull();
            Ensure.That(findAndReplaceDialogService, "findAndReplaceDialogService").IsNotNull();
            Ensure.That(rowViewModelFactory, "rowViewModelFactory").IsNotNull();

            this._tagAnchorNamingService = tagAnchorNamingService;
            this._excelLookupDataAdaptorFactory = excelLookupDataAdaptorFactory;
            this._reportVariableService = reportVariableService;
            this._reportVariablesFactory = reportVariablesFactory;
            this._validationService = validationService;
            this._messageService = messageService;
            this._tdevm = tdevm;
            this._findAndReplaceDialogService = findAndReplaceDialogService;
            this._rowViewModelFactory = rowViewModelFactory;
            this._rows = new ObservableCollection<ExcelLookupMultiAdaptorRowViewModel>();

            // Can run only when there is at least one row, as CanExecuteTestAdaptorsCommand
            // checks.
            this.TestAdaptorsCommand = new DelegateCommand(ExecuteTestAdaptorsCommand, CanExecuteTestAdaptorsCommand);

            // Can run only when the grid has a selection, as CanExecuteFindAndReplaceCommand
            // checks.
            FindAndReplaceCommand = new DelegateCommand(ExecuteFindAndReplaceCommand, CanExecuteFindAndReplaceCommand);

            IsBusy = false;
        }

        /// <summary>
        /// Returns the service's flat report variable list as a new List, with the custom entry
        /// included when requested.
        /// </summary>
        public List<IReportVariable> GetReportVariables(bool includeCustomEntry)
        {
            return _reportVariableService.GetReportVariables(includeCustomEntry).ToList();
        }

        #region Properties

        /// <summary>
        /// Backing field for Rows. LoadRows reads it and clears it in place before it assigns a new
        /// collection through the Rows setter.
        /// </summary>
        private ObservableCollection<ExcelLookupMultiAdaptorRowViewModel> _rows;

        /// <summary>
        /// The setter raises a change notification on every assignment, so replacing the whole
        /// collection rebinds the grid even when the number of items stays the same.
        /// </summary>
        public ObservableCollection<ExcelLookupMultiAdaptorRowViewModel> Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
                OnPropertyChanged("Rows");
            }
        }

        #endregion

        /// <summary>
        /// A change of Document empties the current rows. LoadRows keeps any row whose anchor id is
        /// already present, so without this step the next load would keep rows from the previous
        /// document.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.PropertyName == "Document")
            {
                Rows.Clear();
            }
        }

        /// <summary>
        /// Returns the report variables as a hierarchy; includeManual is passed straight to the
        /// service.
        /// </summary>
        internal IEnumerable<object> GetVariables(bool includeManual)
        {
            return _reportVariableService.GetReportVariablesHierarchy(includeManual);
        }

        #region Find And Replace

        /// <summary>
        /// Reads Grid.SelectedItems, so the grid must be attached before the command is evaluated.
        /// </summary>
        public bool CanExecuteFindAndReplaceCommand(object parameter)
        {
            return Grid.SelectedItems.Count > 0;
        }

        /// <summary>
        /// The parameter names the column to search: "SheetName", "ColumnLookupText" or
        /// "RowLookupText"; any other value does nothing. Only cells whose variable is UserEntered
        /// are searched. Both sides are lower-cased and the find text is regex-escaped, so matching
        /// ignores case and treats characters such as "." literally. For example, the value "Sheet1
        /// sheet2" with find text "SHEET" counts 2 matches.
        /// </summary>
        public void ExecuteFindAndReplaceCommand(object parameter)
        {
            var findAndReplaceTexts = _findAndReplaceDialogService.ShowFindAndReplaceDialog();

            // A cancelled dialog (null result) or a missing column parameter ends the command
            // without any message.
            if (findAndReplaceTexts != null && parameter != null)
            {
                string textToFind = findAndReplaceTexts.First();
                string textToReplace = findAndReplaceTexts.Last();

                string replaceCellType = parameter.ToString();

                // One total across all selected rows; it becomes the count shown in the
                // confirmation prompt.
                int numberOfValuesToReplace = 0;
                // Collects only the rows with at least one match, so rows without a match are
                // never rewritten.
                var rowsToUpdate = new List<ExcelLookupMultiAdaptorRowViewModel>();

                switch (replaceCellType)
                {
                    case "SheetName":
                        // Each selected item is cast with as, so the selection must contain only
                        // lookup row view models.
                        Grid.SelectedItems.ToList().ForEach(cell =>
                        {
                            var item = cell as ExcelLookupMultiAdaptorRowViewModel;

                            if (item.SheetName.VariableType == ReportVariableType.UserEntered)
                            {
                                int matchCount = System.Text.RegularExpressions.Regex.Matches(item.SheetName.Value.ToLower(), System.Text.RegularExpressions.Regex.Escape(textToFind.ToLower())).Count;

                                if (matchCount > 0)
                                {
                                    numberOfValuesToReplace += matchCount;
                                    rowsToUpdate.Add(item);
                                }
                            }
                        });
                        // Called even when nothing matched; ReplaceValues then shows the not-found
                        // message.
                        ReplaceValues(numberOfValuesToReplace, textToFind, textToReplace, rowsToUpdate, "SheetName");
                        break;
                    case "ColumnLookupText":
                        Grid.SelectedItems.ToList().ForEach(cell =>
                        {
                            var item = cell as ExcelLookupMultiAdaptorRowViewModel;

                            if (item.ColumnLookupText.VariableType == ReportVariableType.UserEntered)
                            {
                                int matchCount = System.Text.RegularExpressions.Regex.Matches(item.ColumnLookupText.Value.ToLower(), System.Text.RegularExpressions.Regex.Escape(textToFind.ToLower())).Count;

                                if (matchCount > 0)
                                {
                                    numberOfValuesToReplace += matchCount;
                                    rowsToUpdate.Add(item);
                                }
                            }
                        });
                        // Same counting as the SheetName case, applied to the column header lookup
                        // text.
                        ReplaceValues(numberOfValuesToReplace, textToFind, textToReplace, rowsToUpdate, "ColumnLookupText");
                        break;
                    case "RowLookupText":
                        Grid.SelectedItems.ToList().ForEach(cell =>
                        {
                            var item = cell as ExcelLookupMultiAdaptorRowViewModel;

                            if (item.RowLookupText.VariableType == ReportVariableType.UserEntered)
                            {
                                int matchCount = System.Text.RegularExpressions.Regex.Matches(item.RowLookupText.Value.ToLower(), System.Text.RegularExpressions.Regex.Escape(textToFind.ToLower())).Count;

                                if (matchCount > 0)
                                {
                                    numberOfValuesToReplace += matchCount;
                                    rowsToUpdate.Add(item);
                                }
                            }
                        });
                        // Same counting as the SheetName case, applied to the row header lookup
                        // text.
                        ReplaceValues(numberOfValuesToReplace, textToFind, textToReplace, rowsToUpdate, "RowLookupText");
                        break;
                }
            }
        }

        /// <summary>
        /// With a positive count it asks for confirmation, then rewrites the propertyName entry of
        /// each listed row's configuration. With a zero count it only tells the user that the find
        /// text was not found.
        /// </summary>
        private void ReplaceValues(int numberOfValuesToReplace, string textToFind, string textToReplace, List<ExcelLookupMultiAdaptorRowViewModel> rowsToUpdate, string propertyName)
        {
            if (numberOfValuesToReplace > 0)
            {
                var titlePreamble = "GalveRia{0}";
                // The resource message is formatted with the match count and then placed into
                // titlePreamble's {0} slot.
                var startOfMessage = string.Format(Resources.FindAndReplaceAreYouSureMessage, numberOfValuesToReplace);

                // Prompt the user to make sure they want to do this
                var result = _messageService.ShowWarningQuestion(string.Format(titlePreamble, startOfMessage), false);

                // Any answer other than OK leaves every row unchanged.
                if (result != System.Windows.MessageBoxResult.OK)
                {
                    return;
                }

                // Loaded once and passed to FromXml for every row, so the list is not fetched
                // again inside the loop.
                var reportVariables = _reportVariableService.GetReportVariables(false).ToList();

                rowsToUpdate.ForEach(row =>
                {
                    // The configuration holds the variable as XML; it is turned into a variable
                    // object so that its Value can be edited.
                    var variable = _reportVariablesFactory.FromXml(row.DataObject.Configuration[propertyName], reportVariables);
                    var variableValue = variable.Value.ToLower();
                    variable.Value = variableValue.Replace(textToFind.ToLower(), textToReplace);
                    // The edited variable is serialised back into the same configuration key,
                    // which is where later loads and validation read it from.
                    row.DataObject.Configuration[propertyName] = _reportVariablesFactory.ToXml(variable);
                    // Notifies the row that this property changed, so the grid redisplays the
                    // edited column.
                    row.OnPropertyChangedd(propertyName);
                
                });

                return;
            }

            // Reached only when the count is zero; the message is formatted with the text that was
            // searched for.
            _messageService.ShowInformation(string.Format(Resources.CannotFindStringMessage, textToFind));

        }

        #endregion

        #region Commands

        /// <summary>
        /// IsBusy is set synchronously on the dispatcher at Send priority before the work starts.
        /// BeginInvoke then runs BeginTestingAdaptors on a thread-pool thread and calls
        /// EndTestingAdaptors when that thread finishes.
        /// </summary>
        internal void ExecuteTestAdaptorsCommand(object parameter)
        {
            Dispatcher.Invoke(() => IsBusy = true, System.Windows.Threading.DispatcherPriority.Send);
            new TestTheAdaptors(BeginTestingAdaptors).BeginInvoke(new AsyncCallback(EndTestingAdaptors), null);
        }

        /// <summary>
        /// Guards against a null collection as well as an empty one.
        /// </summary>
        private bool CanExecuteTestAdaptorsCommand(object sender)
        {
            return (Rows != null && Rows.Count != 0);
        }

        /// <summary>
        /// Delegate type that lets the test run through the BeginInvoke and EndInvoke asynchronous
        /// pattern.
        /// </summary>
        private delegate void TestTheAdaptors();

        /// <summary>
        /// Runs on the worker thread: it sets the default busy message and waits 200 ms. It then
        /// marshals ValidateRows onto the dispatcher with Invoke, so the validation itself runs on
        /// the UI thread while this worker thread blocks.
        /// </summary>
        private void BeginTestingAdaptors()
        {
            BusyMessage = Resources.ExcelTestingDefaultBusyMessage;
            System.Threading.Thread.Sleep(200);
            Dispatcher.Invoke(() =>
            {
                ValidateRows(Rows);
            }, System.Windows.Threading.DispatcherPriority.Send);
        }

        /// <summary>
        /// Completion callback for the test. It gets the original delegate back from the
        /// AsyncResult so that EndInvoke can be called on it.
        /// </summary>
        private void EndTestingAdaptors(IAsyncResult result)
        {
            try
            {
                var resultObj = (System.Runtime.Remoting.Messaging.AsyncResult)result;
                var caller = (TestTheAdaptors)resultObj.AsyncDelegate;
                // EndInvoke rethrows any exception raised inside BeginTestingAdaptors; the catch
                // logs it.
                caller.EndInvoke(result);
            }
            catch (Exception ex)
            {
                Log.Error("Testing the adaptors failed.", ex);
            }
            // IsBusy is cleared after EndInvoke returns or rethrows.
            Dispatcher.Invoke(() => IsBusy = false, System.Windows.Threading.DispatcherPriority.Send);
        }
        #endregion

        #region Base Overrides

        /// <summary>
        /// The full type name of ExcelLookupDataAdaptor; LoadRows passes it to
        /// GetAnchorsByAdaptorType to select this adaptor's anchors.
        /// </summary>
        public override string AdaptorType
        {
            get { return typeof(ExcelLookupDataAdaptor).FullName; }
        }

        /// <summary>
        /// Tells the grid export which kind of adaptor rows it is exporting.
        /// </summary>
        public override GridViewExportSource ExportSource
        {
            get { return GridViewExportSource.ExcelLookup; }
        }

        /// <summary>
        /// Rebuilds the rows: it finds this adaptor's anchors, creates rows for new anchors, drops
        /// rows whose anchors are gone, refreshes positions and names, fills the pick lists, and
        /// then publishes the rows sorted by AnchorIndex. Rows are replaced and the grid is rebound
        /// on the dispatcher. Cancellation is checked between steps; a cancelled load returns
        /// before the rebind and leaves the old collection cleared.
        /// </summary>
        public override void LoadRows(CancellationToken ct)
        {
            Log.InfoFormat("Entering LoadRows()");
            var loadRowWatch = new Stopwatch();
            loadRowWatch.Start();
            // The IsLoading guard stops a second load from running while one is in progress.
            if (Document != null && !IsLoading)
            {
                // Set before the try, so the finally block always resets it, even when a step
                // throws or the load is cancelled.
                IsLoading = true;
                try
                {
                var functionWatch = new Stopwatch();
                functionWatch.Start();
                // Filled only for DPM documents that have a selected table. The later position
                // lookup and the data type lookup depend on it being non-empty.
                var selectedDataCells = new List<ITableDataCellItem>();
                var anchorIds = new List<string>();
                // Non-DPM documents use the anchors of the current segment. DPM documents use the
                // tag references of the selected table's cells; with no selected table, the id
                // list stays empty.
                if (!Document.IsDPMDocument)
                    anchorIds = Document.TagAnchors.GetAnchorsByDocumentSegmentId(Document.CurrentSegment.SegmentId).Select(a => a.Id).ToList();
                else if (_tdevm.SelectedTable != null)
                {
                    anchorIds = _tdevm.SelectedTable.Cells.Select(c => c.TagIdRef).ToList();
                    // Cells are ordered by X and then by Y, so later First lookups find the
                    // earliest cell in that order.
                    selectedDataCells = _tdevm.SelectedTable.Cells.OrderBy(c => c.CellData.X).ThenBy(c => c.CellData.Y).ToList();
                }
                // The anchors of this adaptor type, limited to the ids gathered above.
                var allTagContainers = Document.TagAnchors.GetAnchorsByAdaptorType(AdaptorType, anchorIds);
                functionWatch.Stop();
                Log.DebugFormat("Get all tag containers : {0}ms", functionWatch.ElapsedMilliseconds);
                functionWatch.Restart();
                // Anchors that already have a row are skipped below, so existing row view models
                // and their edits are kept rather than rebuilt.
                var anchorIdsInRows = _rows.Select(row => row.Anchor.Id).ToList();
                functionWatch.Stop();
                Log.DebugFormat("Get anchor ids from rows : {0}ms", functionWatch.ElapsedMilliseconds);
                functionWatch.Restart();
                // All work happens on this copy. _rows is cleared directly without notification
                // and stays empty until it is reassigned at the end.
                var tempCopyOfRows = _rows.ToList();
                _rows.Clear();
                var newRows = new List<ExcelLookupMultiAdaptorRowViewModel>();
                foreach (var anchor in allTagContainers)
                {
                    // Checked before each anchor; returning here skips the publish step and the
                    // rebind.
                    if (ct.IsCancellationRequested)
                    {
                        IsLoading = false;
                        return;
                    }
                    // Anchors with null Data get no row, and neither do anchors that already have
                    // one.
                    if (!anchorIdsInRows.Contains(anchor.Id) && anchor.Data != null)
                    {
                        var dataType = DataType.NotSet;
                        string taxId = string.Empty;
                        string elementName = string.Empty;
                        if (Document.IsDPMDocument)
                        {
                            // For DPM documents the data type, element and taxonomy come from the
                            // anchor's first XBRL tag, and only when the anchor belongs to the
                            // selected table and has a tag; otherwise the type stays NotSet.
                            if (selectedDataCells.FirstOrDefault(cel => cel.Anchor.Id == anchor.Id) != null && anchor.Tags.Any())
                            {
                                var xbrlTag = Document.XbrlTags.Find(anchor.Tags.First());
                                dataType = xbrlTag.DataType;
                                elementName = xbrlTag.ElementName;
                                taxId = xbrlTag.TaxonomyId;
                            }
                        }
                        else
                            dataType = _validationService.GetTagDataType(anchor.Data.Type, string.Empty);


                        // The factory gets this view model, so the new row can reach its parent.
                        var newRow = _rowViewModelFactory.Invoke(this);

                        newRow.DataObject = anchor.Data;
                        newRow.Anchor = anchor;
                        newRow.DataType = dataType;
                        newRow.TaxonomyId = taxId;
                        newRow.ElementName = elementName;

                        // For DPM loads, each anchor reaching this point must have a cell whose
                        // TagIdRef matches, because First throws otherwise; the first such cell
                        // supplies TablePosition.
                        if (selectedDataCells.Any())
                        {
                            var firstTempCell = selectedDataCells.First(cell => cell.TagIdRef == anchor.Id);
                            newRow.TablePosition = firstTempCell.Position;
                        }
                        // New rows join the kept rows in the working list, which the following
                        // steps refresh together.
                        tempCopyOfRows.Add(newRow);
                        newRows.Add(newRow);
                    }
                }
                functionWatch.Stop();
                Log.DebugFormat("Add new rows : {0}ms", functionWatch.ElapsedMilliseconds);
                functionWatch.Restart();
                // Drops rows whose anchor is no longer among the anchors found, including kept
                // rows whose anchors were removed from the document. List.Contains compares
                // anchors with their Equals method.
                tempCopyOfRows.Where(row => row != null && !allTagContainers.ToList().Contains(row.Anchor)).ToList().ForEach(deletedTagRow =>
                {
                    if (ct.IsCancellationRequested)
                    {
                        IsLoading = false;
                        return;
                    }
                    tempCopyOfRows.Remove(deletedTagRow);
                });
                functionWatch.Stop();
                Log.DebugFormat("Delete rows : {0}ms", functionWatch.ElapsedMilliseconds);
                functionWatch.Restart();
                // Refreshes every remaining row, kept or new, so positions and names follow edits
                // made to the document since the last load.
                foreach (var row in tempCopyOfRows)
                {
                    if (ct.IsCancellationRequested)
                    {
                        IsLoading = false;
                        return;
                    }
                    // DPM rows take the position of their table cell, and other rows take the
                    // position of their tag anchor; this value sets the final sort order.
                    row.AnchorIndex = Document.IsDPMDocument ? Document.TableCells.GetCellByAnchorRef(row.Anchor.Id).Position : Document.TagAnchors.Find(row.Anchor.Id).Position;
                    row.ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(row.Anchor, Document);
                }

                // Fills the sheet-name lists and both header lists before the rows are published,
                // so the grid never shows rows with empty pick lists.
                PopulateReadInValues(tempCopyOfRows, LookUpType.SheetsAndRowsAndColumns);

                // Last cancellation point; after it the rows are published.
                if (ct.IsCancellationRequested)
                {
                    IsLoading = false;
                    return;                    
                }

                functionWatch.Stop();
                Log.DebugFormat("Refresh anchor indexes and container names : {0}ms", functionWatch.ElapsedMilliseconds);

                Dispatcher.Invoke(() =>
                {
                    // A new collection is assigned through the Rows setter on the UI thread,
                    // sorted by AnchorIndex in ascending order.
                    Rows = new ObservableCollection<ExcelLookupMultiAdaptorRowViewModel>(tempCopyOfRows.OrderBy(row => row.AnchorIndex));
                });
                }
                finally
                {
                    IsLoading = false;
                }
            }
            else
            {
                // Reached when there is no Document or a load is already running. A running load
                // makes this call return at once, without clearing the rows or rebinding.
                if (IsLoading)
                {
                    return;
                }
                // With no document, the rows are cleared and replaced on the UI thread.
                Dispatcher.Invoke(() =>
                {
                    Rows.Clear();
                    // With no document the rows are emptied instead.
                    Rows = new ObservableCollection<ExcelLookupMultiAdaptorRowViewModel> { };
                });
            }
            // Rebinds the grid at Send priority after either path, as long as the method did not
            // return early.
            Dispatcher.Invoke(() =>
            {
                if (Grid != null)
                {
                    Grid.Rebind();
                }
            },System.Windows.Threading.DispatcherPriority.Send);
            // Resets the flag again, because the no-document path does not pass through the
            // finally block.
            IsLoading = false;
            loadRowWatch.Stop();
            Log.DebugFormat("LoadRows() completed in {0}ms", loadRowWatch.ElapsedMilliseconds);
            Log.InfoFormat("Exiting LoadRows()");
        }

        /// <summary>
        /// Groups the rows by Connection so that each workbook is read only once. Rows are then
        /// grouped by sheet name, and then by header row number and header column. The header cells
        /// of each group are read once, and the resulting collections are shared by every row in
        /// that group. looktype chooses which lists are filled: sheet names only with
        /// SheetsAndRowsAndColumns, and the column or row header lists as the enum names them.
        /// </summary>
        internal void PopulateReadInValues(List<ExcelLookupMultiAdaptorRowViewModel> rows, LookUpType looktype)
        {
            var sheetsPair = rows.GroupBy(item => item.Connection);
            foreach (var pairItem in sheetsPair)
            {
                if (pairItem.Key != null)
                {
                    // The connection's opened workbook; when there is none, the rows of that
                    // connection get no lists.
                    var openedFile = pairItem.Key.ExcelWorkbook;
                    if (openedFile != null)
                    {
                        var sheets = pairItem.Key.SheetsInfo;
                        if (looktype == LookUpType.SheetsAndRowsAndColumns)
                        {
                            var row = pairItem.ToList();
                            // The Value of each SheetsInfo entry becomes a sheet-name choice for
                            // every row of this connection.
                            var namesInSheet = pairItem.Key.SheetsInfo.Select(sh => sh.Value).ToList();
                            PopulateSheetNames(row, namesInSheet);
                        }

                        //Get unique collection of rows in each sheet
                        var groupedItems = pairItem.ToList().GroupBy(ro => ro.SheetName.Value).ToList();
                        // Rows whose sheet name is null or empty fall into a group that the next
                        // check skips, so their pick lists are left as they were.
                        foreach (var item in groupedItems)
                        {
                            var sheetName = item.Key;
                            if (!string.IsNullOrEmpty(sheetName))
                            {
                                // The group key is the header row number and the header column
                                // letters converted to a number, so rows that look up the same
                                // header cells share one read.
                                var uniqueRowCollection =
                                    item.Where(r => r.SheetName.Value == sheetName).GroupBy(ro => new { 
                                     ColumnLookupRow = ro.NumericColumnLookupRow, 
                                     RowLookupColumn = ExcelHelper.GetExcelColumnNumber(ro.NumericRowLookupColumn)});

                                foreach (var subItem in uniqueRowCollection)
                                {
                                    // The grouping key is converted back to int for the FlexCel
                                    // reads and for the re-filter below.
                                    var rowLookUpColumn = Convert.ToInt32(subItem.Key.RowLookupColumn);
                                    var columnLookupRow = Convert.ToInt32(subItem.Key.ColumnLookupRow);

                                    // Get the list of header row and column values
                                    var cachedListOfColumnCellInfo = new List<CellInfo>();
                                    var cachedListOfRowCellInfo = new List<CellInfo>();
                                    var columnSearchValues = new ObservableCollection<object>();
                                    var rowSearchValues = new ObservableCollection<object>();
                                    // When the sheet is not in the connection's sheet info, the
                                    // rows of the group receive empty collections.
                                    if (sheets.ContainsName(sheetName))
                                    {
                                        // SheetsAndRowsAndColumns reads both header lists, as
                                        // BothRowAndColumns does.
                                        if (looktype == LookUpType.OnlyColumn || looktype == LookUpType.BothRowAndColumns || looktype == LookUpType.SheetsAndRowsAndColumns)
                                        {
                                            // Cells down the header column are read as the row
                                            // header choices.
                                            cachedListOfColumnCellInfo = FlexCelHelper.GetAllColumnCells(openedFile, sheetName, rowLookUpColumn);
                                            columnSearchValues = PopulateLookupValues(false, cachedListOfColumnCellInfo);
                                        }
                                        if (looktype == LookUpType.OnlyRow || looktype == LookUpType.BothRowAndColumns || looktype == LookUpType.SheetsAndRowsAndColumns)
                                        {
                                            // Cells along the header row are read as the column
                                            // header choices.
                                            cachedListOfRowCellInfo = FlexCelHelper.GetAllRowCells(openedFile, sheetName, columnLookupRow);
                                            rowSearchValues = PopulateLookupValues(false, cachedListOfRowCellInfo);
                                        }
                                    }

                                    // The rows are matched again by turning the column number back
                                    // into letters. This keeps only rows whose stored letters
                                    // survive the conversion in both directions.
                                    var lookUpRows = subItem.ToList().Where(ro => ro.SheetName.Value == sheetName && ro.NumericRowLookupColumn == ExcelHelper.GetExcelColumnName(rowLookUpColumn) && ro.NumericColumnLookupRow == columnLookupRow);
                                    
                                    if (lookUpRows != null)
                                    {
                                        lookUpRows.ToList().ForEach(ro =>
                                        {
                                            if (looktype == LookUpType.OnlyColumn || looktype == LookUpType.BothRowAndColumns || looktype == LookUpType.SheetsAndRowsAndColumns)
                                            {
                                                // Values read down the header column become the row
                                                // choices (Rows), and values along the header row
                                                // become the column choices (Columns).
                                                ro.Rows = columnSearchValues;
                                            }

                                            if (looktype == LookUpType.OnlyRow || looktype == LookUpType.BothRowAndColumns || looktype == LookUpType.SheetsAndRowsAndColumns)
                                            {
                                                // All rows in the group receive the same collection
                                                // instance, so a change to one list shows in every
                                                // row that shares it.
                                                ro.Columns = rowSearchValues;
                                            }
                                        });
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        PopulateLookupValues(true, null);
                    }
                }
                else
                {
                    PopulateLookupValues(true, null);
                }
            }
        }

        /// <summary>
        /// SheetsAndRowsAndColumns fills sheet names and both header lists; the other three
        /// types fill only the header lists that they name.
        /// </summary>
        public enum LookUpType { BothRowAndColumns, OnlyRow, OnlyColumn, SheetsAndRowsAndColumns };

        /// <summary>
        /// Every row receives the same hierarchy instance: the report variables, including manual
        /// entries, with a read-in group of sheet names placed first. Any existing group with the
        /// same display name is removed before the new group is added. When there are no sheet
        /// names, the rows receive only the report variables.
        /// </summary>
        private void PopulateSheetNames(List<ExcelLookupMultiAdaptorRowViewModel> rows, List<string> workSheetNames)
        {
            var sheetsHierarchy = new ObservableCollection<object>(_reportVariableService.GetReportVariablesHierarchy(true));
            if (workSheetNames.Count != 0)
            {
                var readInGroup = new ReportVariableGroup("pack://application:,,,/GalveRia.Excel;component/Images/Excel.png", Resources.ExcelLookupDataAdaptorConfigurationViewModelReadInValues);
                workSheetNames.ForEach(name =>
                {
                    // Each sheet name becomes a variable whose display text, value and root id are
                    // all the name, marked DataAdaptorConfigValue.
                    var newVariable = new Data.ReportVariable { DisplayName = name, Value = name, RootItemID = name, Icon = "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png", VariableType = ReportVariableType.DataAdaptorConfigValue};
                    readInGroup.Children.Add(newVariable);
                });
                var oldVariable = sheetsHierarchy.Where(item => item is ReportVariableGroup && ((ReportVariableGroup)item).DisplayName == Resources.ExcelLookupDataAdaptorConfigurationViewModelReadInValues).FirstOrDefault();
                if (oldVariable != null)
                {
                    sheetsHierarchy.Remove(oldVariable);
                }
                sheetsHierarchy.Add(readInGroup);
                // The group is appended and then moved from the last index to index 0, so the
                // sheet names come first in the list.
                sheetsHierarchy.Move(sheetsHierarchy.Count - 1, 0);
            }
            rows.ForEach(ro => ro.Sheets = sheetsHierarchy);
        }

        /// <summary>
        /// The test command calls this overload; with no worker, none of the cancellation checks
        /// can stop the run.
        /// </summary>
        private void ValidateRows(IEnumerable<ExcelLookupMultiAdaptorRowViewModel> rows)
        {
            ValidateRows(rows, null);
        }

        /// <summary>
        /// Groups rows by Connection and resets their flags. Within each connection it groups rows
        /// by the sheet name variable, the header row text and the header column text. Each group's
        /// configuration is parsed, the sheet is checked, and the header cells are read once. Rows
        /// that pass every check get their value fetched, stored and validated into Pass or Fail.
        /// Every other branch marks its rows Fail, so each row leaves with a status.
        /// </summary>
        private void ValidateRows(IEnumerable<ExcelLookupMultiAdaptorRowViewModel> rows, BackgroundWorker bw)
        {
            var sheetsPair = rows.GroupBy(item => item.Connection);
            // Loaded once and used to parse each row's stored sheet name while the groups are
            // built.
            var reportVariables = _reportVariableService.GetReportVariables(false).ToList();

            int numberOfRowsValidated = 0;
            // The total counts every row, so progress runs from 1 to this number as rows are
            // processed.
            int totalNumberOfRowsToValidate = rows.Count();

            foreach (var pairItem in sheetsPair)
            {
                // Cancellation is checked only when a BackgroundWorker is given; it clears
                // IsLoading and leaves later connections untouched.
                if(bw != null && bw.CancellationPending)
                {
                    IsLoading = false;
                    return;
                }

                if (pairItem.Key != null)
                {
                    var openedFile = pairItem.Key.ExcelWorkbook;
                    bool rowConnectionValid = false;
                    var allSheets = new List<string>();
                    int max_rows = 0;
                    int max_cols = 0;

                    if (openedFile != null)
                    {
                        // A connection counts as valid only when its workbook has a non-empty
                        // active file name.
                        rowConnectionValid = !string.IsNullOrEmpty(openedFile.ActiveFileName);
                        // Row and column limits start from the workbook's active sheet and are
                        // read again from each lookup sheet once it is made active.
                        max_rows = openedFile.RowCount;
                        max_cols = openedFile.ColCount;
                        // FlexCel numbers sheets from 1 to SheetCount. Names are stored in lower
                        // case so the existence check below ignores case.
                        for (int i = 1; i <= openedFile.SheetCount; i++)
                        {
                            if (bw != null && bw.CancellationPending)
                            {
                                IsLoading = false;
                                return;
                            }
                            allSheets.Add(openedFile.GetSheetName(i).ToLower());
                        }
                    }

                    if (bw != null && bw.CancellationPending)
                    {
                        IsLoading = false;
                        return;
                    }

                    if (openedFile != null)
                    {
                        // These resets run before any checks, so flags and values from an earlier
                        // test do not remain on rows of this connection.
                        pairItem.ToList().ForEach(val => val.LastReadValue = string.Empty);
                        pairItem.ToList().ForEach(val => val.NumericColumnLookupRowValid = true);
                        pairItem.ToList().ForEach(val => val.NumericRowLookupColumnValid = true);
                        pairItem.ToList().ForEach(val => val.NumericRowLookUpTextValid = true);
                        pairItem.ToList().ForEach(val => val.NumericColumnLookUpTextValid = true);
                        pairItem.ToList().ForEach(val => val.LastReadValueValid = true);
                        pairItem.ToList().ForEach(val => val.ConnectionValid = rowConnectionValid);
                        // Every row starts Unvalidated; the branches below set Pass or Fail.
                        pairItem.ToList().ForEach(val => val.Status = DataAdaptorStatus.Unvalidated);

                        //Get unique collection of rows in each sheet
                        var groupedItems = pairItem.ToList().GroupBy(fileItem => new
                        {
                            SheetName = _reportVariablesFactory.FromXml(fileItem.DataObject.Configuration["SheetName"], reportVariables),
                            ColumnLookupRow = fileItem.DataObject.Configuration["ColumnLookupRow"],
                            RowLookupColumn = fileItem.DataObject.Configuration["RowLookupColumn"],
                        });

                        foreach (var subItem in groupedItems)
                        {
                            int parsedRowLookupColumn;
                            int parsedColumnLookupRow;

                            var adaptorConfigurationValid = true;

                            // A missing sheet name marks the whole group invalid; the group then
                            // goes to the Fail branch below and no workbook read is made.
                            if (string.IsNullOrEmpty(subItem.Key.SheetName?.Value))
                            {
                                foreach (var row in subItem.ToList())
                                {
                                    row.SheetNameValid = false;
                                }
                                adaptorConfigurationValid = false;
                            }

                            // The header column is stored as a number string in the configuration.
                            // A value that does not parse invalidates the whole group.
                            if (!int.TryParse(subItem.Key.RowLookupColumn, out parsedRowLookupColumn))
                            {
                                foreach (var row in subItem.ToList())
                                {
                                    row.NumericRowLookupColumnValid = false;
                                }
                                adaptorConfigurationValid = false;
                            }

                            // The header row must also parse as an integer before any cell is
                            // read.
                            if (!int.TryParse(subItem.Key.ColumnLookupRow, out parsedColumnLookupRow))
                            {
                                foreach (var row in subItem.ToList())
                                {
                                    row.NumericColumnLookupRowValid = false;
                                }
                                adaptorConfigurationValid = false;
                            }

                            if (adaptorConfigurationValid)
                            {
                                // Get the list of header row and column values
                                var cachedListOfColumnCellInfo = new List<CellInfo>();
                                var cachedListOfRowCellInfo = new List<CellInfo>();
                                // Compared in lower case on both sides. For example, a configured
                                // "Data" matches a workbook sheet named "DATA".
                                bool sheetExist = allSheets.Any(s => s.ToLower() == subItem.Key.SheetName.Value.ToLower());
                                if (sheetExist)
                                {
                                    // Header cells are read once per group and then reused for
                                    // every row of the group and for the value fetch.
                                    cachedListOfColumnCellInfo = FlexCelHelper.GetAllColumnCells(openedFile, subItem.Key.SheetName.Value, parsedRowLookupColumn);
                                    cachedListOfRowCellInfo = FlexCelHelper.GetAllRowCells(openedFile, subItem.Key.SheetName.Value, parsedColumnLookupRow);
                                }

                                // Perform the validation
                                try
                                {
                                    // When the connection is invalid, the group still parses but
                                    // every row is marked Fail without reading any cell.
                                    if (rowConnectionValid)
                                    {
                                        subItem.ToList().ForEach(val => val.SheetNameValid = sheetExist);
                                        if (sheetExist)
                                        {
                                            openedFile.ActiveSheetByName = subItem.Key.SheetName.Value;
                                            max_rows = openedFile.RowCount;
                                            max_cols = openedFile.ColCount;
                                        }
                                        // Both flags are cleared and then set again only when the
                                        // number is nonzero and within the sheet's bounds. For
                                        // example, header row "5" with max_rows 40 passes, while
                                        // "0" or "41" fails.
                                        subItem.ToList().ForEach(val => val.NumericColumnLookupRowValid = false);
                                        subItem.ToList().ForEach(val => val.NumericRowLookupColumnValid = false);

                                        if (int.Parse(subItem.Key.ColumnLookupRow) != 0 && int.Parse(subItem.Key.ColumnLookupRow) <= max_rows)
                                        {
                                            subItem.ToList().ForEach(val => val.NumericColumnLookupRowValid = true);
                                        }
                                        if (int.Parse(subItem.Key.RowLookupColumn) != 0 && int.Parse(subItem.Key.RowLookupColumn) <= max_cols)
                                        {
                                            subItem.ToList().ForEach(val => val.NumericRowLookupColumnValid = true);
                                        }

                                        // The rows are found again among the rows of this group by
                                        // sheet, header row and column number, where the column
                                        // number is the index in NumericColumns plus one, so "A"
                                        // is 1.
                                        subItem.Where(ro => ro.SheetName.Value == subItem.Key.SheetName.Value && ro.NumericColumnLookupRow == parsedColumnLookupRow && ExcelLookupMultiAdaptorRowViewModel.NumericColumns.IndexOf(ro.NumericRowLookupColumn) + 1 == parsedRowLookupColumn).ToList().ForEach(row =>
                                        {
                                            // Progress is reported for each row before its checks
                                            // run.
                                            numberOfRowsValidated++;
                                            UpdateBusyMessage(numberOfRowsValidated, totalNumberOfRowsToValidate);
                                            // The column header text is searched among the header
                                            // row cells, ignoring case. An empty text is invalid.
                                            if (row.ColumnLookupText == null || string.IsNullOrEmpty(row.ColumnLookupText.Value))
                                            {
                                                row.NumericColumnLookUpTextValid = false;
                                            }
                                            else
                                            {
                                                row.NumericColumnLookUpTextValid = cachedListOfRowCellInfo.Any(cell => cell.CellValue.ToLower() == row.ColumnLookupText.Value.ToLower());
                                            }
                                            // The row header text is searched among the header
                                            // column cells, ignoring case; for example, "revenue"
                                            // matches a cell reading "Revenue".
                                            if (row.RowLookupText == null || string.IsNullOrEmpty(row.RowLookupText.Value))
                                            {
                                                row.NumericRowLookUpTextValid = false;
                                            }
                                            else
                                            {
                                                row.NumericRowLookUpTextValid = cachedListOfColumnCellInfo.Any(cell => cell.CellValue.ToLower() == row.RowLookupText.Value.ToLower());
                                            }
                                            // A value is fetched only when the sheet exists, both
                                            // bounds pass and both header texts were found.
                                            if (sheetExist && row.NumericColumnLookupRowValid && row.NumericRowLookupColumnValid && row.NumericRowLookUpTextValid && row.NumericColumnLookUpTextValid)
                                            {
                                                var excelLookupDataAdaptor = _excelLookupDataAdaptorFactory();
                                                // The lookup reuses the cached header cells rather
                                                // than reading the sheet again.
                                                var fetchedValue = excelLookupDataAdaptor.GetLookupValue(openedFile, cachedListOfColumnCellInfo, cachedListOfRowCellInfo, subItem.Key.SheetName.Value, row.ColumnLookupText.Value, row.RowLookupText.Value);
                                                var enumText = string.Empty;
                                                var valueToStore = string.Empty;
                                                // For enumerations, the fetched text is matched
                                                // after trimming against each member's label or
                                                // value. A match shows its label and stores its
                                                // value; otherwise the raw text is both shown and
                                                // stored.
                                                if (row.DataType == DataType.Enumeration || row.DataType == DataType.Enumeration)
                                                {
                                                    var valueMatched = EnumMember.Empty;
                                                    // When the fetched text is empty, no enumeration
                                                    // members are queried.
                                                    if (!string.IsNullOrEmpty(fetchedValue))
                                                    {
                                                        valueMatched = _validationService.GetEnumerationMembers(row.DataObject.Type, row.TaxonomyId, row.ElementName, Document.IsDPMDocument).Where(mem => mem.Label == fetchedValue.Trim() || mem.Value == fetchedValue.Trim()).FirstOrDefault();
                                                    }

                                                    if (valueMatched != null && (valueMatched.Value != null))
                                                    {
                                                        enumText = valueMatched.Label;
                                                        valueToStore = valueMatched.Value;
                                                    }
                                                    else
                                                    {
                                                        enumText = fetchedValue;
                                                        valueToStore = fetchedValue;
                                                    }
                                                }
                                                else
                                                {
                                                    valueToStore = fetchedValue;
                                                }
                                                // For non-DPM numeric rows, an empty fetched value
                                                // is stored as "0" and the enum text is left as it
                                                // was.
                                                if (!Document.IsDPMDocument && row.DataType == DataType.Numeric && string.IsNullOrEmpty(valueToStore))
                                                    row.LastReadValue = "0";
                                                else
                                                {
                                                    row.LastReadEnumValue = enumText;
                                                    row.LastReadValue = valueToStore;
                                                }
                                                
                                                // The read value is converted according to the
                                                // document's format culture before validation; a
                                                // Fail status also marks the read value invalid.
                                                row.Status = ValidateAndGetDataAdaptorStatus(DataService.GetFormatCultureBasedValue(Document.FormatCulture, row.DataObject.Type, row.LastReadValue), row.DataObject.Type, row.Anchor);
                                                row.LastReadValueValid = (row.Status == DataAdaptorStatus.Fail) ? false : true;
                                            }
                                            else
                                            {
                                                // A row that fails any check before the fetch is
                                                // marked Fail, and its sheet flag is cleared when
                                                // the sheet is missing.
                                                if (!sheetExist)
                                                {
                                                    row.SheetNameValid = false;
                                                }
                                                row.Status = DataAdaptorStatus.Fail;
                                            }
                                        });
                                    }
                                    else
                                    {
                                        // Invalid connection: every row in the group counts
                                        // towards progress and is marked Fail.
                                        subItem.ToList().ForEach(val =>
                                        {
                                            numberOfRowsValidated++;
                                            UpdateBusyMessage(numberOfRowsValidated, totalNumberOfRowsToValidate);
                                            val.Status = DataAdaptorStatus.Fail;
                                        });
                                    }
                                }
                                catch
                                {
                                    // Any exception inside the group marks all its rows Fail, and
                                    // the loop goes on with the next group.
                                    subItem.ToList().ForEach(val =>
                                    {
                                        numberOfRowsValidated++;
                                        UpdateBusyMessage(numberOfRowsValidated, totalNumberOfRowsToValidate);
                                        val.Status = DataAdaptorStatus.Fail;
                                    });
                                }
                            }
                            else
                            {
                                // The configuration did not parse, so the whole group fails.
                                subItem.ToList().ForEach(val =>
                                 {
                                     numberOfRowsValidated++;
                                     UpdateBusyMessage(numberOfRowsValidated, totalNumberOfRowsToValidate);
                                     val.Status = DataAdaptorStatus.Fail;
                                 });
                            }
                        }
                    }
                    else
                    {
                        // No opened workbook: every row of the connection fails, while its flags
                        // keep their previous values.
                        pairItem.ToList().ForEach(val =>
                        {
                            numberOfRowsValidated++;
                            UpdateBusyMessage(numberOfRowsValidated, totalNumberOfRowsToValidate);
                            val.Status = DataAdaptorStatus.Fail;
                        });
                    }
                }
                else
                {
                    // Rows without a connection are marked as having an invalid connection as well
                    // as Fail.
                    pairItem.ToList().ForEach(val => val.ConnectionValid = false);
                    pairItem.ToList().ForEach(val => 
                    {
                        numberOfRowsValidated++;
                        UpdateBusyMessage(numberOfRowsValidated, totalNumberOfRowsToValidate);
                        val.Status = DataAdaptorStatus.Fail;
                    });
                }
            }
        }

        /// <summary>
        /// Formats the progress message with the count so far and the total, and sets it on the
        /// dispatcher at Background priority.
        /// </summary>
        private void UpdateBusyMessage(int numberOfRowsValidated, int totalNumberOfRowsToValidate)
        {
            Dispatcher.Invoke(() =>
            {
                BusyMessage = string.Format(Resources.ExcelTestingAdaptorsBusyMessage, numberOfRowsValidated, totalNumberOfRowsToValidate);
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Builds a new hierarchy of report variables without manual entries. Unless
        /// reportVariablesOnly is set, it places a read-in group of the given cell values at the
        /// front.
        /// </summary>
        private ObservableCollection<object> PopulateLookupValues(bool reportVariablesOnly, List<CellInfo> cellInfo)
        {
            var returnValue = new ObservableCollection<object>();
            returnValue = new ObservableCollection<object>(_reportVariableService.GetReportVariablesHierarchy(false));
            if (!reportVariablesOnly)
            {
                AddReadInValuesCollection(returnValue, cellInfo);
            }
            return returnValue;
        }

        /// <summary>
        /// An empty cell list adds no group. Otherwise each cell value becomes a
        /// DataAdaptorConfigValue variable, and the group is inserted at index 0.
        /// </summary>
        private void AddReadInValuesCollection(ObservableCollection<object> returnValue, List<CellInfo> cellInfo)
        {
            if (cellInfo.Count != 0)
            {
                var newReadInValueGroup = new ReportVariableGroup("pack://application:,,,/GalveRia.Excel;component/Images/Excel.png", Resources.ExcelLookupDataAdaptorConfigurationViewModelReadInValues);
                cellInfo.ForEach(name =>
                {
                    var newVariable = new Data.ReportVariable { DisplayName = name.CellValue, Value = name.CellValue, RootItemID = name.CellValue, Icon = "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png", VariableType = ReportVariableType.DataAdaptorConfigValue };
                    newReadInValueGroup.Children.Add(newVariable);
                });
                returnValue.Insert(0, newReadInValueGroup);
            }
        }

        /// <summary>
        /// Starts as Fail and becomes Pass only when the validation service accepts the value. The
        /// element name and taxonomy come from the anchor's first tag; with no tag, both are passed
        /// as empty strings.
        /// </summary>
        private DataAdaptorStatus ValidateAndGetDataAdaptorStatus(string lastReadValue, string typeName, ITagAnchor anchor)
        {
            var status = DataAdaptorStatus.Fail;
            var tagId = anchor.Tags.FirstOrDefault();
            var elementName = string.Empty;
            var taxonomyId = string.Empty;
            if (tagId != null)
            {
                var xbrlTag = Document.XbrlTags.Find(tagId);
                elementName = xbrlTag.ElementName;
                taxonomyId = xbrlTag.TaxonomyId;
            }
            var result = _validationService.ValidateValue(Document.FormatCulture, lastReadValue, typeName, elementName, taxonomyId, Document.IsDPMDocument);
            if (result.IsValid)
                status = DataAdaptorStatus.Pass;
            return status;
        }

        #endregion
    }
}
