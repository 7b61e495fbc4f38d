/*
 * Builds and tests a grid of rows, each tying a document tag anchor to a sheet and cell in an
 * Excel workbook. LoadRows gathers the anchors of this adaptor type, from the current segment or,
 * for DPM documents, from the selected table's cells. It keeps rows already in the grid, adds rows
 * for new anchors, drops rows whose anchor is gone and sorts them by anchor position. The test
 * command sets IsBusy and then runs the check through an asynchronous delegate that hands the row
 * validation back to the dispatcher thread. The check reads each cell, maps enumeration labels,
 * validates the value and sets each row's status; the completion callback logs any failure and
 * clears IsBusy. A Document change empties the grid.
 */
using EnsureThat;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using AdaptorsExcelResources = Excel.Properties.Resources;
using LogManager = log4net.LogManager;
using ILog = log4net.ILog;
using Interfaces = Data.Interfaces;

namespace Excel.Address
{
    /// <summary>
    /// Rows are held in Rows and replaced as a whole on each load, so the setter's change
    /// notification and a grid rebind refresh the view.
    /// </summary>
    public class ExcelAddressMultiAdaptorConfigurationViewModel : ExcelBaseMultiAdaptorConfigurationViewModel
    {
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        private readonly IValidationService _validationService;
        /// <summary>
        /// Called once per row being read, so each cell read gets its own adaptor instance.
        /// </summary>
        private readonly Func<Excel.Adaptors.ExcelAddressDataAdaptor> _excelAddressDataAdaptorFactory;
        /// <summary>
        /// Supplies the selected table whose cells give the anchors, data types and table positions
        /// for DPM documents.
        /// </summary>
        private readonly Interfaces.ITablesDocumentEditor _tdevm;

        private ObservableCollection<ExcelAddressMultiAdaptorRowViewModel> _rows;
        private static readonly ILog Log = LogManager.GetLogger(typeof(ExcelAddressMultiAdaptorConfigurationViewModel));

        #region Initalisation

        public ExcelAddressMultiAdaptorConfigurationViewModel(
            IDataService dataService,
            IDocumentEditorState documentEditorState,
            IExcelDataConnectionFactory excelDataConnectionFactory,
            IAnchorPositionService anchorPositionService,
            ITagAnchorNamingService tagAnchorNamingService,
            IValidationService validationService,
            Interfaces.ITablesDocumentEditor tablesDocumentEditor,
            Func<Excel.Adaptors.ExcelAddressDataAdaptor> excelAddressDataAdaptorFactory)
            : base(dataService, excelDataConnectionFactory, documentEditorState, anchorPositionService)
        {
            // These four dependencies are checked here; the rest are passed on to the base
            // constructor.
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(tablesDocumentEditor, "tablesDocumentEditor").IsNotNull();
            Ensure.That(tagAnchorNamingService, "tagAnchorNamingService").IsNotNull();
            Ensure.That(excelAddressDataAdaptorFactory, "excelAddressDataAdaptorFactory").IsNotNull();

            _tagAnchorNamingService = tagAnchorNamingService;


            _excelAddressDataAdaptorFactory = excelAddressDataAdaptorFactory;

            _validationService = validationService;
            _tdevm = tablesDocumentEditor;
            _rows = new ObservableCollection<ExcelAddressMultiAdaptorRowViewModel>();

            // commands
            TestAdaptorsCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteTestAdaptorsCommand, CanExecuteTestAdaptorsCommand);

            // view model state
            IsBusy = false;
        }

        #endregion Initalisation

        #region Methods

