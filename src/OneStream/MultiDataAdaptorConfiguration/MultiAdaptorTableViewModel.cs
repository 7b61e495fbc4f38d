/*
 * Builds and refreshes the table of data-adaptor rows for one connection, and checks each row's
 * values against that connection. LoadRows gathers the tag anchors that belong to this connection
 * and are visible in the current segment or selected table. It reuses rows it already holds, adds
 * rows for new anchors, and drops rows whose anchor is gone. ValidateRows splits the rows into
 * chunks, validates them on parallel tasks, reads their values in batches and sets each row's
 * status, reporting progress to the parent. GenerateColumns builds the grid's columns in code on
 * the dispatcher thread: fixed columns first, then one per dimension. Initialise should run once
 * after construction so that columns and rows exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
using Common.Collections;
using Common.Converters;
using Common.Enums;
using Common.Extensions;
using Common.Testing;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common;
using DataAdaptors.Common.GenericDataConnection;
using DataAdaptors.Common.RefreshLinksService;
using DataAdaptors.Common.RefreshLinksService.Partitioners;
using EnsureThat;
using OneStream.Controls;
using OneStream.Models;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;
using OneStream.SingleDataAdaptorConfiguration;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using TaxonomyData;

namespace OneStream.MultiDataAdaptorConfiguration
{
    /// <summary>
    /// View model for one connection's table in the multi-adaptor configuration screen. It shares
    /// the document, adaptor type, view and busy message with its parent view model.
    /// </summary>
    public sealed class MultiAdaptorTableViewModel : ViewModel, IDocumentEditorStateAware
    {
        #region Fields  

        private readonly IValidationService _validationService;
        private readonly MultiAdaptorConfigurationViewModel _parent;
        private readonly ITablesDocumentEditor _tdevm;
        private readonly IDataService _dataService;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        /// <summary>
        /// Serialises calls to the parent's busy-message update, because chunk validations report
        /// progress from several thread-pool tasks at once.
        /// </summary>
        private readonly object _busyLock = new object();

        /// <summary>
        /// Replaced as a whole at the end of LoadRows, so bindings see one change notification
        /// rather than one per item.
        /// </summary>
        private ObservableCollection<MultiAdaptorConfigurationRowViewModel> _rows;
        /// <summary>
        /// Stays null until Columns is first read or ClearColumnsAndItsProperties runs. After that,
        /// GenerateColumns can add to it directly.
        /// </summary>
        private ObservableCollection<GridViewColumn> _columns;
        private Visibility _isVisible;

        #endregion

        #region Properties

        /// <summary>
        /// The connection whose anchors this table shows. Its State decides whether LoadRows keeps
        /// any rows at all.
        /// </summary>
        public OneStreamDataConnection Connection { get; }

        public IRatDocument Document => _parent.Document;

        public ObservableCollection<MultiAdaptorConfigurationRowViewModel> Rows
        {
            get => _rows;
            set => SetValue(ref _rows, value, nameof(Rows));
        }

        /// <summary>
        /// Created on first read so the grid can bind before GenerateColumns has run.
        /// </summary>
        public ObservableCollection<GridViewColumn> Columns => _columns ?? (_columns = new ObservableCollection<GridViewColumn>());
        public Visibility IsVisible
        {
            get => _isVisible;
            set => SetValue(ref _isVisible, value);
        }

        public IDocumentEditorState DocumentEditorState { get; }

        #endregion

        #region  CTOR

        /// <summary>
        /// All dependencies except the showTable flag are required, and Ensure throws on any null
        /// one. The table starts with no rows or columns until Initialise or LoadRows runs.
        /// </summary>
        public MultiAdaptorTableViewModel(IDocumentEditorState documentEditorState, OneStreamDataConnection conn, MultiAdaptorConfigurationViewModel parent, IValidationService validationService, IDataService dataService,
            ITablesDocumentEditor tdevm, bool showTable, IGenericDataObjectFactory genericDataObjectFactory, ITagAnchorNamingService tagAnchorNamingService)
        {
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
            Ensure.That(tdevm, nameof(tdevm)).IsNotNull();
            Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            Ensure.That(conn, nameof(conn)).IsNotNull();
            Ensure.That(parent, nameof(parent)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(tagAnchorNamingService, nameof(tagAnchorNamingService)).IsNotNull();

            DocumentEditorState = documentEditorState;
            _tdevm = tdevm;
            _genericDataObjectFactory = genericDataObjectFactory;
            _tagAnchorNamingService = tagAnchorNamingService;
            Connection = conn;
            _parent = parent;
            _validationService = validationService;
            _dataService = dataService;
            // showTable only sets the starting visibility. Callers can change IsVisible later.
            IsVisible = showTable? Visibility.Visible : Visibility.Collapsed;
            Rows = new ObservableCollection<MultiAdaptorConfigurationRowViewModel>();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Columns are generated before rows. LoadRows generates them again if this first call
        /// returned early because the parent had no view yet.
        /// </summary>
        public void Initialise()
        {
            GenerateColumns();
            LoadRows();
        }

        /// <summary>
        /// In a DPM document the visible containers are the tag ids of the selected table's cells,
        /// or none when no table is selected. Otherwise they are the ids of every anchor in the
        /// document's current segment.
        /// </summary>
        private IReadOnlyCollection<string> GetVisibleContainers()
        {
            return Document.IsDPMDocument 
                ? _tdevm.SelectedTable==null ? CollectionEx.Empty<string>() : _tdevm.SelectedTable.Cells.Select(c => c.TagIdRef).ToReadOnly() 
                : Document.TagAnchors.GetAnchorsByDocumentSegmentId(Document.CurrentSegment.SegmentId).Select(a => a.Id).ToReadOnly();
        }

        /// <summary>
        /// Maps anchor id to table cell only for a DPM document with a selected table. In every
        /// other case the map is empty, which LoadRows reads as "no table positions". ToDictionary
        /// throws if two cells share an anchor id.
        /// </summary>
        private IReadOnlyDictionary<string, ITableDataCellItem> GetTableCellByAnchorIdDictionary() =>
            Document.IsDPMDocument && _tdevm.SelectedTable != null
                ? _tdevm.SelectedTable.Cells.ToDictionary(c => c.Anchor.Id)
                : new Dictionary<string, ITableDataCellItem>();

        /// <summary>
        /// Narrows the anchors of the parent's adaptor type within the visible containers to those
        /// whose data names this connection's UniqueId.
        /// </summary>
        private IReadOnlyCollection<ITagAnchor> GetTagAnchorsForConnection(IReadOnlyCollection<string> visibleContainers)
        {
            return _parent.Document.TagAnchors
                .GetAnchorsByAdaptorType(_parent.AdaptorType, visibleContainers)
                .Where(anchor => GenericDataConnection.GetConnectionId(anchor.Data) == Connection.UniqueId).ToReadOnly();
        }
        /// <summary>
        /// Rebuilds Rows so that it holds exactly one row per anchor of this connection, reusing
        /// the row objects it already has. For example, with rows for anchors A and B and current
        /// anchors A and C, a row is made for C and B's row is dropped. The result is A and C,
        /// ordered by AnchorIndex. When the connection is not opened, the table ends up empty and
        /// the parent is told rows are excluded.
        /// </summary>
        public void LoadRows()
        {
            IReadOnlyDictionary<string, ITableDataCellItem> tableCellByAnchorId = GetTableCellByAnchorIdDictionary();
            IReadOnlyCollection<string> visibleContainers = GetVisibleContainers();
            // Existing anchor ids and row objects are captured before Rows is cleared, because the
            // clear would otherwise lose them.
            List<string> listOfAnchorsFromRows = Rows.Select(row => row.AnchorId).ToList();
            var tempCopyOfRows = Rows.ToList();

            Rows.Clear();
            // A connection that is not opened keeps no old rows. Rows built below are also not
            // added unless the state is Opened.
            if (Connection.State != ConnectionState.Opened)
                tempCopyOfRows.Clear();

            IReadOnlyCollection<ITagAnchor> connectionAllTagContainers = GetTagAnchorsForConnection(visibleContainers);
            // Only anchors without an existing row get a new row, so existing rows keep their
            // state.
            var localOfTagAnchorUI = connectionAllTagContainers.Where(anc => !listOfAnchorsFromRows.Contains(anc.Id)).ToList();
            var newRows = new List<MultiAdaptorConfigurationRowViewModel>();

            foreach (var anchor in localOfTagAnchorUI)
            {
                // Anchors with no data object are skipped and get no row.
                if (anchor.Data == null)
                    continue;

                var dataType = DataType.Text;
                var taxonomyId = String.Empty;
                var elementName = String.Empty;

                if (Document.IsDPMDocument)
                {
                    // In a DPM document the data type, element name and taxonomy come from the
                    // first tag, but only for anchors in the selected table that carry tags. Other
                    // anchors keep Text and empty strings.
                    if (tableCellByAnchorId.ContainsKey(anchor.Id) && anchor.Tags.Any())
                    {
                        IXbrlTag xbrlTag = Document.XbrlTags.Find(anchor.Tags.First());
                        dataType = xbrlTag.DataType;
                        elementName = xbrlTag.ElementName;
                        taxonomyId = xbrlTag.TaxonomyId;
                    }
                }
                else
                {
                    // Outside DPM the data type is derived from the data object's type alone.
                    dataType = _validationService.GetTagDataType(anchor.Data.Type, string.Empty);
                }
                var row = new MultiAdaptorConfigurationRowViewModel(this)
                {
                    DataObject = anchor.Data,
                    Anchor = anchor,
                    DataType = dataType,
                    TaxonomyId = taxonomyId,
                    ElementName = elementName,
                };
                // New rows are initialised here, so the loop further down re-initialises only rows
                // carried over from before.
                row.Initialise();

                // The map is non-empty only for a DPM document with a selected table. The anchor's
                // cell is then looked up by id and its position copied to the row.
                if (tableCellByAnchorId.Any())
                {
                    var cell = tableCellByAnchorId[anchor.Id];
                    row.TablePosition = cell.Position;
                }

                if (Connection.State == ConnectionState.Opened)
                {
                    tempCopyOfRows.Add(row);
                    newRows.Add(row);
                }
            }

            // Removes carried-over and new rows whose anchor no longer belongs to this connection,
            // and every row when the connection is not opened.
            IReadOnlyCollection<MultiAdaptorConfigurationRowViewModel> rowsToDelete = GetRowsToDelete(tempCopyOfRows, connectionAllTagContainers);

            foreach (var row in rowsToDelete)
            {
                tempCopyOfRows.Remove(row);
            }

            foreach (var row in tempCopyOfRows)
            {
                // The position is read fresh for every kept row, from the table cell in a DPM
                // document or from the tag anchor otherwise. It later sets the row order.
                row.AnchorIndex = Document.IsDPMDocument ? Document.TableCells.GetCellByAnchorRef(row.Anchor.Id).Position : Document.TagAnchors.Find(row.Anchor.Id).Position;
                row.ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(row.Anchor, Document);
                // Carried-over rows are initialised again so they pick up any changes to their
                // anchor. New rows skip this because they were initialised above.
                if (!newRows.Contains(row))
                {
                    row.Initialise();
                }
            }

            _parent.AreRowsExcluded = !(Connection.State == ConnectionState.Opened);

            // Rows and columns feed the grid, so they are replaced on the dispatcher thread.
            Dispatcher.Invoke(() =>
            {
                // Covers a first GenerateColumns call that returned early because the parent's
                // view did not exist yet.
                if (_columns == null || _columns.Count == 0)
                {
                    GenerateColumns();
                }

                Rows = new ObservableCollection<MultiAdaptorConfigurationRowViewModel>(tempCopyOfRows.OrderBy(row => row.AnchorIndex));
            });
        }

        /// <summary>
        /// A row is dropped when it is non-null and its anchor is missing from the connection's
        /// anchors, or when the connection is not opened at all.
        /// </summary>
        private IReadOnlyCollection<MultiAdaptorConfigurationRowViewModel> GetRowsToDelete(IEnumerable<MultiAdaptorConfigurationRowViewModel> tempCopyOfRows, IReadOnlyCollection<ITagAnchor> connectionAllTagContainers) =>
            tempCopyOfRows.Where(row => row != null && !connectionAllTagContainers.Contains(row.Anchor) || Connection.State != ConnectionState.Opened)
                .ToReadOnly();

        /// <summary>
        /// The element name and taxonomy id passed to validation come from the anchor's first tag.
        /// When the anchor has no tags, both are empty strings.
        /// </summary>
        private DataAdaptorStatus ValidateAndGetDataAdaptorStatus(string lastReadValue, string typeName, ITagAnchor anchor)
        {
            // The status starts as Fail and becomes Pass only when the validation service
            // accepts the value.
            var status = DataAdaptorStatus.Fail;

            var xbrlTagId = anchor.Tags.FirstOrDefault();
            var displayItemName = string.Empty;
            var taxonomyId = string.Empty;
            if (xbrlTagId != null)
            {
                IXbrlTag xbrlTag = Document.XbrlTags.Find(xbrlTagId);
                displayItemName = xbrlTag.ElementName;
                taxonomyId = xbrlTag.TaxonomyId;
            }

            var validationResult = _validationService.ValidateValue(Document.FormatCulture, lastReadValue, typeName, displayItemName, taxonomyId, Document.IsDPMDocument);

            if (validationResult.IsValid)
            {
                status = DataAdaptorStatus.Pass;
            }
            return status;
        }

        /// <summary>
        /// Splits the rows into index-range chunks with the partitioner, using the configured
        /// cells-per-request setting, and runs each chunk on its own task. Task.WaitAll blocks the
        /// caller until every chunk has finished, and rethrows any exception a task did not catch.
        /// </summary>
        private void ValidateRows(ICollection<MultiAdaptorConfigurationRowViewModel> rows)
        {
            var validatedRowCount = 0;
            // The chunk ranges index into this copy, so later changes to the source collection
            // cannot shift them.
            var rowList = rows.ToList();
            IEnumerable<RangeChunkInfo<OneStreamDataConnection>> chunks = new ChunkRangePartitioner<OneStreamDataConnection>(new ChunkPartitionerSettings(2, 100,
                CustomAppSettingsSectionBase<OneStreamAppSettings>.Current.CellsPerRequest)).CreateChunks(rows.Count);

            Task.WaitAll(chunks.Select(chunk => Task.Run(() =>
            {
                ValidateRowChunk(rowList, chunk, ref validatedRowCount);
            })).ToArray());
        }

        /// <summary>
        /// For each group range in the chunk: resets and validates the rows' members, reads all
        /// their values in one batch call, then sets each row's value and status. The shared
        /// counter is then raised and the parent's busy message updated.
        /// </summary>
        private void ValidateRowChunk(List<MultiAdaptorConfigurationRowViewModel> rows, RangeChunkInfo<OneStreamDataConnection> chunk, ref int validatedRowCount)
        {
            foreach (var range in chunk.GetGroupRanges())
            {
                var localRows = rows.GetRange(range.StartIndex, range.Count);

                foreach (MultiAdaptorConfigurationRowViewModel row in localRows)
                {
                    ResetRowState(row);
                    row.ValidateMembers();
                }

                var dataAdaptor = GetDataAdaptor();
                // Each request is built from a clone of the row's data object, mapped by the
                // adaptor for this document and connection. The row's own data object is not
                // passed to the adaptor.
                var completeDataObjects = localRows.Select(row => GetCompleteDataObject(dataAdaptor, row)).ToReadOnly();

                // Values come back as a list that is paired with the rows by position. Zip stops
                // at the shorter list, so rows beyond the returned values keep their reset state.
                List<string> readvalues = Connection.GetBatchCellsData(completeDataObjects).ToList();

                foreach (var (row, value) in localRows.Zip(readvalues, Tuple.Create))
                {
                    try
                    {
                        // For enumeration and boolean rows this turns the raw read into a label
                        // and value pair. For other types the enum value is empty and the raw read
                        // is kept.
                        var (fetchedEnumValue, fetchedValue) = GetValueToAssign(row, value);

                        if (!Document.IsDPMDocument && row.DataType == DataType.Enumeration && String.IsNullOrEmpty(fetchedValue))
                        {
                            //for Dimension string fetchedValue is empty hence setting to default "0"
                            row.LastReadValue = "0";
                        }
                        else
                        {
                            row.LastReadEnumValue = fetchedEnumValue;
                            row.LastReadValue = fetchedValue;
                        }

                        // The value is checked only when every dimension member is valid.
                        // Otherwise the row is a Fail and LastReadValueValid stays false from
                        // the reset.
                        if (row.AreAllDimensionValid())
                        {
                            // The value is first converted to the document's format culture, then
                            // validated against the data object's type and the anchor's tag.
                            row.Status = ValidateAndGetDataAdaptorStatus(_dataService.GetFormatCultureBasedValue(Document.FormatCulture, row.DataObject.Type, row.LastReadValue), row.DataObject.Type,
                            row.Anchor);
                            row.LastReadValueValid = !(row.Status == DataAdaptorStatus.Fail);
                        }
                        else
                            row.Status = DataAdaptorStatus.Fail;
                    }
                    catch
                    {
                        row.Status = DataAdaptorStatus.Fail;
                    }
                }

                // Interlocked keeps the shared count correct while several chunk tasks add to it
                // at the same time.
                Interlocked.Add(ref validatedRowCount, localRows.Count);

                lock (_busyLock)
                {
                    _parent.UpdateBusyMessage(validatedRowCount, rows.Count);
                }
            }
        }

        /// <summary>
        /// Clears the results of any earlier validation, so a row that fails before being read
        /// shows as invalid rather than keeping an old Pass.
        /// </summary>
        private void ResetRowState(MultiAdaptorConfigurationRowViewModel row)
        {
            row.Status = DataAdaptorStatus.Unvalidated;
            row.SetAllDimensionsSelectedMembersInvalid();
            row.LastReadValueValid = false;
        }

        /// <summary>
        /// The adaptor service is expected to return a OneStreamDataAdaptor for the parent's
        /// adaptor type. Any other type makes the cast throw, which fails the whole chunk.
        /// </summary>
        private OneStreamDataAdaptor GetDataAdaptor() => (OneStreamDataAdaptor)_dataService.GetAdaptor(_parent.AdaptorType);

        private IGenericDataObject GetCompleteDataObject(OneStreamDataAdaptor dataAdaptor, MultiAdaptorConfigurationRowViewModel row) =>
            dataAdaptor.GetMappedValueDataObjects(_genericDataObjectFactory.Clone(row.DataObject), Document, Connection);

        /// <summary>
        /// Matches the trimmed read against both the label and the value of the row's enumeration
        /// members. For example, a read of " Yes " matching a member with label "Yes" and value "1"
        /// gives ("Yes", "1"). An empty read, no match, or a match with a null value returns the
        /// read unchanged in both places.
        /// </summary>
        private (string enumValue, string value) GetValueToAssign(MultiAdaptorConfigurationRowViewModel row, string fetchedValue)
        {
            if (row.DataType == DataType.Enumeration || row.DataType == DataType.Boolean)
            {
                var listBoxItem = !String.IsNullOrEmpty(fetchedValue) ? GetEnumerationMembers(row).FirstOrDefault(mem => mem.Label == fetchedValue.Trim() || mem.Value == fetchedValue.Trim()) : null;
                return listBoxItem?.Value == null ? (fetchedValue, fetchedValue) : (listBoxItem.Label, listBoxItem.Value);
            }
            return (String.Empty, fetchedValue);
        }

        private IReadOnlyCollection<TaxonomyData.EnumMember> GetEnumerationMembers(MultiAdaptorConfigurationRowViewModel row) =>
            _validationService.GetEnumerationMembers(row.DataObject.Type, row.TaxonomyId, row.ElementName, Document.IsDPMDocument);

        /// <summary>
        /// Returns without changes when the parent has no view. Otherwise it clears the old columns
        /// and builds new ones in a fixed order: status, position, container name, one per
        /// dimension, last read value, then source value.
        /// </summary>
        private void GenerateColumns()
        {
            if (_parent.View == null)
                return;

            ClearColumnsAndItsProperties();
            GridViewDataColumn statusColumn = null;
            GridViewDataColumn positionColumn = null;
            GridViewDataColumn containerNameColumn = null;
            GridViewDataColumn lastReadValueColumn = null;
            GridViewDataColumn sourceValueColumn = null;
            List<GridViewDataColumn> columns = new List<GridViewDataColumn>();

            // The columns are dependency objects, so they are created on the dispatcher thread
            // that owns the grid.
            Dispatcher.Invoke(() =>
            {
                // The status column displays the data object's adaptor status as an icon, but
                // sorts, groups and filters on the row's own Status property.
                statusColumn = new GridViewDataColumn()
                {
                    UniqueName = "Status",
                    DataMemberBinding = new Binding("DataObject.AdaptorStatus"),
                    Header = DataAdaptors.Common.Properties.Resources.MultiDataAdaptorConfigurationStatusColumn,
                    SortMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.Status),
                    GroupMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.Status),
                    FilterMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.Status),
                    IsSortable = true,
                    IsGroupable = true,
                    IsReadOnly = true,
                    DataType = typeof(DataAdaptorStatus),
                    Width = new Telerik.Windows.Controls.GridViewLength(25),
                    CellTemplate = GetCellTemplateForImage("DataObject.AdaptorStatus")
                };

                positionColumn = new GridViewDataColumn()
                {
                    UniqueName = "Position",
                    DataMemberBinding = new Binding(nameof(MultiAdaptorConfigurationRowViewModel.Position)),
                    Header = DataAdaptors.Common.Properties.Resources.MultiDataAdaptorConfigurationPositionColumn,
                    SortMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.Position),
                    GroupMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.Position),
                    FilterMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.Position),
                    IsFilterable = true,
                    IsSortable = true,
                    IsGroupable = true,
                    DataType = typeof(string),
                    IsReadOnly = true
                };

                containerNameColumn = new GridViewDataColumn()
                {
                    UniqueName = "ContainerName",
                    DataMemberBinding = new Binding(nameof(MultiAdaptorConfigurationRowViewModel.ContainerName)),
                    Header = DataAdaptors.Common.Properties.Resources.MultiDataAdaptorConfigurationContainerNameColumn,
                    DataType = typeof(string),
                    SortMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.ContainerName),
                    GroupMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.ContainerName),
                    FilterMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.ContainerName),
                    IsFilterable = true,
                    IsSortable = true,
                    IsGroupable = true,
                    IsReadOnly = true
                };


                // One editable column per dimension, in the order of OneStreamDimension.All. Each
                // binds to a row property named after the dimension.
                foreach (OneStreamDimension dimension in OneStreamDimension.All)
                {
                    var dimensionBinding = new Binding(dimension.Name)
                    {
                        Mode = BindingMode.OneWay,
                    };

                    // Turns on detailed WPF binding trace output for each dimension binding.
                    PresentationTraceSources.SetTraceLevel(dimensionBinding, PresentationTraceLevel.High);
                    columns.Add(new GridViewDataColumn()
                    {
                        UniqueName = dimension.Name,
                        DataMemberBinding = dimensionBinding,
                        Header = dimension.Name,
                        DataType = typeof(MemberViewModel),
                        FilterMemberPath = dimension.Name + nameof(MemberViewModel.DisplayText),
                        FilterMemberType = typeof(string),
                        IsFilterable = true,
                        IsSortable = false,
                        IsGroupable = false,
                        IsResizable = true,
                        Width = 200,
                        CellTemplate = GetCellTemplate(dimension.Name),
                        CellEditTemplate = GetCellEditTemplate(dimension.Name),
                        CellStyleSelector = GetCellStyleSelector(dimension.Name),
                    });
                }

                lastReadValueColumn = new GridViewDataColumn()
                {
                    UniqueName = "LastReadValueFormatted",
                    DataMemberBinding = new Binding(nameof(MultiAdaptorConfigurationRowViewModel.LastReadValueFormatted)),
                    Header = DataAdaptors.Common.Properties.Resources.MultiDataAdaptorConfigurationLastReadValueFormattedColumn,
                    DataType = typeof(string),
                    SortMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.LastReadValueFormatted),
                    GroupMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.LastReadValueFormatted),
                    FilterMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.LastReadValueFormatted),
                    IsFilterable = true,
                    IsSortable = true,
                    IsGroupable = true,
                    IsReadOnly = true
                };

                sourceValueColumn = new GridViewDataColumn()
                {
                    UniqueName = "SourceValue",
                    DataMemberBinding = new Binding(nameof(MultiAdaptorConfigurationRowViewModel.SourceValue)),
                    Header = DataAdaptors.Common.Properties.Resources.MultiDataAdaptorConfigurationSourceValueColumn,
                    SortMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.SourceValue),
                    GroupMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.SourceValue),
                    FilterMemberPath = nameof(MultiAdaptorConfigurationRowViewModel.SourceValue),
                    IsFilterable = true,
                    IsSortable = true,
                    IsGroupable = true,
                    DataType = typeof(string),
                    IsReadOnly = true
                };
            });

            // Adds the columns at Send priority. Earlier, ClearColumnsAndItsProperties has either
            // cleared _columns or created it, so it is never null here.
            Dispatcher.Invoke(() =>
            {
                _columns.Add(statusColumn);
                _columns.Add(positionColumn);
                _columns.Add(containerNameColumn);
                foreach (var col in columns)
                {
                    _columns.Add(col);
                }
                _columns.Add(lastReadValueColumn);
                _columns.Add(sourceValueColumn);
                OnPropertyChanged(nameof(Columns));
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Styles each dimension cell by the named field. The selector chooses between the error
        /// style and the disabled style built below.
        /// </summary>
        private StyleSelector GetCellStyleSelector(string dimensionConfig)
        {
            return new DataAdaptorCellStyleSelector
            {
                Field = dimensionConfig,
                ErrorStyle = GetErrorStyle(),
                DisabledStyle = GetDisabledStyle(),
            };
        }

        /// <summary>
        /// A vertical gradient background, running from the top centre (0.5, 0) to the bottom
        /// centre (0.5, 1), for cells in error.
        /// </summary>
        private static Style GetErrorStyle()
        {
            var gradientStops = new GradientStopCollection();
            var converter = new System.Windows.Media.ColorConverter();
            var startColor = converter.ConvertFromInvariantString("#FFFCDCDC");
            var endColor = converter.ConvertFromInvariantString("#FFFCC1C1");
            gradientStops.Add(new GradientStop() { Color = (System.Windows.Media.Color)startColor });
            gradientStops.Add(new GradientStop((System.Windows.Media.Color)endColor, 1));
            var brush = new LinearGradientBrush(gradientStops, new Point(0.5, 0), new Point(0.5, 1));
            var backgroundSetter = new Setter(Control.BackgroundProperty, brush);

            return new Style(typeof(GridViewCell))
            {
                Setters =
                {
                    backgroundSetter
                }
            };
        }

        /// <summary>
        /// Same vertical gradient layout as the error style, but it also sets IsEnabled to false so
        /// the cell cannot be edited.
        /// </summary>
        private static Style GetDisabledStyle()
        {
            var gradientStops = new GradientStopCollection();
            var converter = new System.Windows.Media.ColorConverter();
            var startColor = converter.ConvertFromInvariantString("#FFE6E6E6");
            var endColor = converter.ConvertFromInvariantString("#FFAAAAAA");
            gradientStops.Add(new GradientStop() { Color = (System.Windows.Media.Color)startColor });
            gradientStops.Add(new GradientStop((System.Windows.Media.Color)endColor, 1));
            var brush = new LinearGradientBrush(gradientStops, new Point(0.5, 0), new Point(0.5, 1));
            var backgroundSetter = new Setter(Control.BackgroundProperty, brush);
            var setter = new Setter(UIElement.IsEnabledProperty, false);
            return new Style(typeof(GridViewCell))
            {
                Setters =
                {
                    backgroundSetter,
                    setter,
                },
            };
        }

        /// <summary>
        /// Shows a 16 by 16 status image. The same bound value is converted to an image source and
        /// is also set, unconverted, as the automation help text.
        /// </summary>
        private DataTemplate GetCellTemplateForImage(string binding)
        {
            var dataTemplate = new DataTemplate();
            var stackPanelElement = new FrameworkElementFactory(typeof(StackPanel));
            stackPanelElement.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            var imageElement = new FrameworkElementFactory(typeof(Image));
            imageElement.SetValue(FrameworkElement.WidthProperty, 16d);
            imageElement.SetValue(FrameworkElement.HeightProperty, 16d);
            imageElement.SetBinding(Image.SourceProperty,
                new Binding(binding)
                {
                    Converter = new DataAdaptorStatusToImageConverter(),
                    Mode = BindingMode.OneWay
                });
            imageElement.SetBinding(AutomationHelper.HelpTextProperty, new Binding(binding) { Mode = BindingMode.OneWay});
            
            stackPanelElement.AppendChild(imageElement);

            dataTemplate.VisualTree = stackPanelElement;
            // Sealing makes the template read-only so it can be shared by every cell in the
            // column.
            dataTemplate.Seal();
            return dataTemplate;
        }

        /// <summary>
        /// Shows a dimension's member as an icon followed by its display text. Both are read from
        /// the row property named after the dimension.
        /// </summary>
        private DataTemplate GetCellTemplate(string dimensionConfig)
        {
            var dataTemplate = new DataTemplate();
            var stackPanelElement = new FrameworkElementFactory(typeof(StackPanel));
            stackPanelElement.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            var imageElement = new FrameworkElementFactory(typeof(Image));
            imageElement.SetValue(FrameworkElement.WidthProperty, 16d);
            imageElement.SetValue(FrameworkElement.HeightProperty, 16d);
            imageElement.SetBinding(Image.SourceProperty,
                new Binding(dimensionConfig + "." + nameof(MemberViewModel.Icon))
                {
                    Mode = BindingMode.OneWay
                });
            var textElement = new FrameworkElementFactory(typeof(TextBlock));
            textElement.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 0, 0, 0));
            textElement.SetBinding(TextBlock.TextProperty,
                new Binding(dimensionConfig + "." + nameof(MemberViewModel.DisplayText))
                {
                    Mode = BindingMode.OneWay
                });
            stackPanelElement.AppendChild(imageElement);
            stackPanelElement.AppendChild(textElement);

            dataTemplate.VisualTree = stackPanelElement;
            dataTemplate.Seal();
            return dataTemplate;
        }

        /// <summary>
        /// The edit template is a member selector. It binds its display type both ways to
        /// &lt;dimension&gt;DisplayItemType, its items to &lt;dimension&gt;Collection, its
        /// selection both ways to the dimension property itself, and its view model to the whole
        /// row.
        /// </summary>
        private static DataTemplate GetCellEditTemplate(string dimension)
        {
            var dataTemplate = new DataTemplate();
            var memberSelectorControl = new FrameworkElementFactory(typeof(MemberSelectorControl));

            memberSelectorControl.SetBinding(MemberSelectorControl.ItemsDisplayTypeProperty,
                new Binding(dimension + "DisplayItemType")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            memberSelectorControl.SetBinding(MemberSelectorControl.ItemsProperty,
                new Binding(dimension + "Collection")
                {
                    Mode = BindingMode.OneWay
                });
            memberSelectorControl.SetBinding(MemberSelectorControl.SelectedItemProperty,
                new Binding(dimension)
                {
                    Mode = BindingMode.TwoWay
                });
            memberSelectorControl.SetBinding(MemberSelectorControl.ViewModelProperty,
                new Binding(".")
                {
                    Mode = BindingMode.OneWay
                });

            dataTemplate.VisualTree = memberSelectorControl;
            dataTemplate.Seal();
            return dataTemplate;
        }

        /// <summary>
        /// Forwards the dirty-document event to the parent so a row edit can mark the document as
        /// changed.
        /// </summary>
        internal void RaiseSetIsDirtyDocumentEvent()
        {
            _parent.RaiseSetIsDirtyDocumentEvent();
        }

        /// <summary>
        /// Validates the current Rows collection and blocks until every chunk has finished.
        /// </summary>
        internal void ValidateRows()
        {
            ValidateRows(Rows);
        }

        internal void ClearDynamicPropertiesOfRows()
        {
            foreach (MultiAdaptorConfigurationRowViewModel row in Rows)
            {
                row.ClearDynamicProperties();
            }
        }

        /// <summary>
        /// Strips bindings, paths, header and filters from every current column before emptying the
        /// collection, and clears the grid's command bindings. When no collection exists yet, one
        /// is created instead, so _columns is never null after this call.
        /// </summary>
        internal void ClearColumnsAndItsProperties()
        {
            if (_columns != null)
            {
                Dispatcher.Invoke(() =>
                {
                    _parent.Grid?.CommandBindings.Clear();
                    foreach (var c in _columns)
                    {
                        c.InputBindings.Clear();
                        c.CommandBindings.Clear();
                        c.BindingGroup?.Items.Clear();
                        c.DataContext = null;
                        c.FilterMemberPath = string.Empty;
                        c.GroupMemberPath = string.Empty;
                        c.SortMemberPath = string.Empty;
                        c.Header = string.Empty;
                        c.ClearFilters();
                    }
                    _columns.Clear();
                }, DispatcherPriority.Send);
            }
            else
                _columns = new ObservableCollection<GridViewColumn>();

            OnPropertyChanged(nameof(Columns));
        }

        internal bool IsConnectionChanged(OneStreamDataConnection selectedConnection)
        {
            return false;
        }
        
        #endregion
    }
}
