/*
 * Presents the data-adaptor tag anchors that belong to one connection as rows of a configurable
 * grid, then fetches and validates a value for each row. The owning configuration view model
 * supplies the document, the adaptor type, the list of connections and the busy message, and it
 * receives the excluded-rows flag. `LoadRows` reconciles the current `Rows` against the document's
 * anchors. `GenerateColumns` builds the grid columns on the dispatcher; both steps are skipped
 * while the connection's fingerprint check fails. `ValidateRows` walks the rows, fetches each
 * value through the row's selected connection and sets its status.
 */
namespace NetSuite
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using Common;
    using Common.Converters;
    using Common.Enums;
    using Common.Testing;
    using Common.ViewModelInfrastructure;
    using Controls;
    using Data;
    using global::Data;
    using global::Data.Enums;
    using global::Data.Interfaces;
    using DataConnections;
    using EnsureThat;
    using global::Services.Contracts;
    using global::Services.Contracts.Validation;
    using global::Services.Presentation.Contracts;
    using Helpers;
    using static NetSuite.Helpers.Enums;

    using TaxonomyData;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Data;

    using Properties;

    /// <summary>
    /// Grid view model for one connection's adaptor rows. Rows and columns stay empty until
    /// `Initialise` or `LoadRows` runs.
    /// </summary>
    public sealed class MultiAdaptorConfigurationTableViewModel : ViewModel, IDocumentEditorStateAware
    {
        private readonly IValidationService _validationService;

        /// <summary>
        /// Owning view model. Many members here read its current state on each access rather than
        /// caching it, for example `Document`, `ExportSource`, `UsesCellText`, `View`, `Grid` and
        /// `Connections`.
        /// </summary>
        private readonly NetSuiteMultiAdaptorConfigurationViewModel _parent;

        /// <summary>
        /// Source of the selected table in DPM documents; its cells decide which anchors and
        /// positions are loaded.
        /// </summary>
        private readonly ITablesDocumentEditor _tdevm;

        private readonly IGenericDataObjectFactory _genericDataObjectFactory;

        private readonly ITagAnchorNamingService _tagAnchorNamingService;

        /// <summary>
        /// Connection fingerprint recorded the last time columns were built. `IsConnectionChanged`
        /// compares against it, and it stays null until `GenerateColumns` gets past its guard.
        /// </summary>
        private string _tableFingerPrint;

        private ObservableCollection<MultiAdaptorConfigurationRowViewModel> _rows;

        private Visibility _isVisible;

        /// <summary>
        /// Bound column set for the grid. `GenerateColumns` fills it and
        /// `ClearColumnsAndItsProperties` detaches and empties it, both through the dispatcher.
        /// </summary>
        public ObservableCollection<GridViewColumn> Columns { get; } = new ObservableCollection<GridViewColumn>();

        /// <summary>
        /// Every dependency except `showTable` is required, and an `EnsureThat` check throws when
        /// any of them is null. Construction builds neither columns nor rows; that happens later in
        /// `Initialise`.
        /// </summary>
        public MultiAdaptorConfigurationTableViewModel(
            IDocumentEditorState documentEditorState,
            NetSuiteDataConnection conn,
            NetSuiteMultiAdaptorConfigurationViewModel parent,
            IValidationService validationService,
            ITablesDocumentEditor tdevm,
            bool showTable,
            IGenericDataObjectFactory genericDataObjectFactory,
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

            Connection = conn;

            _parent = parent;

            _validationService = validationService;

            // `showTable` only decides the starting visibility: true gives Visible, false gives
            // Collapsed so the table takes no layout space.
            IsVisible = showTable ? Visibility.Visible : Visibility.Collapsed;

            // Starts with an empty collection so bindings and `LoadRows` never see a null `Rows`.
            Rows = new ObservableCollection<MultiAdaptorConfigurationRowViewModel>();
        }

        public GridViewExportSource ExportSource => _parent.ExportSource;

        /// <summary>
        /// Asked of the parent on every read. Column generation checks it twice, once when creating
        /// the cell-text column and once when adding it, so both checks use the parent's answer at
        /// that moment.
        /// </summary>
        public bool UsesCellText => _parent.DoesAdaptorUsesCellText();

        public NetSuiteDataConnection Connection { get; }

        public IRatDocument Document => _parent.Document;

        /// <summary>
        /// `LoadRows` replaces the whole collection instead of editing it in place. `SetValue`
        /// raises the "Rows" change so the grid rebinds to the new, sorted set.
        /// </summary>
        public ObservableCollection<MultiAdaptorConfigurationRowViewModel> Rows
        {
            get
            {
                return _rows;
            }

            set
            {
                SetValue(ref _rows, value, "Rows");
            }
        }

        public Visibility IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                SetValue(ref _isVisible, value, "IsVisible");
            }
        }

        public IDocumentEditorState DocumentEditorState { get; }

        /// <summary>
        /// Columns are built before rows. If `GenerateColumns` bails out because the view is not
        /// there yet, `LoadRows` tries again on the dispatcher whenever `Columns` is still empty.
        /// </summary>
        public void Initialise()
        {
            GenerateColumns();
            LoadRows();
        }

        /// <summary>
        /// Reconciles `Rows` with the document: it keeps rows whose anchors still belong to this
        /// connection, adds rows for new anchors, drops rows whose anchors have gone, and then
        /// refreshes position and name on every kept row. When the fingerprint guard fails, nothing
        /// changes, not even the current rows.
        /// </summary>
        public void LoadRows()
        {
            // The guard passes when the connection does not check fingerprints, or when its
            // configuration fingerprint matches the current one. `GenerateColumns` and
            // `IsConnectionChanged` rely on the same fingerprint.
            if (!Connection.IsCheckFingerPrint()
                || Connection.DoesConfigFingerPrintMatched(Connection.FingerPrint))
            {
                List<ITableDataCellItem> cellItems = new List<ITableDataCellItem>();
                List<string> tagIds = new List<string>();
                // Picks the candidate anchor ids. A normal document uses the anchors in the
                // current segment. A DPM document uses the cells of the selected table; with no
                // table selected it uses an empty list, and `cellItems` also stays empty.
                if (!Document.IsDPMDocument)
                {
                    tagIds =
                        Document.TagAnchors.GetAnchorsByDocumentSegmentId(Document.CurrentSegment.SegmentId)
                            .Select(a => a.Id)
                            .ToList();
                }
                else if (_tdevm.SelectedTable != null)
                {
                    tagIds =
                        _tdevm.SelectedTable.Cells.Select(c => c.TagIdRef).ToList();

                    // Cells are ordered by X and then Y. Lookups below go by anchor id, so this
                    // order only decides which cell wins if two cells share an anchor.
                    cellItems =
                        _tdevm.SelectedTable.Cells.OrderBy(c => c.CellData.X).ThenBy(c => c.CellData.Y).ToList();
                }

                // Ids of anchors that already have a row. They separate anchors that need a new
                // row from those that are already shown.
                List<string> anchors =
                    Rows.Select(row => row.AnchorId).ToList();

                List<MultiAdaptorConfigurationRowViewModel> tempCopyOfRows = Rows.ToList();

                // The bound collection is emptied at once while the work continues on the snapshot
                // in `tempCopyOfRows`. The final set is published in a single step at the end.
                Rows.Clear();

                // When the application is not open, no old row survives, so every kept row is
                // rebuilt from scratch on a later load.
                if (Connection.ConnectionState != NetSuiteConnectionState.ApplicationOpen)
                {
                    tempCopyOfRows.Clear();
                }

                // Narrows the candidates to anchors of the parent's adaptor type whose
                // configuration carries a `ConnectionId` equal to this connection's unique id.
                // Anchors tied to another connection, or with no `ConnectionId`, are shown by no
                // row here.
                IReadOnlyCollection<ITagAnchor> tagContainers = Document.TagAnchors.GetAnchorsByAdaptorType(_parent.AdaptorType, tagIds)
                    .Where(
                        anchor =>
                                anchor.Data.Configuration.ContainsKey("ConnectionId")
                                && anchor.Data.Configuration["ConnectionId"] == Connection.UniqueId).ToList();

                // Example: rows exist for anchors A and B, and `tagContainers` now holds B and C.
                // Then `anchors` is [A, B] and the unmapped list is [C], so only C gets a new row.
                List<ITagAnchor> unmappedTagContainers = tagContainers.Where(anc => !anchors.Contains(anc.Id)).ToList();

                List<MultiAdaptorConfigurationRowViewModel> newRows = new List<MultiAdaptorConfigurationRowViewModel>();

                foreach (ITagAnchor anchor in unmappedTagContainers)
                {
                    // Anchors with no data object are skipped entirely and get no row.
                    if (anchor.Data != null)
                    {
                        DataType dataType = DataType.Text;
                        string taxonomyId = string.Empty;
                        string elementName = string.Empty;

                        // For DPM documents, the data type, element name and taxonomy come from
                        // the anchor's first XBRL tag, but only when the anchor sits in a loaded
                        // table cell and has tags. Otherwise the row keeps Text with an empty
                        // element name and taxonomy.
                        if (Document.IsDPMDocument)
                        {
                            ITableDataCellItem cell =
                                cellItems.FirstOrDefault(
                                    cel =>
                                    cel.Anchor.Id == anchor.Id);

                            if (cell != null && anchor.Tags.Any())
                            {
                                // This assumes the anchor's first tag is found in the document's
                                // tag list.
                                IXbrlTag tag =
                                    Document.XbrlTags.Find(anchor.Tags.First());

                                dataType = tag.DataType;
                                elementName = tag.ElementName;
                                taxonomyId = tag.TaxonomyId;
                            }
                        }
                        else
                        {
                            // Non-DPM documents derive the data type from the adaptor
                            // configuration's type alone, with no element name or taxonomy.
                            dataType =
                                _validationService.GetTagDataType(anchor.Data.Type, string.Empty);
                        }

                        MultiAdaptorConfigurationRowViewModel row =
                            new MultiAdaptorConfigurationRowViewModel(this)
                                {
                                    DataObject = anchor.Data,
                                    Anchor = anchor,
                                    DataType = dataType,
                                    TaxonomyId = taxonomyId,
                                    ElementName = elementName
                                };

                        // New rows are initialised here once, and the refresh loop below skips
                        // them so they are not initialised twice.
                        row.Initialise();

                        // When table cells were loaded (DPM with a selected table), the row takes
                        // the position of the cell whose `TagIdRef` is this anchor.
                        if (cellItems.Any())
                        {
                            ITableDataCellItem cellItem = cellItems.First(
                                cell =>
                                cell.TagIdRef == anchor.Id);

                            row.TablePosition = cellItem.Position;
                        }

                        // A new row is added to the working set only while the application is
                        // open. It goes into `newRows` as well, which the refresh loop uses to
                        // tell fresh rows from surviving ones.
                        if (Connection != null && Connection.ConnectionState == NetSuiteConnectionState.ApplicationOpen)
                        {
                            tempCopyOfRows.Add(row);
                            newRows.Add(row);
                        }
                    }
                }

                // Deleting the rows whose tags are deleted
                tempCopyOfRows.Where(
                    row =>
                        row != null
                        && (!tagContainers.ToList().Contains(row.Anchor)
                            || !(Connection.ConnectionState == NetSuiteConnectionState.ApplicationOpen))).ToList()
                          .ForEach(deletedTagRow => tempCopyOfRows.Remove(deletedTagRow));

                // By now the snapshot holds only rows whose anchors remain in `tagContainers`. In
                // the earlier example A is removed, leaving [B, C]. Every remaining row gets its
                // sort index and display name recomputed.
                foreach (MultiAdaptorConfigurationRowViewModel row in tempCopyOfRows)
                {
                    // The sort key comes from the table cell that references the anchor in DPM
                    // documents, and from the anchor itself otherwise. `Rows` is later ordered by
                    // this value.
                    row.AnchorIndex = Document.IsDPMDocument
                                          ? Document.TableCells.GetCellByAnchorRef(row.Anchor.Id).Position
                                          : Document.TagAnchors.Find(row.Anchor.Id).Position;

                    row.ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(row.Anchor, Document);

                    // Surviving rows, B in the example, are re-initialised and reloaded from their
                    // data object configuration, so edits to the configuration made since the last
                    // load appear.
                    if (!newRows.Contains(row))
                    {
                        row.Initialise();
                        row.RefreshMembersFromTheDataObjectConfiguration();
                    }
                }

                // Rows count as excluded whenever the application is not open. The parent gets
                // that flag, and the working set is then emptied so the grid shows no rows.
                _parent.AreRowsExcluded =
                    (Connection.ConnectionState == NetSuiteConnectionState.ApplicationOpen ? 0 : 1) != 0;

                if (_parent.AreRowsExcluded)
                {
                    tempCopyOfRows.Clear();
                }

                // The column check and the `Rows` replacement run on the dispatcher because they
                // change bound, UI-owned collections.
                Dispatcher.Invoke(
                    () =>
                        {
                            if (Columns.Count == 0)
                            {
                                GenerateColumns();
                            }

                            // The rows are ordered by `AnchorIndex`, so the grid follows document
                            // or table position whatever order the rows were found in.
                            Rows = new ObservableCollection<MultiAdaptorConfigurationRowViewModel>(tempCopyOfRows.OrderBy(row => row.AnchorIndex));
                        });
            }
        }

        /// <summary>
        /// Turns a row's last read value into Pass or Fail. Enumeration and QName rows are checked
        /// on the raw value, and all other types on the formatted one.
        /// </summary>
        private DataAdaptorStatus ValidateAndGetDataAdaptorStatus(MultiAdaptorConfigurationRowViewModel row)
        {
            string lastReadValue = row.LastReadValue;
            string configType = row.DataObject.Type;
            bool hasEmptyValue = string.IsNullOrEmpty(lastReadValue);

            string formattedValue = row.LastReadValueFormatted;

            // Enumeration and QName values must match a member's raw value, so formatting would
            // break the comparison. Other types are checked in their formatted, culture-specific
            // form using the document's format culture.
            ValidationResult result = _validationService.ValidateValue(
                                                    Document.FormatCulture,
                                                    row.DataType == DataType.Enumeration
                                                    || row.DataType == DataType.QName
                                                        ? lastReadValue
                                                        : formattedValue,
                                                    configType,
                                                    row.ElementName,
                                                    row.TaxonomyId,
                                                    Document.IsDPMDocument);

            // An empty raw value is still judged by the validation result. A non-empty raw value
            // whose formatted form is empty always fails. For example, a raw "abc" that formats to
            // "" gives Fail whatever the validation result.
            if (!string.IsNullOrEmpty(formattedValue) || hasEmptyValue)
            {
                return result.IsValid ? DataAdaptorStatus.Pass : DataAdaptorStatus.Fail;
            }

            return DataAdaptorStatus.Fail;
        }

        /// <summary>
        /// Re-fetches and validates every given row in order, reporting progress to the parent. A
        /// failure in one row marks only that row as Fail, and the loop carries on.
        /// </summary>
        private void ValidateRows(IReadOnlyCollection<MultiAdaptorConfigurationRowViewModel> rows)
        {
            int index = 0;
            int rowCount = rows.Count;
            foreach (MultiAdaptorConfigurationRowViewModel row in rows)
            {
                index++;

                // `index` counts from 1, so three rows report 1/3, 2/3 and 3/3.
                _parent.UpdateBusyMessage(index, rowCount);

                // The status and value validity are reset before the `try`, so a row that throws
                // partway is left as Fail with `LastReadValueValid` false, not with stale results.
                row.Status = DataAdaptorStatus.Unvalidated;

                row.SetAllOtherDimensionsSelectedDynamicMembersInvalid();
                row.LastReadValueValid = false;

                try
                {
                    row.SetAllDimensionsMembersValidOrInvalid();

                    // Mapping runs on a clone, so the values the parent substitutes for the
                    // selected connection never change the row's own stored data object.
                    IGenericDataObject ds = _genericDataObjectFactory.Clone(row.DataObject);

                    ds = _parent.GetMappedValueDataObjects(ds, Document, row.SelectedConnection);

                    // A row with no selected connection cannot be fetched and is marked Fail
                    // without any value being read.
                    if (row.SelectedConnection != null)
                    {
                        object cellData = row.SelectedConnection.GetCellData(ds);

                        SetDataAdaptorFetchedValue(row, cellData);
                    }
                    else
                    {
                        row.Status = DataAdaptorStatus.Fail;
                    }
                }
                catch
                {
                    // Any exception from cloning, mapping or fetching is swallowed for this row
                    // alone and recorded only as a Fail status.
                    row.Status = DataAdaptorStatus.Fail;
                }
            }
        }

        /// <summary>
        /// Converts the fetched cell data into the row's last read values, resolves enumeration
        /// members, and sets the status. Pass needs every dimension member to be valid, the
        /// selected cell text item to be valid, and the value check to succeed.
        /// </summary>
        private void SetDataAdaptorFetchedValue(MultiAdaptorConfigurationRowViewModel row, object cellData)
        {
            string fetchedValue = string.Empty;

            if (cellData != null)
            {
                // An exact type match is used, so a subclass of `ValueItem` falls through to the
                // cell-text branch below. A null result leaves the fetched value empty.
                if (cellData.GetType() == typeof(ValueItem))
                {
                    fetchedValue = (cellData as ValueItem).FormattedValue;
                }
                else
                {
                    // Any other result is treated as a cell-text result, and the value shown is
                    // the one belonging to the row's selected cell text item.
                    NetSuitePovResult povResult = cellData as NetSuitePovResult;
                    CellTextInfo cellTextInfo = row.SelectedCellTextItem;

                    ValueItem selectedCellText = UpdateCellTextItemsAndGetSelectedCellTextValue(povResult, row, cellTextInfo);
                    fetchedValue = selectedCellText.ActualValue;
                }
            }

            string enumText = string.Empty;
            string enumValue = string.Empty;

            // Enumeration and QName values are resolved against the members of the element. A
            // member matches when its label or value equals the trimmed fetched text. For example,
            // " Yes " matches a member labelled "Yes".
            if (row.DataType == DataType.Enumeration || row.DataType == DataType.QName)
            {
                EnumMember member =
                    EnumMember.Empty;

                // With nothing fetched there is no lookup, and `EnumMember.Empty` is used as the
                // starting point.
                if (!string.IsNullOrEmpty(fetchedValue))
                {
                    member =
                        _validationService.GetEnumerationMembers(
                            row.DataObject.Type,
                            row.TaxonomyId,
                            row.ElementName,
                            Document.IsDPMDocument).FirstOrDefault(mem => mem.Label == fetchedValue.Trim() || mem.Value == fetchedValue.Trim());
                }

                // A found member with a value supplies its label as the enum text and its value as
                // the stored value. Otherwise both fall back to the fetched text as it is.
                if (member != null && member.Value != null)
                {
                    enumText = member.Label;
                    enumValue = member.Value;
                }
                else
                {
                    enumText = fetchedValue;
                    enumValue = fetchedValue;
                }
            }
            else
            {
                // Non-enumeration types store the fetched text as the value and leave the enum
                // text empty.
                enumValue = fetchedValue;
            }

            // Don't put empty value in the cell if the document is not DPM and DataType is Monetary
            if (!Document.IsDPMDocument 
                && row.DataType == DataType.Numeric 
                && string.IsNullOrEmpty(enumValue))
            {
                // In this branch `LastReadEnumValue` is not assigned, so it keeps whatever it held
                // before. Only `LastReadValue` becomes "0".
                row.LastReadValue = "0";
            }
            else
            {
                row.LastReadEnumValue = enumText;
                row.LastReadValue = enumValue;
            }

            // The row rechecks its selected cell text item against whether the adaptor uses cell
            // text. The status decision below reads the outcome.
            row.SelectedCellTextItemValidOrInvalid(UsesCellText);

            // Value validation runs only when all dimension members and the cell text selection
            // are valid; any invalid one forces Fail without checking the value.
            if (row.AreAllDimensionMembersValid() && row.SelectedCellTextItemValid)
            {
                row.Status = ValidateAndGetDataAdaptorStatus(row);
                row.LastReadValueValid = row.Status != DataAdaptorStatus.Fail;
            }
            else
            {
                row.Status = DataAdaptorStatus.Fail;
            }
        }

        /// <summary>
        /// Copies the fetched values into the row's cell text items and returns the value for the
        /// selected item. The default item receives the main value, and named items receive
        /// matching cell texts; names with no matching item are ignored.
        /// </summary>
        private ValueItem UpdateCellTextItemsAndGetSelectedCellTextValue(NetSuitePovResult cellTextResult, MultiAdaptorConfigurationRowViewModel row, CellTextInfo selectedCellTextItem)
        {
            ValueItem selectedCellTextResult = new ValueItem();

            // The item flagged as default always stands for the main fetched value, not a named
            // cell text.
            row.CellTextItems.FirstOrDefault(itm => itm.IsDefault).Value = cellTextResult.Value.ActualValue;

            foreach (CellTextInfo cellText in cellTextResult.CellTexts)
            {
                CellTextInfo cell =
                    row.CellTextItems.FirstOrDefault(
                        cellItem =>
                        cellItem.Name == cellText.Name);

                if (cell != null)
                {
                    cell.Value = cellText.Value;

                    // When a returned cell text has the same name as the selected item, its text
                    // becomes the returned value's `ActualValue`.
                    if (selectedCellTextItem.Name == cell.Name)
                    {
                        selectedCellTextResult.ActualValue = cellText.Value;
                    }
                }
            }

            // For the default selection the whole fetched `ValueItem` is returned, not only its
            // actual value, replacing anything set in the loop.
            if (selectedCellTextItem.IsDefault)
            {
                selectedCellTextResult = cellTextResult.Value;
            }

            return selectedCellTextResult;
        }

        /// <summary>
        /// Rebuilds every grid column from scratch: status, position, name, connection, one column
        /// for each standard and custom dimension, an optional cell-text column, last read value
        /// and source value. It also records the fingerprint the columns were built for.
        /// </summary>
        private void GenerateColumns()
        {
            bool isCheckFingerPrint =
                !Connection.IsCheckFingerPrint() || Connection.DoesConfigFingerPrintMatched(Connection.FingerPrint);

            // Without a view, or while the fingerprint guard fails, the existing columns are left
            // untouched and no fingerprint is recorded.
            if (_parent.View == null || !isCheckFingerPrint)
            {
                return;
            }

            // Old columns are detached and removed first, so repeated calls never pile up
            // duplicate columns.
            ClearColumnsAndItsProperties();

            // Later compared in `IsConnectionChanged` to tell whether a selected connection
            // differs from the one these columns were built for.
            _tableFingerPrint = Connection.FingerPrint;

            GridViewDataColumn status = null;
            GridViewDataColumn position = null;
            GridViewDataColumn containerName = null;
            GridViewComboBoxColumn connectionColumn = null;
            GridViewDataColumn lastReadValue = null;
            GridViewDataColumn sourceValue = null;
            GridViewDataColumn accountColumn = null;
            GridViewDataColumn entityColumn = null;
            GridViewDataColumn classColumn = null;
            GridViewDataColumn departmentColumn = null;
            GridViewDataColumn locationColumn = null;
            GridViewComboBoxColumn cellTextsColumn = null;
            List<GridViewDataColumn> customDimensionColumns = new List<GridViewDataColumn>();

            // The columns, templates and style selectors are WPF objects, so they are created on
            // the dispatcher thread that the grid uses.
            Dispatcher.Invoke(
                () =>
                    {
                        // The icon reads `DataObject.AdaptorStatus`, but sorting, grouping and
                        // filtering go through the row's `Status` property.
                        status = new GridViewDataColumn
                                     {
                                         UniqueName = "Status",
                                         DataMemberBinding = new Binding("DataObject.AdaptorStatus"),
                                         Header = Resources.NetSuiteMultiAdaptorConfigurationViewGridViewStatusColumn,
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

                        position = new GridViewDataColumn
                                       {
                                           UniqueName = "Position",
                                           DataMemberBinding = new Binding("Position"),
                                           Header = Resources.NetSuiteMultiAdaptorConfigurationViewPositionColumn,
                                           SortMemberPath = "Position",
                                           GroupMemberPath = "Position",
                                           FilterMemberPath = "Position",
                                           IsFilterable = true,
                                           IsSortable = true,
                                           IsGroupable = true,
                                           DataType = typeof(string),
                                           IsReadOnly = true
                                       };

                        containerName = new GridViewDataColumn
                                            {
                                                UniqueName = "ContainerName",
                                                DataMemberBinding = new Binding("ContainerName"),
                                                Header = Resources.NetSuiteMultiAdaptorConfigurationViewGridViewNameColumn,
                                                DataType = typeof(string),
                                                SortMemberPath = "ContainerName",
                                                GroupMemberPath = "ContainerName",
                                                FilterMemberPath = "ContainerName",
                                                IsFilterable = true,
                                                IsSortable = true,
                                                IsGroupable = true,
                                                IsReadOnly = true
                                            };

                        if (Connection != null)
                        {
                            const string connectionHeaderValue = "Connection";
                            const string dataMemberBinding = "SelectedConnection";

                            // One-way binding to the row's `SelectedConnection`, with choices
                            // taken from the row's `Connections` and shown by `Name`. The binding
                            // itself never writes a combo selection back to the row.
                            connectionColumn = new GridViewComboBoxColumn
                                                   {
                                                       UniqueName = connectionHeaderValue,
                                                       DataMemberBinding =
                                                           new Binding(dataMemberBinding)
                                                               {
                                                                   Mode =
                                                                       BindingMode
                                                                       .OneWay
                                                               },
                                                       Header = connectionHeaderValue,
                                                       DataType =
                                                           typeof(
                                                               NetSuiteDataConnection),
                                                       DisplayMemberPath = "Name",
                                                       IsFilterable = true,
                                                       IsSortable = false,
                                                       IsGroupable = false,
                                                       IsResizable = true,
                                                       Width = 200,
                                                       ItemsSourceBinding =
                                                           new Binding(
                                                           "Connections")
                                                               {
                                                                   Mode =
                                                                       BindingMode
                                                                       .OneWay
                                                               },
                                                       CellStyleSelector =
                                                           GetCellStyleSelector(
                                                               "Connection")
                                                   };
                        }

                        string accountField = "AccountPath";
                        string header = "Account";

                        // Every dimension column follows one naming pattern on the row. With
                        // "AccountPath", the cell shows `AccountPath.Icon` and
                        // `AccountPath.DisplayText`, filtering uses `AccountPathDisplayText`, and
                        // the editor binds `AccountPathDisplayItemType`, `AccountPathCollection`
                        // and `AccountPath`.
                        accountColumn = new GridViewDataColumn
                                            {
                                                UniqueName = accountField,
                                                DataMemberBinding = new Binding(accountField) { Mode = BindingMode.OneWay },
                                                Header = header,
                                                DataType = typeof(CustomNetSuiteAccountCacheItem),
                                                FilterMemberPath = accountField + "DisplayText",
                                                FilterMemberType = typeof(string),
                                                IsFilterable = true,
                                                IsSortable = false,
                                                IsGroupable = false,
                                                IsResizable = true,
                                                Width = 200,
                                                CellTemplate = GetCellTemplate(accountField),
                                                CellEditTemplate = GetCellEditTemplate(accountField),
                                                CellStyleSelector = GetCellStyleSelector(accountField)
                                            };

                        // The key of each pair becomes the column header. The value, mapped
                        // through the connection's custom dimension mappings, gives the row
                        // property path that the same naming pattern builds on.
                        foreach (KeyValuePair<string, string> customDimension in
                            Connection.GetCustomDimensionNamesAndUniqueNames())
                        {
                            string field =
                                NetSuiteHelper.GetPathConfigKey(
                                    NetSuiteDimensionType.CustomSegment,
                                    customDimension.Value,
                                    Connection.CustomDimensionMappings);

                            string fieldHeader = customDimension.Key;

                            GridViewDataColumn customDimensionColumn =
                                new GridViewDataColumn
                                    {
                                        UniqueName = field,
                                        DataMemberBinding =
                                            new Binding(field) { Mode = BindingMode.OneWay },
                                        Header = fieldHeader,
                                        DataType =
                                            typeof(CustomNetSuiteMetadataCacheItem),
                                        FilterMemberPath = field + "DisplayText",
                                        FilterMemberType = typeof(string),
                                        IsFilterable = true,
                                        IsSortable = false,
                                        IsGroupable = false,
                                        IsResizable = true,
                                        Width = 200,
                                        CellTemplate = GetCellTemplate(field),
                                        CellEditTemplate =
                                            GetCellEditTemplate(
                                                field),
                                        CellStyleSelector =
                                            GetCellStyleSelector(field)
                                    };

                            customDimensionColumns.Add(customDimensionColumn);
                        }

                        string entityField = "EntityPath";
                        string entityHeader = "Entity";

                        entityColumn = new GridViewDataColumn
                                           {
                                               UniqueName = entityField,
                                               DataMemberBinding = new Binding(entityField) { Mode = BindingMode.OneWay },
                                               Header = entityHeader,
                                               DataType = typeof(CustomNetSuiteMetadataCacheItem),
                                               FilterMemberPath = entityField + "DisplayText",
                                               FilterMemberType = typeof(string),
                                               IsFilterable = true,
                                               IsSortable = false,
                                               IsGroupable = false,
                                               IsResizable = true,
                                               Width = 200,
                                               CellTemplate = GetCellTemplate(entityField),
                                               CellEditTemplate = GetCellEditTemplate(entityField),
                                               CellStyleSelector = GetCellStyleSelector(entityField)
                                           };

                        string departmentField = "DepartmentPath";
                        string departmentHeader = "Department";

                        departmentColumn = new GridViewDataColumn
                                               {
                                                   UniqueName = departmentField,
                                                   DataMemberBinding =
                                                       new Binding(
                                                       departmentField)
                                                           {
                                                               Mode =
                                                                   BindingMode.OneWay
                                                           },
                                                   Header = departmentHeader,
                                                   DataType = typeof(CustomNetSuiteMetadataCacheItem),
                                                   FilterMemberPath = departmentField + "DisplayText",
                                                   FilterMemberType = typeof(string),
                                                   IsFilterable = true,
                                                   IsSortable = false,
                                                   IsGroupable = false,
                                                   IsResizable = true,
                                                   Width = 200,
                                                   CellTemplate = GetCellTemplate(departmentField),
                                                   CellEditTemplate = GetCellEditTemplate(departmentField),
                                                   CellStyleSelector = GetCellStyleSelector(departmentField)
                                               };

                        string classField = "ClassificationPath";
                        string classHeader = "Classification";

                        classColumn = new GridViewDataColumn
                                          {
                                              UniqueName = classField,
                                              DataMemberBinding = new Binding(classField) { Mode = BindingMode.OneWay },
                                              Header = classHeader,
                                              DataType = typeof(CustomNetSuiteMetadataCacheItem),
                                              FilterMemberPath = classField + "DisplayText",
                                              FilterMemberType = typeof(string),
                                              IsFilterable = true,
                                              IsSortable = false,
                                              IsGroupable = false,
                                              IsResizable = true,
                                              Width = 200,
                                              CellTemplate = GetCellTemplate(classField),
                                              CellEditTemplate = GetCellEditTemplate(classField),
                                              CellStyleSelector = GetCellStyleSelector(classField)
                                          };

                        string locationField = "LocationPath";
                        string locationHeader = "Location";
                        locationColumn = new GridViewDataColumn
                                             {
                                                 UniqueName = locationField,
                                                 DataMemberBinding = new Binding(locationField) { Mode = BindingMode.OneWay },
                                                 Header = locationHeader,
                                                 DataType = typeof(CustomNetSuiteMetadataCacheItem),
                                                 FilterMemberPath = locationField + "DisplayText",
                                                 FilterMemberType = typeof(string),
                                                 IsFilterable = true,
                                                 IsSortable = false,
                                                 IsGroupable = false,
                                                 IsResizable = true,
                                                 Width = 200,
                                                 CellTemplate = GetCellTemplate(locationField),
                                                 CellEditTemplate = GetCellEditTemplate(locationField),
                                                 CellStyleSelector = GetCellStyleSelector(locationField)
                                             };

                        // The cell-text picker shows the row's `CellTextItems` and reflects
                        // `SelectedCellTextItem`. Each entry is drawn with an icon that depends on
                        // whether it is the default item.
                        if (UsesCellText)
                        {
                            const string cellTextHeader = "Value / Cell text field";
                            cellTextsColumn = new GridViewComboBoxColumn
                                                  {
                                                      UniqueName =
                                                          "CellText",
                                                      DataMemberBinding =
                                                          new Binding(
                                                          "SelectedCellTextItem")
                                                              {
                                                                  Mode =
                                                                      BindingMode
                                                                      .OneWay
                                                              },
                                                      Header = cellTextHeader,
                                                      DataType =
                                                          typeof(
                                                              CellTextInfo),
                                                      DisplayMemberPath = "Name",
                                                      IsFilterable = true,
                                                      IsSortable = false,
                                                      IsGroupable = false,
                                                      IsResizable = true,
                                                      Width = 200,
                                                      ItemsSourceBinding =
                                                          new Binding(
                                                          "CellTextItems")
                                                              {
                                                                  Mode =
                                                                      BindingMode
                                                                      .OneWay
                                                              },
                                                      ItemTemplate =
                                                          GetCellTextTemplate(
                                                              "Name"),
                                                      CellStyleSelector =
                                                          GetCellStyleSelector(
                                                              "SelectedCellTextItem")
                                                  };
                        }

                        // Shows the formatted last read value. Its cell style selector is keyed on
                        // `LastReadValueValid`, the flag that the validation steps set.
                        lastReadValue = new GridViewDataColumn
                                            {
                                                UniqueName = "LastReadValueFormatted",
                                                DataMemberBinding = new Binding("LastReadValueFormatted"),
                                                Header = Resources.NetSuiteMultiAdaptorConfigurationViewGridViewLastReadValueColumn,
                                                DataType = typeof(string),
                                                SortMemberPath = "LastReadValueFormatted",
                                                GroupMemberPath = "LastReadValueFormatted",
                                                FilterMemberPath = "LastReadValueFormatted",
                                                IsFilterable = true,
                                                IsSortable = true,
                                                IsGroupable = true,
                                                IsReadOnly = true,
                                                CellStyleSelector = GetCellStyleSelector("LastReadValueValid")
                                            };

                        sourceValue = new GridViewDataColumn
                                          {
                                              UniqueName = "SourceValue",
                                              DataMemberBinding = new Binding("SourceValue"),
                                              Header = Resources.NetSuiteMultiAdaptorConfigurationViewGridViewSourceValueColumn,
                                              SortMemberPath = "SourceValue",
                                              GroupMemberPath = "SourceValue",
                                              FilterMemberPath = "SourceValue",
                                              IsFilterable = true,
                                              IsSortable = true,
                                              IsGroupable = true,
                                              DataType = typeof(string),
                                              IsReadOnly = true
                                          };
                    });

            // Columns are added in a fixed order, with custom dimensions after Account and before
            // Entity. Send priority runs this ahead of other pending dispatcher work.
            Dispatcher.Invoke(
                () =>
                    {
                        Columns.Add(status);
                        Columns.Add(position);
                        Columns.Add(containerName);
                        Columns.Add(connectionColumn);
                        Columns.Add(accountColumn);
                        foreach (GridViewDataColumn customDimensionColumn in customDimensionColumns)
                        {
                            Columns.Add(customDimensionColumn);
                        }

                        Columns.Add(entityColumn);
                        Columns.Add(classColumn);
                        Columns.Add(departmentColumn);
                        Columns.Add(locationColumn);

                        if (UsesCellText)
                        {
                            Columns.Add(cellTextsColumn);
                        }

                        Columns.Add(lastReadValue);
                        Columns.Add(sourceValue);
                        
                        // Raised so that views bound to `Columns` refresh after the set is
                        // replaced.
                        OnPropertyChanged("Columns");
                    }, 
                System.Windows.Threading.DispatcherPriority.Send
            );
        }

        /// <summary>
        /// Builds a sealed template that draws an icon next to the text of the given property.
        /// Sealing makes the template read-only before the grid shares it across cells.
        /// </summary>
        private DataTemplate GetCellTextTemplate(string cellTextOption)
        {
            DataTemplate template = new DataTemplate();

            FrameworkElementFactory stackPanel =
                new FrameworkElementFactory(typeof(System.Windows.Controls.StackPanel));
            stackPanel.SetValue(
                System.Windows.Controls.StackPanel.OrientationProperty,
                System.Windows.Controls.Orientation.Horizontal);

            FrameworkElementFactory icon =
                new FrameworkElementFactory(typeof(System.Windows.Controls.Image));
            icon.SetValue(
                FrameworkElement.WidthProperty, 16.0);
            icon.SetValue(
                FrameworkElement.HeightProperty, 16.0);

            const string cellTextIconUri = "pack://application:,,,/GalveRia.NetSuite;component/Images/CellTextValue.png";
            const string cellTextFieldsIconUri = "pack://application:,,,/GalveRia.NetSuite;component/Images/CellTextFields.png";

            // The item's `IsDefault` flag picks between the two icon resources through the
            // converter: true gives the value icon, false gives the fields icon.
            icon.SetBinding(
                System.Windows.Controls.Image.SourceProperty,
                new Binding("IsDefault")
                    {
                        Mode = BindingMode.OneWay,
                        Converter =
                            new BooleanToImageConverter
                                {
                                    TrueImage =
                                        cellTextIconUri,
                                    FalseImage =
                                        cellTextFieldsIconUri
                                }
                    });

            FrameworkElementFactory textBlock =
                new FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
            textBlock.SetValue(
                FrameworkElement.MarginProperty, new Thickness(5, 0, 0, 0));

            textBlock.SetBinding(
                System.Windows.Controls.TextBlock.TextProperty,
                new Binding(cellTextOption) { Mode = BindingMode.OneWay });

            stackPanel.AppendChild(icon);
            stackPanel.AppendChild(textBlock);

            template.VisualTree = stackPanel;

            template.Seal();

            return template;
        }

        /// <summary>
        /// Makes a new selector for each column, keyed by the row property that decides the error
        /// state. Its error style paints cells with a vertical gradient between two fixed colours.
        /// </summary>
        private System.Windows.Controls.StyleSelector GetCellStyleSelector(string dimensionConfig)
        {
            NetSuiteDataAdaptorCellStyleSelector netSuiteDataAdaptorCellStyleSelector =
                new NetSuiteDataAdaptorCellStyleSelector { Field = dimensionConfig };

            GradientStopCollection collection = new GradientStopCollection();
            System.Windows.Media.ColorConverter converter = new System.Windows.Media.ColorConverter();

            object startColor = converter.ConvertFromInvariantString("#FFFCDCDC");
            object endColor = converter.ConvertFromInvariantString("#FFFCC1C1");

            collection.Add(new GradientStop { Color = (System.Windows.Media.Color)startColor });
            collection.Add(new GradientStop((System.Windows.Media.Color)endColor, 1));

            // The start point (0.5, 0) and end point (0.5, 1) make the gradient run from the top
            // to the bottom of the cell.
            LinearGradientBrush backgroundBrush = new LinearGradientBrush(collection, new Point(0.5, 0), new Point(0.5, 1));

            Setter backgroundSetter =
                new Setter(Telerik.Windows.Controls.GridView.GridViewCell.BackgroundProperty, backgroundBrush);

            Style errorStyle = new Style(typeof(Telerik.Windows.Controls.GridView.GridViewCell));

            errorStyle.Setters.Add(backgroundSetter);

            netSuiteDataAdaptorCellStyleSelector.ErrorStyle = errorStyle;

            return netSuiteDataAdaptorCellStyleSelector;
        }

        /// <summary>
        /// Builds a sealed template whose 16×16 image is produced by converting a status value
        /// bound at the given path into an icon.
        /// </summary>
        private DataTemplate GetCellTemplateForImage(string binding)
        {
            DataTemplate template = new DataTemplate();

            FrameworkElementFactory stackPanel = new FrameworkElementFactory(typeof(System.Windows.Controls.StackPanel));
            stackPanel.SetValue(
                System.Windows.Controls.StackPanel.OrientationProperty,
                System.Windows.Controls.Orientation.Horizontal);

            FrameworkElementFactory icon =
                new FrameworkElementFactory(typeof(System.Windows.Controls.Image));
            icon.SetValue(
                FrameworkElement.WidthProperty, 16.0);
            icon.SetValue(
                FrameworkElement.HeightProperty, 16.0);
            icon.SetBinding(
                System.Windows.Controls.Image.SourceProperty,
                new Binding(binding) { Converter = new DataAdaptorStatusToImageConverter(), Mode = BindingMode.OneWay });
            // The same status is exposed as automation help text, so the icon-only cell still
            // carries a textual value.
            icon.SetBinding(
                AutomationHelper.HelpTextProperty,
                new Binding(binding) { Mode = BindingMode.OneWay });

            stackPanel.AppendChild(icon);

            template.VisualTree = stackPanel;

            template.Seal();

            return template;
        }

        /// <summary>
        /// Display template for a dimension cell: a 16×16 icon bound to `&lt;path&gt;.Icon` with
        /// `&lt;path&gt;.DisplayText` beside it.
        /// </summary>
        private DataTemplate GetCellTemplate(string dimensionConfig)
        {
            DataTemplate template = new DataTemplate();

            FrameworkElementFactory stackPanel = new FrameworkElementFactory(typeof(System.Windows.Controls.StackPanel));
            stackPanel.SetValue(
                System.Windows.Controls.StackPanel.OrientationProperty,
                System.Windows.Controls.Orientation.Horizontal);

            FrameworkElementFactory icon =
                new FrameworkElementFactory(typeof(System.Windows.Controls.Image));
            icon.SetValue(
                FrameworkElement.WidthProperty, 16.0);
            icon.SetValue(
                FrameworkElement.HeightProperty, 16.0);
            icon.SetBinding(
                System.Windows.Controls.Image.SourceProperty,
                new Binding(string.Format("{0}.Icon", dimensionConfig)) { Mode = BindingMode.OneWay });

            FrameworkElementFactory textBlock =
                new FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
            textBlock.SetValue(
                FrameworkElement.MarginProperty, new Thickness(5, 0, 0, 0));

            textBlock.SetBinding(
                System.Windows.Controls.TextBlock.TextProperty,
                new Binding(string.Format("{0}.DisplayText", dimensionConfig)) { Mode = BindingMode.OneWay });

            stackPanel.AppendChild(icon);
            stackPanel.AppendChild(textBlock);

            template.VisualTree = stackPanel;

            template.Seal();

            return template;
        }

        /// <summary>
        /// Edit template for a dimension cell, a member selector control. Its display mode and
        /// selected item bind two-way to `&lt;path&gt;DisplayItemType` and `&lt;path&gt;`, and its
        /// items come one-way from `&lt;path&gt;Collection`.
        /// </summary>
        private DataTemplate GetCellEditTemplate(string dimensionConfig)
        {
            DataTemplate template = new DataTemplate();

            FrameworkElementFactory comboBox =
                new FrameworkElementFactory(typeof(NetSuiteMemberSelectorControl));

            comboBox.SetBinding(
                NetSuiteMemberSelectorControl.ItemsDisplayTypeProperty,
                new Binding(string.Format("{0}DisplayItemType", dimensionConfig))
                    {
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });

            comboBox.SetBinding(
                NetSuiteMemberSelectorControl.ItemsProperty,
                new Binding(string.Format("{0}Collection", dimensionConfig)) { Mode = BindingMode.OneWay });

            comboBox.SetBinding(
                NetSuiteMemberSelectorControl.SelectedItemProperty,
                new Binding(dimensionConfig) { Mode = BindingMode.TwoWay });

            // Binding "." hands the whole row view model to the control.
            comboBox.SetBinding(NetSuiteMemberSelectorControl.ViewModelProperty, new Binding(".") { Mode = BindingMode.OneWay });

            template.VisualTree = comboBox;

            template.Seal();

            return template;
        }

        /// <summary>
        /// Lets rows ask the parent to mark the document as modified.
        /// </summary>
        internal void RaiseSetIsDirtyDocumentEvent()
        {
            _parent.RaiseSetIsDirtyDocumentEvent();
        }

        /// <summary>
        /// Validates the rows in the current bound collection, in their displayed order.
        /// </summary>
        internal void ValidateRows()
        {
            ValidateRows(Rows);
        }

        /// <summary>
        /// Asks every current row to clear its dynamic properties; rows and columns themselves stay
        /// in place.
        /// </summary>
        internal void ClearDynamicPropertiesOfRows()
        {
            foreach (MultiAdaptorConfigurationRowViewModel row in Rows)
            {
                row.ClearDynamicProperties();
            }
        }

        /// <summary>
        /// Detaches the columns from bindings, commands, filters and their data context before
        /// removing them, and clears the parent grid's command bindings. All of it runs
        /// synchronously at Send priority.
        /// </summary>
        internal void ClearColumnsAndItsProperties()
        {
            Dispatcher.Invoke(
                () => 
                    {
                        UIElement netSuiteDataAdaptorConfigurationView = _parent.Grid;
                        // The parent grid may not exist yet, so its command bindings are cleared
                        // only when it does.
                        netSuiteDataAdaptorConfigurationView?.CommandBindings.Clear();

                        foreach (GridViewColumn column in Columns)
                        {
                            column.InputBindings.Clear();
                            column.CommandBindings.Clear();
                            column.BindingGroup?.Items.Clear();
                            column.DataContext = null;

                            column.FilterMemberPath = string.Empty;
                            column.GroupMemberPath = string.Empty;
                            column.SortMemberPath = string.Empty;
                            column.Header = string.Empty;

                            column.ClearFilters();
                        }

                        Columns.Clear();
                    }, 
                    System.Windows.Threading.DispatcherPriority.Send);

            // Raised after the synchronous dispatcher call, so listeners see an empty `Columns`.
            OnPropertyChanged("Columns");
        }

        /// <summary>
        /// True only when a connection is given, this table's own connection checks fingerprints,
        /// and the given connection's fingerprint differs from the one recorded at column build
        /// time. If columns were never built, the recorded value is null, so any non-null
        /// fingerprint counts as changed.
        /// </summary>
        internal bool IsConnectionChanged(NetSuiteDataConnection selectedConnection)
        {
            bool isConnectionChanged =
                   false;
            if (selectedConnection != null
                && Connection.IsCheckFingerPrint()
                && _tableFingerPrint != selectedConnection.FingerPrint)
            {
                isConnectionChanged = true;
            }

            return isConnectionChanged;
        }

        /// <summary>
        /// Returns the parent's live collection of connections, not a copy.
        /// </summary>
        internal ObservableCollection<NetSuiteDataConnection> GetAllAVailableConnections()
        {
            return _parent.Connections;
        }
    }
}