        /// <summary>
        /// Clearing on a Document change means rows from the previous document never count as
        /// existing rows in the next LoadRows.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.PropertyName == "Document")
            {
                Rows.Clear();
            }
        }

        #region commands

        private bool CanExecuteTestAdaptorsCommand(object sender)
        {
            // The test command is enabled only when there is at least one row to test.
            return (Rows != null) && Rows.Count != 0;
        }

        internal void ExecuteTestAdaptorsCommand(object parameter)
        {
            // IsBusy is set on the dispatcher thread before the background work starts, so the
            // busy state shows at once.
            Dispatcher.Invoke(new Action(() => { IsBusy = true; }), DispatcherPriority.Send);
            // BeginInvoke runs BeginTestingAdaptors on a thread pool thread and calls
            // EndTestingAdaptors when it finishes, whether it succeeds or throws.
            new TestTheAdaptors(BeginTestingAdaptors).BeginInvoke(EndTestingAdaptors, null);
        }

        private delegate void TestTheAdaptors();

        /// <summary>
        /// Runs off the UI thread, but the whole validation is sent back to the dispatcher and this
        /// thread waits until it completes.
        /// </summary>
        private void BeginTestingAdaptors()
        {
            BusyMessage = AdaptorsExcelResources.ExcelTestingDefaultBusyMessage;
            System.Threading.Thread.Sleep(200);
            Dispatcher.Invoke(new Action(() =>
            {
                ValidateRows(Rows);
            }), DispatcherPriority.Send);
        }

        private void EndTestingAdaptors(IAsyncResult result)
        {
            // EndInvoke must be called on the same delegate instance to complete the asynchronous
            // call and rethrow any exception raised in BeginTestingAdaptors, which is logged here;
            // IsBusy is always cleared after that.
            try
            {
                // The AsyncResult carries the delegate instance that began the call, which is
                // needed to call EndInvoke on it.
                var delegateClass = ((AsyncResult)result).AsyncDelegate;
                ((TestTheAdaptors)delegateClass).EndInvoke(result);
            }
            catch (Exception ex)
            {
                Log.Error("Testing adaptors failed", ex);
            }
            finally
            {
                // Runs even after a logged failure, so the busy indicator cannot stay on.
                Dispatcher.Invoke(new Action(() => { IsBusy = false; }), DispatcherPriority.Send);
            }
        }

        private void ValidateRows(IEnumerable<ExcelAddressMultiAdaptorRowViewModel> rows)
        {
            // With no BackgroundWorker, none of the cancellation checks in the full overload ever
            // fire.
            ValidateRows(rows, null);
        }

        private void ValidateRows(IEnumerable<ExcelAddressMultiAdaptorRowViewModel> rows, BackgroundWorker bw)
        {
            // Grouping by connection means each workbook's sheet list is read once for all rows
            // that share it. For example, five rows over two connections give two groups, and the
            // busy message counts from 1 to 5 across both. Rows whose connection is null are
            // skipped, so their status is left unchanged.
            var rowsWithConnection = rows.GroupBy(item => item.Connection);

            var validatedRowCount = 0;
            var totalCount = rows.Count();

            foreach (var grouping in rowsWithConnection)
            {
                if (bw != null && bw.CancellationPending)
                {
                    return;
                }

                if (grouping.Key != null)
                {
                    var xls = grouping.Key.ExcelWorkbook;
                    var sheets = new List<string>();

                    var connectionValid = false;

                    if (xls != null)
                    {
                        // A workbook counts as a valid connection only when it has an active file
                        // name; otherwise every row in the group fails.
                        connectionValid = !string.IsNullOrEmpty(xls.ActiveFileName);

                        // FlexCel numbers sheets from 1, so the loop runs from 1 up to and
                        // including SheetCount.
                        for (var i = 1; i <= xls.SheetCount; i++)
                        {
                            if (bw != null && bw.CancellationPending)
                            {
                                IsLoading = false;
                                return;
                            }

                            // Names are stored in lower case so the comparison below ignores case.
                            sheets.Add(xls.GetSheetName(i).ToLower());
                        }
                    }

                    foreach (var row in grouping)
                    {
                        validatedRowCount++;
                        UpdateBusyMessage(validatedRowCount, totalCount);

                        if (bw != null && bw.CancellationPending)
                        {
                            IsLoading = false;
                            return;
                        }

                        if (xls != null)
                        {
                            // Each row's earlier results are reset before it is read again, so a
                            // row that now fails shows no stale value.
                            row.LastReadValue = string.Empty;
                            row.SheetNameValid = true;
                            row.CellAddressValid = true;
                            row.LastReadValueValid = true;
                            row.ConnectionValid = connectionValid;
                            row.Status = Common.Enums.DataAdaptorStatus.Unvalidated;
                            try
                            {
                                if (row.ConnectionValid)
                                {
                                    row.SheetNameValid = sheets.Any(sheet => sheet.ToLower() == row.SheetName.ToLower());
                                    if (row.SheetNameValid)
                                    {
                                        // The sheet must be made active before the adaptor reads a
                                        // cell from it.
                                        xls.ActiveSheetByName = row.SheetName;
                                        // Set to false before parsing; if TCellAddress throws on a
                                        // malformed address, the catch marks the row Fail and this
                                        // flag stays false.
                                        row.CellAddressValid = false;
                                        var address = new TCellAddress(row.CellAddress);
                                        row.CellAddressValid = true;
                                        if (row.CellAddressValid)
                                        {
                                            var excelAddressDataAdaptor = this._excelAddressDataAdaptorFactory();
                                            var fetchedValue = excelAddressDataAdaptor.GetCellAddressValue(xls, row.SheetName, row.CellAddress);
                                            var enumLabel = string.Empty;
                                            var enumValue = string.Empty;
                                            // Text and filing indicator cells are matched against
                                            // the element's enumeration members by label or by
                                            // value after trimming. For example, a cell holding "
                                            // Yes " matches a member labelled "Yes" and takes that
                                            // member's label and value. With no match, the
                                            // untrimmed cell text is used for both.
                                            if (row.DataType == Data.Enums.DataType.Text || row.DataType == Data.Enums.DataType.FilingIndicator)
                                            {
                                                TaxonomyData.EnumMember enumMember = TaxonomyData.EnumMember.Empty;
                                                if (!string.IsNullOrEmpty(fetchedValue))
                                                {
                                                    enumMember = (
                                                        from mem in _validationService.GetEnumerationMembers(row.DataObject.Type, row.TaxonomyId, row.ElementName, Document.IsDPMDocument)
                                                        where mem.Label == fetchedValue.Trim() || mem.Value == fetchedValue.Trim()
                                                        select mem).FirstOrDefault();
                                                }

                                                // FirstOrDefault gives null when nothing matches,
                                                // and a member without a value is treated the same
                                                // as no match.
                                                if (enumMember != null && enumMember.Value != null)
                                                {
                                                    enumLabel = enumMember.Label;
                                                    enumValue = enumMember.Value;
                                                }
                                                else
                                                {
                                                    enumLabel = fetchedValue;
                                                    enumValue = fetchedValue;
                                                }
                                            }
                                            else
                                            {
                                                // For other data types only the value is kept, and
                                                // the enumeration label stays empty.
                                                enumValue = fetchedValue;
                                            }

                                            // In non-DPM documents an empty numeric cell is read
                                            // as "0". This branch leaves LastReadEnumValue
                                            // unchanged.
                                            if (!Document.IsDPMDocument && row.DataType == Data.Enums.DataType.Numeric && string.IsNullOrEmpty(enumValue))
                                            {
                                                row.LastReadValue = "0";
                                            }
                                            else
                                            {
                                                row.LastReadEnumValue = enumLabel;
                                                row.LastReadValue = enumValue;
                                            }

                                            // The read value is converted to the document's format
                                            // culture before validation, and LastReadValueValid
                                            // follows the resulting status.
                                            row.Status = ValidateAndGetDataAdaptorStatus(DataService.GetFormatCultureBasedValue(Document.FormatCulture, row.DataObject.Type, row.LastReadValue),
                                                                                        row.DataObject.Type, row.Anchor);
                                            row.LastReadValueValid = row.Status != Common.Enums.DataAdaptorStatus.Fail;
                                        }
                                        else
                                        {
                                            row.Status = Common.Enums.DataAdaptorStatus.Fail;
                                        }
                                    }
                                    else
                                    {
                                        row.Status = Common.Enums.DataAdaptorStatus.Fail;
                                    }
                                }
                                else
                                {
                                    row.Status = Common.Enums.DataAdaptorStatus.Fail;
                                }
                            }
                            catch
                            {
                                row.Status = Common.Enums.DataAdaptorStatus.Fail;
                            }
                        }
                        else
                        {
                            // With no workbook on the connection, every row in the group fails.
                            row.Status = Common.Enums.DataAdaptorStatus.Fail;
                        }
                    }
                }
            }
        }

        private void UpdateBusyMessage(int numberOfRowsValidated, int totalNumberOfRowsToValidate)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.BusyMessage = String.Format(AdaptorsExcelResources.ExcelTestingAdaptorsBusyMessage,
                                                    numberOfRowsValidated,
                                                    totalNumberOfRowsToValidate);
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Fails unless the validation service accepts the value. The element name and taxonomy
        /// come from the anchor's first tag; an anchor with no tags is validated with empty strings
        /// for both.
        /// </summary>
        private Common.Enums.DataAdaptorStatus ValidateAndGetDataAdaptorStatus(string lastReadValue, string typeName, Data.ITagAnchor anchor)
        {
            // default to Invalid state
            var status = Common.Enums.DataAdaptorStatus.Fail;

            var tagId = anchor.Tags.FirstOrDefault();
            var elementName = string.Empty;
            var taxonomyId = string.Empty;
            if (tagId != null)
            {
                // Assumes the tag id resolves to an XBRL tag in the document, because its
                // properties are read directly.
                var xbrlTag = this.Document.XbrlTags.Find(tagId);
                elementName = xbrlTag.ElementName;
                taxonomyId = xbrlTag.TaxonomyId;
            }

            if (_validationService.ValidateValue(this.Document.FormatCulture, lastReadValue, typeName, elementName, taxonomyId, this.Document.IsDPMDocument).IsValid)
            {
                status = Common.Enums.DataAdaptorStatus.Pass;
            }

            return status;
        }

        public override void LoadRows(CancellationToken ct)
        {
            Log.InfoFormat("Entering LoadRows()");

            // A call made while a load is already running returns straight away.
            if (IsLoading)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            if (Document != null && !IsLoading)
            {
                IsLoading = true;
                try
                {

                IList<Interfaces.ITableDataCellItem> tableCells = new List<Interfaces.ITableDataCellItem>();

                var anchorList = new List<string>();
                // Non-DPM documents take the anchors of the current segment. DPM documents take
                // the anchors of the selected table's cells. With neither, the list stays empty.
                if (!Document.IsDPMDocument)
                {
                    anchorList = Document.TagAnchors
                                         .GetAnchorsByDocumentSegmentId(Document.CurrentSegment.SegmentId)
                                         .Select(a => a.Id)
                                         .ToList();
                }
                else if (_tdevm.SelectedTable != null)
                {
                    anchorList = _tdevm.SelectedTable.Cells.Select(c => c.TagIdRef).ToList();
                    // Cells are sorted by X and then Y. They are used later to find each anchor's
                    // data type and table position.
                    tableCells = _tdevm.SelectedTable.Cells.OrderBy(c => c.CellData.X).ThenBy(c => c.CellData.Y).ToList();
                }

                // Only anchors whose adaptor type matches this view model's AdaptorType are
                // loaded.
                var allTagContainers = Document.TagAnchors.GetAnchorsByAdaptorType(this.AdaptorType, anchorList);

                // Existing ids are captured before the grid is cleared, so rows that are already
                // loaded keep their view models and are not rebuilt.
                var existingRowTagIds = Rows.Select(row => row.Anchor.Id).ToList();

                var tempCopyOfRows = Rows.ToList(); // create a copy of rows currently in grid
                // The grid stays empty while rows are rebuilt in the copy, and the sorted result
                // replaces Rows at the end.
                Rows.Clear(); // clear the grid

                var newRows = new List<ExcelAddressMultiAdaptorRowViewModel>();

                foreach (var anchor in allTagContainers)
                {
                    // On cancellation the method returns with the grid still cleared.
                    if (ct.IsCancellationRequested)
                    {
                        IsLoading = false;
                        return;
                    }

                    //If the container hasn't changed don't add it again
                    if (existingRowTagIds.Contains(anchor.Id) || anchor.Data == null)
                    {
                        continue;
                    }

                    Data.Enums.DataType dataType = default(Data.Enums.DataType);
                    string taxonomyId = string.Empty;
                    string elementName = string.Empty;

                    // table cells may have a different taxonomy element from that
                    //  which has been assigned to the table
                    if (Document.IsDPMDocument)
                    {
                        // In DPM documents the data type, element and taxonomy come from the
                        // anchor's first XBRL tag, and only when a table cell refers to the
                        // anchor.
                        var cell = tableCells.FirstOrDefault(cel => cel.Anchor.Id == anchor.Id);

                        // If no table cell matches the anchor, or the cell has no tag, dataType,
                        // elementName and taxonomyId keep their defaults.
                        if (cell != null && anchor.Tags.Any())
                        {
                            var xbrlTag = this.Document.XbrlTags.Find(anchor.Tags.First());
                            dataType = xbrlTag.DataType;
                            elementName = xbrlTag.ElementName;
                            taxonomyId = xbrlTag.TaxonomyId;
                        }
                    }
                    else
                    {
                        // Non-DPM rows get their data type from the data object's type name alone;
                        // the element name and taxonomy stay empty.
                        dataType = _validationService.GetTagDataType(anchor.Data.Type, string.Empty);
                    }

                    // Each row receives this view model as its parent.
                    var rowModel = new ExcelAddressMultiAdaptorRowViewModel(this)
                    {
                        DataObject = anchor.Data,
                        Anchor = anchor,
                        DataType = dataType,
                        TaxonomyId = taxonomyId,
                        ElementName = elementName
                    };

                    // tableCells is filled only for DPM documents with a selected table. In that
                    // case every loaded anchor must have a cell whose TagIdRef matches it,
                    // otherwise First throws.
                    if (tableCells.Any())
                    {
                        var tableCell = tableCells.First(cell => cell.TagIdRef == anchor.Id);
                        rowModel.TablePosition = tableCell.Position;
                    }

                    tempCopyOfRows.Add(rowModel);
                    newRows.Add(rowModel);
                }

                // now remove any that have been deleted (orphans)
                tempCopyOfRows.Where(row => row != null && !allTagContainers.ToList().Contains(row.Anchor)).ToList().ForEach(deletedTagRow =>
                {
                    // This return only leaves the lambda for the current row, so the ForEach
                    // carries on with the other rows.
                    if (ct.IsCancellationRequested)
                    {
                        IsLoading = false;
                        return;
                    }

                    // Removing while iterating is possible because ToList above took a snapshot of
                    // the rows to delete.
                    tempCopyOfRows.Remove(deletedTagRow);
                });

                // Index and short name are worked out again for every remaining row, old and new,
                // because positions may have changed since the last load.
                foreach (var autoResetRow in tempCopyOfRows)
                {
                    if (ct.IsCancellationRequested)
                    {
                        IsLoading = false;
                        return;
                    }

                    // DPM rows take their position from the table cell that refers to the anchor;
                    // other rows take it from the tag anchor itself.
                    autoResetRow.AnchorIndex = Document.IsDPMDocument ? Document.TableCells.GetCellByAnchorRef(autoResetRow.Anchor.Id).Position : Document.TagAnchors.Find(autoResetRow.Anchor.Id).Position;
                    autoResetRow.ContainerName = this._tagAnchorNamingService.GetTagAnchorShortName(autoResetRow.Anchor, Document);
                }

                // check cancellation token
                if (ct.IsCancellationRequested)
                {
                    IsLoading = false;
                    return;
                }

                // Assigning a new collection raises the Rows change notification, and the rows
                // come out sorted by AnchorIndex.
                Rows = new ObservableCollection<ExcelAddressMultiAdaptorRowViewModel>(
                  from row
                    in tempCopyOfRows
                  orderby row.AnchorIndex
                  select row);
                }
                finally
                {
                    // IsLoading is cleared on every exit from the try, including cancellation and
                    // exceptions.
                    IsLoading = false;
                }
            }
            else
            {
                // Without a document the grid is emptied; IsLoading is still cleared afterwards.
                Rows.Clear();
            }

            // The grid is rebound on the dispatcher thread even after a cancelled load, so it
            // shows the current Rows.
            Dispatcher.Invoke(new Action(() =>
            {
                // rebind grid as we have to recreate rows from document (bindings don't pickup the change)
                if (Grid != null)
                {
                    Grid.Rebind();
                }
            }), DispatcherPriority.Send);

            IsLoading = false;

            stopWatch.Stop();
            Log.DebugFormat("LoadRows() completed in {0}ms", stopWatch.ElapsedMilliseconds);
            Log.InfoFormat("Exiting LoadRows()");
        }

        #endregion commands

        #endregion Methods

        #region Properties

        /// <summary>
        /// This full type name is the key LoadRows uses to select the anchors that belong to this
        /// adaptor.
        /// </summary>
        public override string AdaptorType
        {
            get
            {
                return typeof(Excel.Adaptors.ExcelAddressDataAdaptor).FullName;
            }
        }

        public override Common.GridViewExportSource ExportSource
        {
            get
            {
                return Common.GridViewExportSource.ExcelAddress;
            }
        }

        /// <summary>
        /// Clear and Add change the existing collection in place; only assigning a new collection
        /// raises the Rows notification.
        /// </summary>
        public ObservableCollection<ExcelAddressMultiAdaptorRowViewModel> Rows
        {
            get
            {
                return _rows;
            }
            set
            {
                _rows = value;
                OnPropertyChanged("Rows");
            }
        }

        #endregion Properties

    }
}
