/*
 * Builds the grid columns and rows for a table of document tag anchors bound to one data adaptor
 * connection, then fetches and validates each row's value through that connection. Initialise runs
 * GenerateColumns and then LoadRows. LoadRows gathers the anchors of the current segment, or of
 * the selected table's cells in DPM documents, and keeps them in Rows sorted by anchor position.
 * ValidateRows clones each row's data object, maps it through the parent, reads the cell data and
 * sets the row's last read value and status. UI work goes through the dispatcher, and the
 * connection fingerprint captured when columns are built is what IsConnectionChanged later
 * compares against.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using Common.Enums;
using Common.ViewModelInfrastructure;
using Data;
using global::Data.Enums;
using Data.Interfaces;
using HFM.Controls;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Properties;
using Services.Contracts;
using Services.Presentation.Contracts;
using TaxonomyData;
using EnsureThat;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Linq.Expressions;
using System.Windows.Media;
using HFM.DataConnections;
using Common.Converters;
using System.Windows.Controls;
using System.Windows.Data;
using Common.Testing;
using System.Windows;
using System.Windows.Threading;
using Services.Contracts.Validation;
using System.Collections.Generic;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace HFM
{
    /// <summary>
    /// View model for one connection's table inside the parent multi-adaptor view. Document, export
    /// source, cell-text use, connections and dirty-state events all come from the parent. This
    /// class owns only the row and column collections and the fingerprint captured when the columns
    /// were last built.
    /// </summary>
    public class MultiAdaptorConfigurationTableViewModel : ViewModel, IDocumentEditorStateAware
    {
        #region "Member Variables"
        /// <summary>
        /// Supplies tag data types for non-DPM rows, value validation in
        /// ValidateAndGetDataAdaptorStatus and enumeration members in SetDataAdaptorFetchedValue.
        /// </summary>
        private readonly IValidationService _validationService;

        /// <summary>
        /// Source of the document, adaptor type, view, grid, connections and busy messages, and the
        /// target of AreRowsExcluded and dirty notifications.
        /// </summary>
        private readonly MultiAdaptorConfigurationViewModel _parent;
        /// <summary>
        /// In DPM documents its SelectedTable supplies the anchor ids and table cells that LoadRows
        /// works from.
        /// </summary>
        private readonly ITablesDocumentEditor _tdevm;
        /// <summary>
        /// ValidateRows passes each row's data object through its Clone and hands the result, not
        /// row.DataObject itself, to the parent's mapping.
        /// </summary>
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        /// <summary>
        /// Produces the short name that LoadRows stores in each row's ContainerName.
        /// </summary>
        readonly ITagAnchorNamingService _tagAnchorNamingService;
        /// <summary>
        /// Fingerprint of the connection at the time GenerateColumns last built columns. It stays
        /// null until that happens, so before then IsConnectionChanged treats any non-null
        /// fingerprint as a change.
        /// </summary>
        private string _tableFingerPrint;
        /// <summary>
        /// Non-null after construction. Its ConnectionState decides whether rows are kept, and its
        /// UniqueId filters anchors when fingerprint checking is on.
        /// </summary>
        private readonly HFMConnectionBase _connection;
        /// <summary>
        /// Starts as an empty collection in the constructor. LoadRows clears it and then swaps in a
        /// new sorted collection through the Rows setter.
        /// </summary>
        private ObservableCollection<MultiAdaptorConfigurationRowViewModel> _rows;
        /// <summary>
        /// Created lazily by the Columns getter or by ClearColumnsAndItsProperties. GenerateColumns
        /// appends to it directly, so it must exist before that append runs.
        /// </summary>
        private ObservableCollection<GridViewColumn> _columns;
        private Visibility _isVisible;
        #endregion

        #region "Properties"
        public GridViewExportSource ExportSource
        {
            get
            {
                return _parent.ExportSource;
            }
        }

        /// <summary>
        /// Read both when columns are built and when a row's selected cell-text item is validated.
        /// It decides whether the cell-text combo column exists.
        /// </summary>
        public bool UsesCellText
        {
            get
            {
                return _parent.DoesAdaptorUsesCellText();
            }
        }

        public HFMConnectionBase Connection
        {
            get
            {
                return _connection;
            }
        }

        public global::Data.IRatDocument Document
        {
            get
            {
                return _parent.Document;
            }
        }

        /// <summary>
        /// The setter raises a change notification so the bound grid picks up the new collection
        /// object when LoadRows replaces it.
        /// </summary>
        public ObservableCollection<MultiAdaptorConfigurationRowViewModel> Rows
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

        /// <summary>
        /// Creates the collection on first read, so bindings never get null even before
        /// GenerateColumns runs.
        /// </summary>
        public ObservableCollection<GridViewColumn> Columns
        {
            get
            {
                if (_columns == null) _columns = new ObservableCollection<GridViewColumn>();
                return _columns;
            }
        }

        /// <summary>
        /// Set once from the showTable argument in the constructor, and settable later.
        /// </summary>
        public Visibility IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public IDocumentEditorState DocumentEditorState { get; }

        #endregion

        #region "Constructor"

        /// <summary>
        /// Every reference argument is checked with EnsureThat, which throws on null. After
        /// construction the fields can be used without null checks.
        /// </summary>
        public MultiAdaptorConfigurationTableViewModel(IDocumentEditorState documentEditorState, HFMConnectionBase conn,
            MultiAdaptorConfigurationViewModel parent, IValidationService validationService,
            ITablesDocumentEditor tdevm, bool showTable, IGenericDataObjectFactory genericDataObjectFactory,
            ITagAnchorNamingService tagAnchorNamingService)
        {
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
            Ensure.That(conn, "conn").IsNotNull();
            Ensure.That(parent, "parent").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(tdevm, "tdevm").IsNotNull();
            Ensure.That(genericDataObjectFactory, "genericDataObjectFactory").IsNotNull();
            Ensure.That(tagAnchorNamingService, "tagAnchorNamingService").IsNotNull();

            DocumentEditorState = documentEditorState;

            _tdevm = tdevm;
            _genericDataObjectFactory = genericDataObjectFactory;
            _tagAnchorNamingService = tagAnchorNamingService;
            _connection = conn;
            _parent = parent;
            _validationService = validationService;

            // showTable maps to Visible when true and to Collapsed otherwise.
            IsVisible = showTable ? Visibility.Visible : Visibility.Collapsed;
            // An empty collection is set here because LoadRows reads Rows before it replaces it.
            Rows = new ObservableCollection<MultiAdaptorConfigurationRowViewModel>();
        }
        #endregion
        #region "Methods"

        /// <summary>
        /// Columns are built first. LoadRows also builds them inside its dispatcher call if none
        /// exist, so calling it alone still produces columns.
        /// </summary>
        public void Initialise()
        {
            GenerateColumns();
            LoadRows();
        }

        /// <summary>
        /// Rebuilds Rows from the document's anchors while keeping existing row objects, and their
        /// state, for anchors that still qualify. Rows are dropped when their anchor no longer
        /// qualifies or the application is not open. The parent's AreRowsExcluded flag is updated
        /// on the way.
        /// </summary>
        public void LoadRows()
        {
            // Runs the full load only when the connection does not check fingerprints or its
            // fingerprint check passes. Otherwise the else branch empties the table.
            if ((Connection.IsCheckFingerPrint() == false) || (Connection.DoesConfigFingerPrintMatched(Connection.FingerPrint)))
            {
                var tableDataCells = new List<ITableDataCellItem>();
                var anchorIds = new List<string>();
                IEnumerable<ITagAnchor> tagContainers;

                // In a non-DPM document the anchors of the current segment are used.
                // tableDataCells stays empty, so rows get no TablePosition.
                if (Document.IsDPMDocument == false)
                {
                    anchorIds =
                        Document.TagAnchors.GetAnchorsByDocumentSegmentId(Document.CurrentSegment.SegmentId)
                            .Select(a => a.Id)
                            .ToList();
                }
                else
                {
                    // In a DPM document without a selected table, anchorIds and tableDataCells
                    // both stay empty.
                    if (_tdevm.SelectedTable != null)
                    {
                        anchorIds =
                            _tdevm.SelectedTable.Cells.Select(c => c.TagIdRef).ToList();

                        // The cells are kept, ordered by X and then Y, to look up each new row's
                        // data type and table position below.
                        tableDataCells =
                            _tdevm.SelectedTable.Cells.OrderBy(c => c.CellData.X)
                                .ThenBy(c => c.CellData.Y)
                                .ToList();
                    }
                }

                // Ids already shown. Anchors outside this list become new rows, while the rest
                // keep their existing row objects.
                var listOfAnchorsFromRows = Rows.Select(row => row.AnchorId).ToList();


                // The snapshot is the working set from here on. Rows itself is emptied and
                // replaced with a new collection at the end.
                var tempCopyOfRows = Rows.ToList();
                Rows.Clear();

                // Without an open application no existing row survives. Because new rows are only
                // added when the application is open, the table ends up empty.
                if (_connection.ConnectionState != HFMConnectionState.ApplicationOpen)
                    tempCopyOfRows.Clear();

                // With fingerprint checking on, only anchors whose configuration has a
                // ConnectionId entry equal to this connection's UniqueId belong to this table. The
                // ContainsKey test leaves out anchors that have no such entry.
                if (Connection.IsCheckFingerPrint())
                {
                    tagContainers = _parent.Document.TagAnchors.GetAnchorsByAdaptorType(_parent.AdaptorType, anchorIds)
                        .Where(anchor => anchor.Data.Configuration.ContainsKey("ConnectionId")
                        && anchor.Data.Configuration["ConnectionId"] == _connection.UniqueId)
                        .ToList();
                }
                else
                    tagContainers = _parent.Document.TagAnchors.GetAnchorsByAdaptorType(_parent.AdaptorType, anchorIds).ToList();


                // Anchors that have no row yet. ToList fixes the set before rows are created.
                var newRowsAnchors = tagContainers.Where(anc => !listOfAnchorsFromRows.Contains(anc.Id)).ToList();

                var newRows = new List<MultiAdaptorConfigurationRowViewModel>();

                foreach (var anchor in newRowsAnchors)
                {
                    // Anchors without a data object never get a row. In the non-fingerprint path
                    // this makes the counts at the end differ, so AreRowsExcluded becomes true.
                    if (anchor.Data == null)
                        continue;

                    // Defaults used when a DPM anchor has no matching cell or no tags. The row is
                    // then treated as text with an empty taxonomy id and element name.
                    var dataType = DataType.Text;
                    var taxoId = string.Empty;
                    var elementName = string.Empty;

                    if (_parent.Document.IsDPMDocument == true)
                    {
                        // Matches on the cell's anchor id. Type details are taken only when such a
                        // cell exists and the anchor has at least one tag.
                        var cell = tableDataCells.FirstOrDefault(cel => cel.Anchor.Id == anchor.Id);

                        if (cell != null && anchor.Tags.Any())
                        {
                            // The first tag of the anchor is looked up in the document's XBRL
                            // tags. Its data type, element name and taxonomy id describe the row
                            // for later validation and enumeration lookup.
                            var xbrlTag = _parent.Document.XbrlTags.Find(anchor.Tags.First());
                            dataType = xbrlTag.DataType;
                            elementName = xbrlTag.ElementName;
                            taxoId = xbrlTag.TaxonomyId;
                        }
                    }
                    else
                    {
                        // Non-DPM rows derive their data type from the data object's type alone.
                        // Taxonomy id and element name stay empty.
                        dataType = _validationService.GetTagDataType(anchor.Data.Type, string.Empty);
                    }

                    var newRow = new MultiAdaptorConfigurationRowViewModel(this)
                    {
                        DataObject = anchor.Data,
                        Anchor = anchor,
                        DataType = dataType,
                        TaxonomyId = taxoId,
                        ElementName = elementName
                    };

                    // Initialised here, before TablePosition is set. Because the row is recorded
                    // in newRows, the loop below does not initialise it again.
                    newRow.Initialise();

                    // tableDataCells is non-empty only for a DPM document with a selected table.
                    // First requires a cell whose TagIdRef equals the anchor id, and the anchor
                    // ids were drawn from these same cells' TagIdRef values.
                    if (tableDataCells.Any())
                    {
                        var cell = tableDataCells.First(c => c.TagIdRef == anchor.Id);
                        newRow.TablePosition = cell.Position;
                    }

                    // New rows are kept only while the application is open. newRows records which
                    // rows were initialised in this pass.
                    if (_connection != null && _connection.ConnectionState == HFMConnectionState.ApplicationOpen)
                    {
                        tempCopyOfRows.Add(newRow);
                        newRows.Add(newRow);
                    }
                }

                //Remove the rows which are already available but deleted from DPM table
                tempCopyOfRows.Where(row => row != null && (!tagContainers.ToList().Contains(row.Anchor) || _connection.ConnectionState != HFMConnectionState.ApplicationOpen)).ToList().ForEach(deletedTagRow =>
                {
                    // Removes kept rows whose anchor no longer qualifies, and every row when the
                    // application is not open. ToList runs before ForEach so the list is not
                    // changed while Where is still enumerating it.
                    tempCopyOfRows.Remove(deletedTagRow);
                });



                foreach (var anRow in tempCopyOfRows)
                {
                    // AnchorIndex drives the final sort. DPM rows use their table cell's position
                    // and other rows use the anchor's position; for example, positions 3, 1, 2 are
                    // shown in the order 1, 2, 3.
                    anRow.AnchorIndex = Document.IsDPMDocument
                        ? Document.TableCells.GetCellByAnchorRef(anRow.Anchor.Id).Position
                        : Document.TagAnchors.Find(anRow.Anchor.Id).Position;
                    // The name is refreshed for every kept row, so renamed anchors show their
                    // current short name.
                    anRow.ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(anRow.Anchor, Document);

                    // Rows carried over from the previous load are re-initialised and reloaded
                    // from their data object configuration. Rows created in this pass were already
                    // initialised above.
                    if (!newRows.Contains(anRow))
                    {
                        anRow.Initialise();
                        anRow.RefreshMembersFromTheDataObjectConfiguration();
                    }
                }

                // With fingerprint checking, rows count as excluded exactly when the application
                // is not open, and the table is then emptied.
                if (Connection.IsCheckFingerPrint())
                {
                    _parent.AreRowsExcluded = _connection.ConnectionState == HFMConnectionState.ApplicationOpen ? false : true;

                    if(_parent.AreRowsExcluded == true)
                    tempCopyOfRows.Clear();
                }
                else
                    _parent.AreRowsExcluded = tempCopyOfRows.Count == tagContainers.Count() ? false : true;



                // The final swap runs on the dispatcher. Columns are built here if they do not
                // exist yet, then Rows is replaced with a collection ordered by AnchorIndex, which
                // raises the change notification.
                Dispatcher.Invoke(
                    () =>
                    {
                        if (_columns == null || _columns.Count == 0)
                            GenerateColumns();

                        Rows =
                            new ObservableCollection<MultiAdaptorConfigurationRowViewModel>(
                                tempCopyOfRows.OrderBy(row => row.AnchorIndex));
                    });
            }
            else
            {
                // When the fingerprint check fails, the table is emptied. A new collection is set
                // only if rows exist, which avoids a needless change notification.
                if (Rows.Count > 0)
                    Rows = new ObservableCollection<MultiAdaptorConfigurationRowViewModel>();

                _parent.AreRowsExcluded = _connection.ConnectionState == HFMConnectionState.ApplicationOpen ? false : true;
            }
        }

        /// <summary>
        /// Decides Pass or Fail for a row whose value has been read. Enumerations are validated on
        /// the raw value and other types on the formatted value, against the document's culture,
        /// the data object type, the element name and the taxonomy id.
        /// </summary>
        private DataAdaptorStatus ValidateAndGetDataAdaptorStatus(MultiAdaptorConfigurationRowViewModel row)
        {
            // current value
            var unformattedValue = row.LastReadValue;
            var dataModelType = row.DataObject.Type;
            // Used to tell an empty reading apart from a value that could not be formatted.
            var valueIsEmpty = string.IsNullOrEmpty(unformattedValue);
            var formattedValue = row.LastReadValueFormatted;

            // validate
            var result = _validationService.ValidateValue(Document.FormatCulture,
                ((row.DataType == DataType.Enumeration) || (row.DataType == DataType.Enumeration))
                    ? unformattedValue
                    : formattedValue, dataModelType, row.ElementName, row.TaxonomyId, Document.IsDPMDocument);

            // A non-empty raw value whose formatted form is empty fails regardless of the
            // validation result. For example, raw "abc" with formatted "" gives Fail.
            if ((string.IsNullOrEmpty(formattedValue)) && (!valueIsEmpty))
            {
                return DataAdaptorStatus.Fail;
            }

            if (!result.IsValid)
            {
                return DataAdaptorStatus.Fail;
            }

            return DataAdaptorStatus.Pass;
        }

        /// <summary>
        /// rows is enumerated twice, once to count and once to loop. The count feeds the parent's
        /// busy message, for example row 3 of 10.
        /// </summary>
        private void ValidateRows(IEnumerable<MultiAdaptorConfigurationRowViewModel> rows)
        {
            int rowNum = 0;
            var rowCount = rows.Count();

            foreach (var row in rows)
            {
                rowNum++;

                _parent.UpdateBusyMessage(rowNum, rowCount);

                // no current error for this row so try get value
                row.Status = DataAdaptorStatus.Unvalidated;
                row.SetAllOtherDimensionsSelectedDynamicMembersInvalid();
                row.LastReadValueValid = false;

                try
                {
                    // Runs inside the try, so a failure while checking dimension members also
                    // marks just this row as failed.
                    row.SetAllDimensionsMembersValidOrInvalid();

                    //generate generic data object from configuration provided
                    IGenericDataObject dataObj = _genericDataObjectFactory.Clone(row.DataObject);

                    // The parent maps the cloned object for this document and the row's selected
                    // connection. The result is what gets queried.
                    dataObj = _parent.GetMappedValueDataObjects(dataObj, Document,row.SelectedConnection);

                    if (row.SelectedConnection != null)
                    {
                        // The connection returns either a ValueItem or a cell-text result, and
                        // SetDataAdaptorFetchedValue handles both.
                        var cellData = row.SelectedConnection.GetCellData(dataObj);
                        SetDataAdaptorFetchedValue(row, cellData);
                    }
                    else
                        row.Status = row.Status = DataAdaptorStatus.Fail;

                }
                catch
                {
                    // Any exception marks only this row as failed, and the loop carries on with
                    // the next row.
                    row.Status = row.Status = DataAdaptorStatus.Fail;
                }
            }
        }

        /// <summary>
        /// Turns fetched cell data into the row's LastReadValue and LastReadEnumValue, then sets
        /// the row's status. Null cell data is treated as an empty value.
        /// </summary>
        private void SetDataAdaptorFetchedValue(MultiAdaptorConfigurationRowViewModel row, object cellData)
        {
            string fetchedValue = string.Empty;

            if (cellData != null)
            {
                // An exact ValueItem type gives its formatted value. Any other object is read as
                // an HfmPovResult, whose selected cell-text item's value is used.
                if (cellData.GetType() == typeof(ValueItem))
                {
                    fetchedValue = (cellData as ValueItem).FormattedValue;
                }
                else
                {
                    var hFMPovResult = cellData as HfmPovResult;
                    var selectedCellTextValue = UpdateCellTextItemsAndGetSelectedCellTextValue(hFMPovResult, row, row.SelectedCellTextItem);

                    fetchedValue = selectedCellTextValue.ActualValue;
                }
            }

            var enumDisplayValue = string.Empty;
            var enumActualValue = string.Empty;

            // For enumerations the trimmed value is matched against member labels and values. On a
            // match the label is displayed and the member value is stored; for example, " Yes "
            // matching label "Yes" with value "Y" gives display "Yes" and stored "Y".
            if ((row.DataType == DataType.Enumeration) || (row.DataType == DataType.Enumeration))
            {
                var enumMember = EnumMember.Empty;

                if (!string.IsNullOrEmpty(fetchedValue))
                {
                    enumMember =
                      _validationService.GetEnumerationMembers(
                          row.DataObject.Type, row.TaxonomyId, row.ElementName, Document.IsDPMDocument).Where(mem =>
                             mem.Label == fetchedValue.Trim() ||
                             mem.Value == fetchedValue.Trim()).FirstOrDefault();
                   
                  
                }

                    // Without a match, or with a member whose Value is null, the fetched text is
                    // used for both display and stored value.
                    if (enumMember != null && enumMember.Value != null)
                    {
                        enumDisplayValue = enumMember.Label;
                        enumActualValue = enumMember.Value;
                    }
                    else
                    {
                        enumDisplayValue = fetchedValue;
                        enumActualValue = fetchedValue;
                    }
            }
            else
            {
                // For other types the display value stays empty, so LastReadEnumValue is cleared
                // below.
                enumActualValue = fetchedValue;
            }

            // for non dpm set to zero
            if (!Document.IsDPMDocument && row.DataType == DataType.Numeric && string.IsNullOrEmpty(enumActualValue))
            {
                // In this branch LastReadEnumValue keeps whatever it held before.
                row.LastReadValue = "0";
            }
            else
            {
                row.LastReadEnumValue = enumDisplayValue;
                row.LastReadValue = enumActualValue;
            }

            // The row's cell-text selection is checked before the status is decided, because
            // status depends on it.
            row.SelectedCellTextItemValidOrInvalid(UsesCellText);

            //all combination dimension value valid, set the row state as valid
            if (row.AreAllDimensionMembersValid() && row.SelectedCellTextItemValid)
            {
                // A full value validation runs only when every dimension member and the cell-text
                // selection are valid. LastReadValueValid then mirrors the outcome: false on Fail
                // and true otherwise.
                row.Status = ValidateAndGetDataAdaptorStatus(row);
                row.LastReadValueValid = (row.Status == DataAdaptorStatus.Fail) ?
                         false : true;
         }
            else
                row.Status = DataAdaptorStatus.Fail;
        }

        /// <summary>
        /// Copies the values of a cell-text result into the row's cell-text items and returns the
        /// value of the selected item. It expects CellTextItems to hold an IsDefault item and
        /// selectedCellTextItem to be non-null, since both are dereferenced without checks.
        /// </summary>
        private ValueItem UpdateCellTextItemsAndGetSelectedCellTextValue(HfmPovResult cellTextResult, MultiAdaptorConfigurationRowViewModel row, CellTextInfo selectedCellTextItem)
        {
            var selectedCellTextValue = new ValueItem();

            var cellTextItem = row.CellTextItems.Where(itm => itm.IsDefault).FirstOrDefault();
            // The default item always carries the plain cell value.
            cellTextItem.Value = cellTextResult.Value.ActualValue;

            foreach (var cellText in cellTextResult.CellTexts)
            {
                // Cell texts with no item of the same name are ignored. If the selected name is
                // not returned, the result keeps the empty ValueItem created above.
                var item = (row.CellTextItems.Where(cell => cell.Name == cellText.Name).FirstOrDefault());
                if (item != null)
                {
                    item.Value = cellText.Value;
                    if (selectedCellTextItem.Name == item.Name)
                        selectedCellTextValue.ActualValue = cellText.Value;
                }
            }

            // When the default item is selected, the result's own value object is returned instead
            // of the partly filled one.
            if (selectedCellTextItem.IsDefault)
                selectedCellTextValue = cellTextResult.Value;

            return selectedCellTextValue;
        }

        /// <summary>
        /// Rebuilds _columns when the view exists and the fingerprint check passes or is off. The
        /// columns are created in one dispatcher call and added in a second at Send priority, in a
        /// fixed order that differs from the order they are built.
        /// </summary>
        private void GenerateColumns()
        {
            bool areColumnsGenerated = true;

            if ((Connection.IsCheckFingerPrint() == true) && (Connection.DoesConfigFingerPrintMatched(Connection.FingerPrint) == false)) {

                areColumnsGenerated = false;
            }

            // Old columns are detached before the new set is built. The fingerprint is captured
            // here for IsConnectionChanged to compare against.
            if ((_parent.View != null) && (areColumnsGenerated== true ))
            {
                ClearColumnsAndItsProperties();
                _tableFingerPrint = _connection.FingerPrint;

                GridViewDataColumn statusColumn = null;
                GridViewDataColumn positionColumn = null;
                GridViewDataColumn containerNameColumn = null;
                GridViewComboBoxColumn connectionColumn = null;
                GridViewDataColumn lastReadValueColumn = null;
                GridViewDataColumn sourceValueColumn = null;
                GridViewDataColumn accountColumn = null;
                GridViewDataColumn entityColumn = null;
                GridViewDataColumn yearColumn = null;
                GridViewDataColumn viewColumn = null;
                GridViewDataColumn valueColumn = null;
                GridViewDataColumn scenarioColumn = null;
                GridViewDataColumn icpColumn = null;
                GridViewDataColumn periodColumn = null;
                GridViewComboBoxColumn cellTextsColumn = null;

                var customDimensionColumns = new List<GridViewDataColumn>();

                Dispatcher.Invoke(() =>
                {

                    #region "Status"
                    // Displays DataObject.AdaptorStatus as an image, while sorting, grouping and
                    // filtering go through the row's Status property.
                    var status = new GridViewDataColumn()
                    {
                        UniqueName = "Status",
                        DataMemberBinding = new System.Windows.Data.Binding("DataObject.AdaptorStatus"),
                        Header = Resources.HFMMultiAdaptorConfigurationViewGridViewStatusColumn,
                        SortMemberPath = "Status",
                        GroupMemberPath = "Status",
                        FilterMemberPath = "Status",
                        IsSortable = true,
                        IsGroupable = true,
                        IsReadOnly = true,
                        DataType = typeof(DataAdaptorStatus),
                        Width = new GridViewLength(25),
                        CellTemplate = GetCellTemplateForImage("DataObject.AdaptorStatus")
                    };
                    statusColumn = status;
                    #endregion
                    #region "Position"
                    var position = new GridViewDataColumn()
                    {
                        UniqueName = "Position",
                        DataMemberBinding = new System.Windows.Data.Binding(path: "Position"),
                        Header = Resources.HFMMultiAdaptorConfigurationViewPositionColumn,
                        SortMemberPath = "Position",
                        GroupMemberPath = "Position",
                        FilterMemberPath = "Position",
                        IsFilterable = true,
                        IsSortable = true,
                        IsGroupable = true,
                        DataType = typeof(string),
                        IsReadOnly = true
                    };
                    positionColumn = position;
                    #endregion
                    #region "Name"
                    var containerName = new GridViewDataColumn()
                    {
                        UniqueName = "ContainerName",
                        DataMemberBinding = new System.Windows.Data.Binding(path: "ContainerName"),
                        Header = Resources.HFMMultiAdaptorConfigurationViewGridViewNAmeColumn,
                        DataType = typeof(string),
                        SortMemberPath = "ContainerName",
                        GroupMemberPath = "ContainerName",
                        FilterMemberPath = "ContainerName",
                        IsFilterable = true,
                        IsSortable = true,
                        IsGroupable = true,
                        IsReadOnly = true,

                    };
                    containerNameColumn = containerName;
                    #endregion
                    #region "Connection"
                    // The connection combo column exists only when the connection's exact type is
                    // HFMDataConnection, so subclasses do not get it. The same test guards the add
                    // below.
                    if (Connection.GetType() == typeof(HFMDataConnection))
                    {
                        string uniqueName = "Connection";
                        var connection = new GridViewComboBoxColumn()
                        {
                            UniqueName = uniqueName,
                            DataMemberBinding = new System.Windows.Data.Binding("SelectedConnection")
                            { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = uniqueName,
                            DataType = typeof(HFMConnectionBase),
                            DisplayMemberPath = "Name",
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            ItemsSourceBinding =
                                new System.Windows.Data.Binding("Connections")
                                { Mode = System.Windows.Data.BindingMode.OneWay },
                            CellStyleSelector = GetCellStyleSelector("Connection")
                        };
                        connectionColumn = connection;
                    }
                    #endregion
                    #region "Account"
                    {
                        var columnConfigName = "AccountPath";
                        string pathName = "Account";
                        var account = new GridViewDataColumn()
                        {
                            UniqueName = columnConfigName,
                            DataMemberBinding = new System.Windows.Data.Binding(columnConfigName) { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = pathName,
                            DataType = typeof(CustomHFMAccountCacheItem),
                            FilterMemberPath = string.Format("{0}DisplayText", columnConfigName),
                            FilterMemberType = typeof(string),
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            CellTemplate = GetCellTemplate(columnConfigName),
                            CellEditTemplate = GetCellEditTemplate(columnConfigName),
                            CellStyleSelector = GetCellStyleSelector(columnConfigName)
                        };
                        accountColumn = account;
                    }
                    #endregion
                    #region "Custom Dimension"
                    // One column per custom dimension. The key of each pair is the header, and the
                    // value together with the connection's mappings gives the row property name.
                    foreach (var dimItm in Connection.GetCustomDimensionNamesAndUniqueNames())
                    {
                        var columnConfigName = HFMHelper.GetPathConfigKey(HFMDimensionType.Custom, dimItm.Value, Connection.CustomDimensionMappings);
                        var pathName = dimItm.Key;

                        var customDimension = new GridViewDataColumn()
                        {
                            UniqueName = columnConfigName,
                            DataMemberBinding = new System.Windows.Data.Binding(columnConfigName) { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = pathName,
                            DataType = typeof(CustomHFMMetadataCacheItem),
                            FilterMemberPath = string.Format("{0}DisplayText", columnConfigName),
                            FilterMemberType = typeof(string),
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            CellTemplate = GetCellTemplate(columnConfigName),
                            CellEditTemplate = GetCellEditTemplate(columnConfigName),
                            CellStyleSelector = GetCellStyleSelector(columnConfigName)
                        };
                        customDimensionColumns.Add(customDimension);
                    }
                    #endregion

                    #region "Entity"
                    {
                        var columnConfigName = "EntityPath";
                        string pathName = "Entity";
                        var entity = new GridViewDataColumn()
                        {
                            UniqueName = columnConfigName,
                            DataMemberBinding = new System.Windows.Data.Binding(columnConfigName) { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = pathName,
                            DataType = typeof(CustomHFMMetadataCacheItem),
                            FilterMemberPath = string.Format("{0}DisplayText", columnConfigName),
                            FilterMemberType = typeof(string),
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            CellTemplate = GetCellTemplate(columnConfigName),
                            CellEditTemplate = GetCellEditTemplate(columnConfigName),
                            CellStyleSelector = GetCellStyleSelector(columnConfigName)
                        };
                        entityColumn = entity;
                    }
                    #endregion
                    #region "Year"
                    {
                        var columnConfigName = "YearPath";
                        string pathName = "Year";
                        var year = new GridViewDataColumn()
                        {
                            UniqueName = columnConfigName,
                            DataMemberBinding = new System.Windows.Data.Binding(columnConfigName) { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = pathName,
                            DataType = typeof(CustomHFMMetadataCacheItem),
                            FilterMemberPath = string.Format("{0}DisplayText", columnConfigName),
                            FilterMemberType = typeof(string),
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            CellTemplate = GetCellTemplate(columnConfigName),
                            CellEditTemplate = GetCellEditTemplate(columnConfigName),
                            CellStyleSelector = GetCellStyleSelector(columnConfigName)
                        };
                        yearColumn = year;
                    }
                    #endregion
                    #region "Period"
                    {
                        var columnConfigName = "PeriodPath";
                        string pathName = "Period";
                        var period = new GridViewDataColumn()
                        {
                            UniqueName = columnConfigName,
                            DataMemberBinding = new System.Windows.Data.Binding(columnConfigName) { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = pathName,
                            DataType = typeof(CustomHFMMetadataCacheItem),
                            FilterMemberPath = string.Format("{0}DisplayText", columnConfigName),
                            FilterMemberType = typeof(string),
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            CellTemplate = GetCellTemplate(columnConfigName),
                            CellEditTemplate = GetCellEditTemplate(columnConfigName),
                            CellStyleSelector = GetCellStyleSelector(columnConfigName)
                        };
                        periodColumn = period;
                    }
                    #endregion
                    #region "Value"
                    {
                        var columnConfigName = "ValuePath";
                        string pathName = "Value";
                        var valueColumnItem = new GridViewDataColumn()
                        {
                            UniqueName = columnConfigName,
                            DataMemberBinding = new System.Windows.Data.Binding(columnConfigName) { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = pathName,
                            DataType = typeof(CustomHFMMetadataCacheItem),
                            FilterMemberPath = string.Format("{0}DisplayText", columnConfigName),
                            FilterMemberType = typeof(string),
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            CellTemplate = GetCellTemplate(columnConfigName),
                            CellEditTemplate = GetCellEditTemplate(columnConfigName),
                            CellStyleSelector = GetCellStyleSelector(columnConfigName)
                        };
                        valueColumn = valueColumnItem;
                    }
                    #endregion
                    #region "Scenario"
                    {
                        var columnConfigName = "ScenarioPath";
                        string pathName = "Scenario";
                        var scenario = new GridViewDataColumn()
                        {
                            UniqueName = columnConfigName,
                            DataMemberBinding = new System.Windows.Data.Binding(columnConfigName) { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = pathName,
                            DataType = typeof(CustomHFMMetadataCacheItem),
                            FilterMemberPath = string.Format("{0}DisplayText", columnConfigName),
                            FilterMemberType = typeof(string),
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            CellTemplate = GetCellTemplate(columnConfigName),
                            CellEditTemplate = GetCellEditTemplate(columnConfigName),
                            CellStyleSelector = GetCellStyleSelector(columnConfigName)
                        };
                        scenarioColumn = scenario;
                    }
                    #endregion
                    #region "View"
                    {
                        var columnConfigName = "ViewPath";
                        string pathName = "View";
                        var view = new GridViewDataColumn()
                        {
                            UniqueName = columnConfigName,
                            DataMemberBinding = new System.Windows.Data.Binding(columnConfigName) { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = pathName,
                            DataType = typeof(CustomHFMMetadataCacheItem),
                            FilterMemberPath = string.Format("{0}DisplayText", columnConfigName),
                            FilterMemberType = typeof(string),
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            CellTemplate = GetCellTemplate(columnConfigName),
                            CellEditTemplate = GetCellEditTemplate(columnConfigName),
                            CellStyleSelector = GetCellStyleSelector(columnConfigName)
                        };
                        viewColumn = view;
                    }
                    #endregion
                    #region "ICP"
                    {
                        var columnConfigName = "IcpPath";
                        string pathName = "ICP";
                        var icp = new GridViewDataColumn()
                        {
                            UniqueName = columnConfigName,
                            DataMemberBinding = new System.Windows.Data.Binding(columnConfigName) { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = pathName,
                            DataType = typeof(CustomHFMMetadataCacheItem),
                            FilterMemberPath = string.Format("{0}DisplayText", columnConfigName),
                            FilterMemberType = typeof(string),
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            CellTemplate = GetCellTemplate(columnConfigName),
                            CellEditTemplate = GetCellEditTemplate(columnConfigName),
                            CellStyleSelector = GetCellStyleSelector(columnConfigName)
                        };
                        icpColumn = icp;
                    }
                    #endregion
                    #region "Cell Text"
                    // The cell-text combo lists the row's CellTextItems with an icon that marks
                    // the default item. Its current value is the row's SelectedCellTextItem.
                    if (UsesCellText)
                    {
                        var uniqueName = "CellText";
                        var header = "Value / Cell text field";

                        var cellTexts = new GridViewComboBoxColumn()
                        {
                            UniqueName = uniqueName,
                            DataMemberBinding = new System.Windows.Data.Binding("SelectedCellTextItem") { Mode = System.Windows.Data.BindingMode.OneWay },
                            Header = header,
                            DataType = typeof(CellTextInfo),
                            DisplayMemberPath = "Name",
                            IsFilterable = true,
                            IsSortable = false,
                            IsGroupable = false,
                            IsResizable = true,
                            Width = 200,
                            ItemsSourceBinding = new System.Windows.Data.Binding("CellTextItems") { Mode = System.Windows.Data.BindingMode.OneWay },
                            ItemTemplate = GetCellTextTemplate("Name"),
                            CellStyleSelector = GetCellStyleSelector("SelectedCellTextItem")
                        };

                        cellTextsColumn = cellTexts;
                    }
                    #endregion
                    #region Last Read Value
                    var lastReadValue = new GridViewDataColumn()
                    {
                        UniqueName = "LastReadValueFormatted",
                        DataMemberBinding = new System.Windows.Data.Binding(path: "LastReadValueFormatted"),
                        Header = Resources.HFMMultiAdaptorConfigurationViewGridViewLastReadValueColumn,
                        DataType = typeof(string),
                        SortMemberPath = "LastReadValueFormatted",
                        GroupMemberPath = "LastReadValueFormatted",
                        FilterMemberPath = "LastReadValueFormatted",
                        IsFilterable = true,
                        IsSortable = true,
                        IsGroupable = true,
                        IsReadOnly = true,
                        CellStyleSelector = GetCellStyleSelector("LastReadValueValid"),
                    };
                    lastReadValueColumn = lastReadValue;
                    #endregion
                    #region Source Value
                    var sourceValue = new GridViewDataColumn()
                    {
                        UniqueName = "SourceValue",
                        DataMemberBinding = new System.Windows.Data.Binding(path: "SourceValue"),
                        Header = Resources.HFMMultiAdaptorConfigurationViewGridViewSourceValueColumn,
                        SortMemberPath = "SourceValue",
                        GroupMemberPath = "SourceValue",
                        FilterMemberPath = "SourceValue",
                        IsFilterable = true,
                        IsSortable = true,
                        IsGroupable = true,
                        DataType = typeof(string),
                        IsReadOnly = true
                    };
                    sourceValueColumn = sourceValue;
                    #endregion
                });

                // Adds the columns in their display order, with custom dimensions after Account
                // and Value after Period. The Columns notification is raised once, after the last
                // add.
                Dispatcher.Invoke(() =>
                {
                    _columns.Add(statusColumn);
                    _columns.Add(positionColumn);
                    _columns.Add(containerNameColumn);
                    if (Connection.GetType() == typeof(HFMDataConnection))
                        _columns.Add(connectionColumn);
                    _columns.Add(accountColumn);
                    foreach (var colItm in customDimensionColumns)
                    {
                        _columns.Add(colItm);
                    }
                    _columns.Add(entityColumn);
                    _columns.Add(yearColumn);
                    _columns.Add(periodColumn);
                    _columns.Add(valueColumn);
                    _columns.Add(scenarioColumn);
                    _columns.Add(viewColumn);
                    _columns.Add(icpColumn);
                    if (UsesCellText)
                        _columns.Add(cellTextsColumn);
                    _columns.Add(lastReadValueColumn);
                    _columns.Add(sourceValueColumn);

                    OnPropertyChanged("Columns");

                }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// Builds a horizontal template of a 16×16 icon and a text bound to the given path. The
        /// icon is picked by the item's IsDefault flag, choosing between the value image and the
        /// cell-text-fields image.
        /// </summary>
        private DataTemplate GetCellTextTemplate(string cellTextOption)
        {
            DataTemplate template = new DataTemplate();
            FrameworkElementFactory stackPanelFEF = new FrameworkElementFactory(typeof(StackPanel));
            stackPanelFEF.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            var cellTextImageFEF = new FrameworkElementFactory(typeof(Image));
            cellTextImageFEF.SetValue(Image.WidthProperty, (double)16);
            cellTextImageFEF.SetValue(Image.HeightProperty, (double)16);

            string cellTextValueItemImage = "pack://application:,,,/GalveRia.HFM;component/Images/CellTextValue.png";
            string cellTextItemImage = "pack://application:,,,/GalveRia.HFM;component/Images/CellTextFields.png";

            cellTextImageFEF.SetBinding(Image.SourceProperty, new System.Windows.Data.Binding("IsDefault") { Mode = System.Windows.Data.BindingMode.OneWay, Converter = new BooleanToImageConverter { TrueImage = cellTextValueItemImage, FalseImage = cellTextItemImage } });

            FrameworkElementFactory textBoxFEF = new FrameworkElementFactory(typeof(TextBlock));
            textBoxFEF.SetValue(TextBlock.MarginProperty, new Thickness(5, 0, 0, 0));
            textBoxFEF.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(cellTextOption) { Mode = System.Windows.Data.BindingMode.OneWay });

            stackPanelFEF.AppendChild(cellTextImageFEF);
            stackPanelFEF.AppendChild(textBoxFEF);
            template.VisualTree = stackPanelFEF;
            // Sealing makes the template read-only, as WPF requires before a template is shared by
            // cells.
            template.Seal();
            return template;
        }

        /// <summary>
        /// Returns a new selector for the named row property, with an error style that paints
        /// GridViewCell backgrounds with a vertical gradient. When ErrorStyle is used is decided by
        /// HFMDataAdaptorCellStyleSelector.
        /// </summary>
        private System.Windows.Controls.StyleSelector GetCellStyleSelector(string dimensionConfig)
        {

            HFMDataAdaptorCellStyleSelector selector = new HFMDataAdaptorCellStyleSelector { Field = dimensionConfig };

            var gradientColStop = new GradientStopCollection();
            var converter = new ColorConverter();

            var colorfromHex = converter.ConvertFromInvariantString("#FFFCDCDC");
            var colorfromHexTo = converter.ConvertFromInvariantString("#FFFCC1C1");
            // The first stop has the default offset 0 and the second sits at 1.0. Together with
            // start point (0.5, 0) and end point (0.5, 1), the gradient runs from top to bottom.
            gradientColStop.Add(new GradientStop { Color = (Color)colorfromHex, });
            gradientColStop.Add(new GradientStop((Color)colorfromHexTo, 1.0));

            var brush = new LinearGradientBrush(gradientColStop, new System.Windows.Point(0.5, 0.0), new System.Windows.Point(0.5, 1.0));

            var setter = new Setter(Telerik.Windows.Controls.GridView.GridViewCell.BackgroundProperty, brush);
            var style = new Style(typeof(Telerik.Windows.Controls.GridView.GridViewCell));
            style.Setters.Add(setter);

            selector.ErrorStyle = style;
            return selector;
        }


        /// <summary>
        /// Shows a 16×16 image converted from the bound status. The raw status is also bound to the
        /// automation help text.
        /// </summary>
        private DataTemplate GetCellTemplateForImage(string binding)
        {
            DataTemplate template = new DataTemplate();
            FrameworkElementFactory stackPanelFEF = new FrameworkElementFactory(typeof(StackPanel));
            stackPanelFEF.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);


            var imageFEF = new FrameworkElementFactory(typeof(Image));
            imageFEF.SetValue(Image.WidthProperty, (double)16);
            imageFEF.SetValue(Image.HeightProperty, (double)16);

            imageFEF.SetBinding(Image.SourceProperty, new System.Windows.Data.Binding(binding) { Converter = new DataAdaptorStatusToImageConverter(), Mode = System.Windows.Data.BindingMode.OneWay });
            imageFEF.SetBinding(AutomationHelper.HelpTextProperty, new System.Windows.Data.Binding(binding) { Mode = System.Windows.Data.BindingMode.OneWay });

            stackPanelFEF.AppendChild(imageFEF);
            template.VisualTree = stackPanelFEF;
            template.Seal();
            return template;
        }

        /// <summary>
        /// Builds the display template for a dimension column from the "Icon" and "DisplayText"
        /// members of the named property. For example, "AccountPath" binds "AccountPath.Icon" and
        /// "AccountPath.DisplayText".
        /// </summary>
        private DataTemplate GetCellTemplate(string dimensionConfig)
        {
            DataTemplate template = new DataTemplate();
            FrameworkElementFactory stackPanelFEF = new FrameworkElementFactory(typeof(StackPanel));
            stackPanelFEF.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            var imageFEF = new FrameworkElementFactory(typeof(Image));
            imageFEF.SetValue(Image.WidthProperty, (double)16);
            imageFEF.SetValue(Image.HeightProperty, (double)16);
            imageFEF.SetBinding(Image.SourceProperty, new System.Windows.Data.Binding(string.Format("{0}.Icon", dimensionConfig)) { Mode = System.Windows.Data.BindingMode.OneWay });

            FrameworkElementFactory textBoxFEF = new FrameworkElementFactory(typeof(TextBlock));
            textBoxFEF.SetValue(TextBlock.MarginProperty, new Thickness(5, 0, 0, 0));
            textBoxFEF.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(String.Format("{0}.DisplayText", dimensionConfig)) { Mode = System.Windows.Data.BindingMode.OneWay });

            stackPanelFEF.AppendChild(imageFEF);
            stackPanelFEF.AppendChild(textBoxFEF);
            template.VisualTree = stackPanelFEF;
            template.Seal();
            return template;
        }


        /// <summary>
        /// Builds the edit template around HFMMemberSelectorControl. For "AccountPath" it binds
        /// AccountPathDisplayItemType two-way on every change, AccountPathCollection as items,
        /// AccountPath two-way as the selection, and the row itself as the control's view model.
        /// </summary>
        private DataTemplate GetCellEditTemplate(string dimensionConfig)
        {
            DataTemplate template = new DataTemplate();

            FrameworkElementFactory HFMMemberSelectorControlFEF = new FrameworkElementFactory(typeof(HFMMemberSelectorControl));
            HFMMemberSelectorControlFEF.SetBinding(HFMMemberSelectorControl.ItemsDisplayTypeProperty, new System.Windows.Data.Binding(string.Format("{0}DisplayItemType", dimensionConfig)) { Mode = System.Windows.Data.BindingMode.TwoWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
            HFMMemberSelectorControlFEF.SetBinding(HFMMemberSelectorControl.ItemsProperty, new System.Windows.Data.Binding(string.Format("{0}Collection", dimensionConfig)) { Mode = System.Windows.Data.BindingMode.OneWay });
            HFMMemberSelectorControlFEF.SetBinding(HFMMemberSelectorControl.SelectedItemProperty, new System.Windows.Data.Binding(dimensionConfig) { Mode = System.Windows.Data.BindingMode.TwoWay });
            HFMMemberSelectorControlFEF.SetBinding(HFMMemberSelectorControl.ViewModelProperty, new System.Windows.Data.Binding(".") { Mode = System.Windows.Data.BindingMode.OneWay });

            template.VisualTree = HFMMemberSelectorControlFEF;

            template.Seal();
            return template;
        }
        #endregion

        #region "Public methods"

        internal void RaiseSetIsDirtyDocumentEvent()
        {
            // Forwards to the parent, which owns the document's dirty state.
            _parent.RaiseSetIsDirtyDocumentEvent();
        }

        /// <summary>
        /// Validates all rows
        /// </summary>
        internal void ValidateRows()
        {
            // Validates the current Rows collection in display order.
            ValidateRows(Rows);
        }

        /// <summary>
        /// Clear dynamic properties of rows 
        /// </summary>
        internal void ClearDynamicPropertiesOfRows()
        {
            // ToList takes a snapshot so the per-row calls do not run over the live collection.
            Rows.ToList().ForEach(ro => ro.ClearDynamicProperties());
        }

        /// <summary>
        /// Clears the columns and its properties
        /// </summary>
        internal void ClearColumnsAndItsProperties()
        {
            // When columns exist, grid command bindings are cleared and each column is detached
            // from bindings, data context, member paths, header and filters before the list is
            // emptied. This runs on the dispatcher at Send priority.
            if (_columns != null)
            {
                Dispatcher.Invoke(() =>
                {
                    if (_parent.Grid != null)
                        _parent.Grid.CommandBindings.Clear();

                    _columns.ToList().ForEach(col =>
                    {
                        col.InputBindings.Clear();
                        col.CommandBindings.Clear();
                        if (col.BindingGroup != null)
                        {
                            if (col.BindingGroup.Items != null)
                            {
                                col.BindingGroup.Items.Clear();
                            }
                        }
                        col.DataContext = null;

                        col.FilterMemberPath = string.Empty;
                        col.GroupMemberPath = string.Empty;
                        col.SortMemberPath = string.Empty;
                        col.Header = string.Empty;

                        col.ClearFilters();

                    });
                    _columns.Clear();
                }, DispatcherPriority.Send);
            }
            else
                _columns = new ObservableCollection<GridViewColumn>();

            OnPropertyChanged("Columns");
        }

        /// <summary>
        /// In case of HFMDataConnection Checks for the config finger print is matching
        /// </summary>
        internal bool IsConnectionChanged(HFMConnectionBase selectedConnection)
        {
            bool isChanged = false;

            if (selectedConnection != null)
            {
                if (_connection.IsCheckFingerPrint())
                {
                    if (_tableFingerPrint != selectedConnection.FingerPrint)
                        isChanged = true;
                }
            }
            return isChanged;
        }


        /// <summary>
        /// Returns the parent's Connections collection.
        /// </summary>
        internal ObservableCollection<HFMConnectionBase> GetAllAVailableConnections()
        {
            return _parent.Connections;
        }
        #endregion


    }
}
