using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using DataAdaptors.Common.RefreshLinksService.Partitioners;
using Services.Contracts;
using Services.Contracts.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using EnsureThat;
using Common.Converters;
using Essbase.Controls;
using static Essbase.Enums;
using Common.Extensions;
using Services.Presentation.Contracts;
using Data.Enums;
using Data;
using Common;
using Data.Interfaces;
using Common.Enums;
using Common.Testing;
using Services.Contracts.Validation;
using DataAdaptors.Common.RefreshLinksService;
using System.Threading;
using Common.ViewModelInfrastructure;
using TaxonomyData;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace Essbase
{
    public class EssbaseMultiAdaptorTableViewModel : ViewModel, IDocumentEditorStateAware
    {
        private readonly IValidationService _validationService;
        private readonly EssbaseMultiAdaptorConfigurationViewModel _parent;
        private readonly ITablesDocumentEditor _tdevm;
        private readonly IDataService _dataService;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;

        private readonly Dictionary<MappingIdentifierType, string> _defaultedDimensionColumns;
        private string _tableFingerPrint;

        private ObservableCollection<EssbaseMultiAdaptorConfigurationRowViewModel> _rows;
        private ObservableCollection<GridViewColumn> _columns;
        private Visibility _isVisible;

        public EssbaseDataConnection Connection { get; }


        public IDocumentEditorState DocumentEditorState { get; }

        public IRatDocument Document => _parent.Document;

        public ObservableCollection<EssbaseMultiAdaptorConfigurationRowViewModel> Rows
        {
            get { return _rows; }
            set { SetValue(ref _rows, value); }
        }

        public ObservableCollection<GridViewColumn> Columns => _columns ??
            (_columns = new ObservableCollection<GridViewColumn>());

        public Visibility IsVisible
        {
            get { return _isVisible; }
            set { SetValue(ref _isVisible, value); }
        }

        /// <summary>
        /// Lock object for busy message thread sync
        /// </summary>
        private readonly object _busyLock = new object();

        #region Constructor(s)

        public EssbaseMultiAdaptorTableViewModel(IDocumentEditorState documentEditorState,
            EssbaseDataConnection conn, EssbaseMultiAdaptorConfigurationViewModel parent,
            IValidationService validationService, IDataService dataService, ITablesDocumentEditor tdevm,
            bool showTable, IGenericDataObjectFactory genericDataObjectFactory, ITagAnchorNamingService tagAnchorNamingService)
        {
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
            Ensure.That(tdevm, "tdevm").IsNotNull();
            Ensure.That(genericDataObjectFactory, "genericDataObjectFactory").IsNotNull();
            Ensure.That(conn, "conn").IsNotNull();
            Ensure.That(parent, "parent").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(tagAnchorNamingService, "tagAnchorNamingService").IsNotNull();

            DocumentEditorState = documentEditorState;
            _tdevm = tdevm;
            _genericDataObjectFactory = genericDataObjectFactory;
            _tagAnchorNamingService = tagAnchorNamingService;
            Connection = conn;
            _parent = parent;
            _validationService = validationService;
            _dataService = dataService;
            // Filled by GenerateColumns with the dimension chosen for each standard mapping type,
            // and read by IsConnectionChanged.
            _defaultedDimensionColumns = new Dictionary<MappingIdentifierType, string>();
            IsVisible = showTable ? Visibility.Visible : Visibility.Collapsed;
            Rows = new ObservableCollection<EssbaseMultiAdaptorConfigurationRowViewModel>();
        }
        #endregion

        #region Public Method(s)

        /// <summary>
        /// Initialise Rows and Columns
        /// </summary>
        public void Initialise()
        {
            // Columns are generated before rows are loaded, because LoadRows regenerates columns
            // only when none exist.
            GenerateColumns();
            LoadRows();
        }

        public void LoadRows()
        {
            // Rows are rebuilt only when the connection's configuration fingerprint matches. When
            // it does not match, any existing rows are dropped and nothing else changes.
            if (Connection.DoesConfigFingerPrintMatched(Connection.FingerPrint))
            {
                var originalAndNewAnchorsEqual = new Dictionary<string, ITableDataCellItem>();
                var cellValuesFromTable = new List<string>();

                if (!Document.IsDPMDocument)
                {
                    // For non-DPM documents the candidate anchors are those of the current
                    // segment. For DPM documents they come from the cells of the selected table,
                    // and none are found if no table is selected.
                    cellValuesFromTable = Document.TagAnchors.GetAnchorsByDocumentSegmentId(Document.CurrentSegment.SegmentId).Select(a => a.Id).ToList();
                }
                else
                {
                    if (_tdevm.SelectedTable != null)
                    {
                        cellValuesFromTable = _tdevm.SelectedTable.Cells.Select(c => c.TagIdRef).ToList();
                        // Keyed by anchor id. ToDictionary throws if two cells share an anchor id.
                        originalAndNewAnchorsEqual = _tdevm.SelectedTable.Cells.ToDictionary(c => c.Anchor.Id, c => c);
                    }
                }

                var listOfAnchorsFromRows = Rows.Select(row => row.AnchorId).ToList();

                var tempCopyOfRows = Rows.ToList();
                // Rows is cleared here, but the existing row objects live on in tempCopyOfRows so
                // they can be kept and refreshed rather than rebuilt.
                Rows.Clear();

                // The existing rows should be removed when the connection state is closed or canceled.
                if (Connection.ConnectionState != EssbaseConnectionState.ConnectionOpen)
                {
                    tempCopyOfRows.Clear();
                }

                // Only anchors of this adaptor type whose configuration carries this connection's
                // UniqueId as ConnectionId belong to this table.
                var connectionAllTagContainers = _parent.Document.TagAnchors
                    .GetAnchorsByAdaptorType(_parent.AdaptorType, cellValuesFromTable)
                    .Where(anchor => anchor.Data.Configuration.ContainsKey("ConnectionId") &&
                                  anchor.Data.Configuration["ConnectionId"] ==
                                                                        this.Connection.UniqueId).ToList();

                // Anchors that already have a row are skipped, so only anchors without a row get a
                // new row view model.
                var containersNotInTab = connectionAllTagContainers.Where(anc => !listOfAnchorsFromRows.Contains(anc.Id)).ToList();

                var newRow = new List<EssbaseMultiAdaptorConfigurationRowViewModel>();
                foreach (var tag in containersNotInTab)
                {
                    if (tag.Data != null)
                    {
                        var dataType = DataType.Text;
                        var taxonomyId = string.Empty;
                        var elementName = string.Empty;
                        if (_parent.Document.IsDPMDocument)
                        {
                            // In a DPM document, data type, element and taxonomy are taken from
                            // the first XBRL tag only when the anchor is one of the selected
                            // table's cells. Otherwise the Text default stays.
                            if (originalAndNewAnchorsEqual.ContainsKey(tag.Id))
                            {
                                var firstTag = _parent.Document.XbrlTags.Find(tag.Tags.First());
                                dataType = firstTag.DataType;
                                elementName = firstTag.ElementName;
                                taxonomyId = firstTag.TaxonomyId;
                            }
                        }
                        else
                        {
                            dataType = _validationService.GetTagDataType(tag.Data.Type, string.Empty);
                        }

                        var rowViewModel =
                            new EssbaseMultiAdaptorConfigurationRowViewModel(this)
                            {
                                DataObject = tag.Data,
                                Anchor = tag,
                                DataType = dataType,
                                TaxonomyId = taxonomyId,
                                ElementName = elementName
                            };

                        rowViewModel.Initialise();

                        // The below condition will be hit for documents which already have Anchors in the Document Model.
                        if (originalAndNewAnchorsEqual.Any())
                        {
                            // This lookup runs for every new tag once the dictionary has any
                            // entries. The indexer throws KeyNotFoundException for a tag that is
                            // not among the selected table's cells.
                            var item = originalAndNewAnchorsEqual[tag.Id];
                            rowViewModel.TablePosition = item.Position;
                        }

                        // New rows are kept only while the connection is open. Rows built on a
                        // closed connection are discarded.
                        if (Connection.ConnectionState == EssbaseConnectionState.ConnectionOpen)
                        {
                            tempCopyOfRows.Add(rowViewModel);
                            newRow.Add(rowViewModel);
                        }
                    }
                }
                
                // Drops rows whose anchor no longer belongs to this connection, or all rows when
                // the connection is not open. The ToReadOnly snapshot allows removing from
                // tempCopyOfRows while iterating.
                foreach (var row in tempCopyOfRows.Where(row => row != null && (!connectionAllTagContainers.Contains(row.Anchor) || Connection.ConnectionState != EssbaseConnectionState.ConnectionOpen)).ToReadOnly())
                {
                    tempCopyOfRows.Remove(row);
                }

                foreach (var row in tempCopyOfRows)
                {
                    // AnchorIndex is the ordering key for the final Rows collection. It comes from
                    // the table cell position in DPM documents and from the anchor position
                    // otherwise.
                    row.AnchorIndex = Document.IsDPMDocument
                        ? Document.TableCells.GetCellByAnchorRef(row.Anchor.Id).Position
                        : Document.TagAnchors.Find(row.Anchor.Id).Position;

                    row.ContainerName = this._tagAnchorNamingService.GetTagAnchorShortName(row.Anchor,Document);

                    // Rows that survive from the previous load are initialised again and re-read
                    // their members from the data object configuration. Rows just created were
                    // already initialised above.
                    if(!newRow.Contains(row))
                    {
                        row.Initialise();
                        row.RefreshMembersFromTheDataObjectConfiguration();
                    }
                }

                _parent.AreRowsExcluded = Connection.ConnectionState != EssbaseConnectionState.ConnectionOpen;

                // Ensure thread-safe UI operations
                Dispatcher.Invoke(() =>
                {
                    // Generate the columns if none exist yet
                    if (_columns == null || !_columns.Any())
                    {
                        GenerateColumns();
                    }

                    // Rows is replaced as a whole on the UI thread, so the grid gets one new
                    // collection sorted by AnchorIndex rather than many single change
                    // notifications.
                    Rows = new ObservableCollection<EssbaseMultiAdaptorConfigurationRowViewModel>(tempCopyOfRows.OrderBy(row => row.AnchorIndex));
                });
            }
            else
            {
                if (Rows.Count > 0)
                {
                    Rows = new ObservableCollection<EssbaseMultiAdaptorConfigurationRowViewModel>();
                }
            }
        }

        /// <summary>
        /// Returns OK only when the validation service accepts the value, and Error otherwise. When
        /// the anchor has no tags, empty element and taxonomy names are passed.
        /// </summary>
        private DataAdaptorStatus ValidateAndGetDataAdaptorStatus(string lastReadValue, string typeName, ITagAnchor anchor)
        {
            var status = DataAdaptorStatus.Fail;
            // Only the first tag of the anchor is used for validation.
            var tag = anchor.Tags.FirstOrDefault();
            var elementName = String.Empty;
            var taxonomyId = String.Empty;
            if(tag!=null)
            {
                var xbrlTag =
                    Document.XbrlTags.Find(tag);
                elementName = xbrlTag.ElementName;
                taxonomyId = xbrlTag.TaxonomyId;
            }
            var result = _validationService.ValidateValue(Document.FormatCulture,lastReadValue, typeName, elementName, taxonomyId, Document.IsDPMDocument);
            if (result.IsValid)
            {
                status = DataAdaptorStatus.Pass;
            }
            return status;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// This is the main method responsable for recalculate the status of the rows
        /// The rows are split in chunks using a ChunkRangePartitioner and each chunk is processed in its own task
        /// </summary>
        /// <param name="rows">ICollection of rows that have to be validated</param>
        private void ValidateRows(ICollection<EssbaseMultiAdaptorConfigurationRowViewModel> rows)
        {
            // Here an integer is going to be passed to the ValidateRowChunk method, in order to see the progress of the operation
            int validatedRowCount = 0;

            // This is the ICollection that is going to be use by the ValidateRowChunk method
            // It has to be a List because the ValidateRowChunk uses a method created for Lists that it is not contained in the ICollection interface or in the IEnumerable
            List<EssbaseMultiAdaptorConfigurationRowViewModel> rowList = rows.ToList();

            // Passing to Chunks the ICollection of rows
            // This is the result of the ChunkPartitioner
            
            IEnumerable<RangeChunkInfo<EssbaseDataConnection>> chunks = new ChunkRangePartitioner<EssbaseDataConnection>(
                    new ChunkPartitionerSettings(preferredCellGroupSize: 1,
                                                 maxDegreeOfParallelism: 1,
                                                 minItemsPerParallel: 100))
                    .CreateChunks(rows.Count);

            // Blocks the caller until every chunk task has finished. All chunks share
            // validatedRowCount by ref, so progress is added with Interlocked rather than a plain
            // increment. With maxNumberOfChunks set to 1 there is normally a single task, but the
            // code stays correct if the settings are raised.
            Task.WaitAll(chunks
                    .Select(chunk => Task.Run(
                        () => ValidateRowChunk(rowList, chunk, ref validatedRowCount))
                    ).ToArray());
        }

        /// <summary>
        /// Inside this chunk we have again a partition of ranges, this is the in order to make each calculation more effective
        /// </summary>
        /// <param name="chunk">This parameter serve to create again more ranges of the chunk</param>
        /// <param name="validatedRowCount">Integer to pass to the ProgressBar in order to se its progress</param>
        private void ValidateRowChunk(List<EssbaseMultiAdaptorConfigurationRowViewModel> rows, RangeChunkInfo<EssbaseDataConnection> chunk, ref int validatedRowCount)
        {       
            // Process each range of the chunk
            foreach (var rangeChunk in chunk.GetGroupRanges())
            {
                // Slicing the original collection in order to only get the ranges that are going to be processed in the current chunk
                List<EssbaseMultiAdaptorConfigurationRowViewModel> rangeRows = rows.GetRange(rangeChunk.StartIndex, rangeChunk.Count);

                // To store the fetched Values
                List<string> fetchedValues;

                // Reset fields on each row and set all dimension members invalid first
                foreach (EssbaseMultiAdaptorConfigurationRowViewModel row in rangeRows)
                {
                    // The row is reset before fetching so a row whose value is never paired below
                    // does not keep a stale status or LastReadValueValid from an earlier run.
                    ResetRowState(row);
                    row.SetAllDimensionsMembersValidOrInvalid();
                }

                // The adaptor is fetched again for each range, so every range uses whatever
                // GetAdaptor currently returns for the adaptor type.
                EssbaseDataAdaptor dataAdaptor = GetDataAdaptor();

                // Each row's DataObject is cloned before mapping, so GetMappedValueDataObject
                // works on a copy and not on the object the row keeps.
                var completeDataObjects = rangeRows.Select(row => GetCompleteDataObject(dataAdaptor, row)).ToReadOnly();
                // Values come back in the same order as completeDataObjects, and the Zip below
                // pairs them with rangeRows by position. If GetCellsData returns fewer values than
                // rows, the extra rows are skipped by Zip and keep the Undefined status set by
                // ResetRowState.
                fetchedValues = Connection.GetCellsData(completeDataObjects).Select(d => d.Value).ToList();

                // Go through each row and value fetched to set the validations
                foreach (var (row, fetchedValue) in rangeRows.Zip(fetchedValues, Tuple.Create))
                {
                    try
                    {
                       
                        var assignBasedOnEnumMemberSelected = GetValueToAssign(row, fetchedValue);
                        var enumValue = assignBasedOnEnumMemberSelected.Item1;
                        var fetchedValueBasedOnEnumMemberSelected = assignBasedOnEnumMemberSelected.Item2;

                            //2nd condition will be hitting this if, when default dimensions are clicked resulting in output as zero /
                            // and excel sheet contains # as values.

                        if (!Document.IsDPMDocument && row.DataType == DataType.Numeric && string.IsNullOrEmpty(fetchedValueBasedOnEnumMemberSelected))
                            {
                                row.LastReadValue = "0";
                            }
                        else
                        {
                            row.LastReadEnumValue = enumValue;
                            row.LastReadValue = fetchedValueBasedOnEnumMemberSelected;
                        }

                        // The value is validated only when every other dimension member of the row
                        // is valid. Otherwise the row is marked Error without checking the value,
                        // and LastReadValueValid stays false from the reset.
                        if (row.AreAllOtherDimensionMembersValid())
                        {
                            // The raw value is first converted to the document's format culture,
                            // then validated against the row's tag type, element and taxonomy.
                            row.Status = ValidateAndGetDataAdaptorStatus(_dataService.GetFormatCultureBasedValue(Document.FormatCulture,row.DataObject.Type, row.LastReadValue), row.DataObject.Type, row.Anchor);
                            
                            
                            // this will ensure that the a valid row can accept only valid value
                            row.LastReadValueValid = row.Status != DataAdaptorStatus.Fail;
                        }
                        else
                        {
                            //this condition hits when the use currently does not have default dimension
                            //configured and status is error because the columns are shown as invalid. 
                            row.Status = DataAdaptorStatus.Fail;
                        }
                    }
                    catch
                    {
                        // Set the status to Error in case of Validation
                        row.Status = DataAdaptorStatus.Fail;
                    }
                }
                // If we had a complete chunk of data processed we need to update the progress of this method
                Interlocked.Add(ref validatedRowCount, rangeRows.Count);

                // Send a message to the user about the progress
                lock (_busyLock)
                {
                    // The lock keeps busy-message updates from concurrent chunk tasks from
                    // interleaving. The total passed is the full row count, not the chunk size.
                    _parent.UpdateBusyMessage(validatedRowCount, rows.Count);
                }
            }
        }

        /// <summary>
        /// Reset the state of the row
        /// </summary>
        private void ResetRowState(EssbaseMultiAdaptorConfigurationRowViewModel row)
        {
            row.Status = DataAdaptorStatus.Unvalidated;
            row.SetAllOtherDimensionsSelectedDynamicMembersInvalid();
            row.LastReadValueValid = false;
        }

        /// <summary>
        /// Gets the DataAdaptor for the current AdaptorType
        /// </summary>
        private EssbaseDataAdaptor GetDataAdaptor()
        {
            return (EssbaseDataAdaptor) _dataService.GetAdaptor(_parent.AdaptorType);
        }

        /// <summary>
        /// Gets the CompleteDataObject
        /// </summary>
        private IGenericDataObject GetCompleteDataObject(EssbaseDataAdaptor dataAdaptor,
            EssbaseMultiAdaptorConfigurationRowViewModel row)
        {
            return dataAdaptor.GetMappedValueDataObject(_genericDataObjectFactory.Clone(row.DataObject), Document, Connection);
        }

        /// <summary>
        /// Gets the Value that needs to be assigned, check if the value is enum / YesNo
        /// </summary>
        private (string, string) GetValueToAssign(EssbaseMultiAdaptorConfigurationRowViewModel row, string fetchedValue)
        {
            // Boolean and enumeration values are matched against the tag's members by label or
            // value, after trimming. Returns (label, value) on a match, and (fetched, fetched)
            // when nothing matches or the member has no value. Any other data type returns an
            // empty label with the fetched value unchanged.
            if(row.DataType == DataType.Boolean || row.DataType == DataType.Enumeration)
            {
                var enumMember = !string.IsNullOrEmpty(fetchedValue)
                    ? GetEnumerationMembers(row).FirstOrDefault(mem =>
                        mem.Label == fetchedValue.Trim() || mem.Value == fetchedValue.Trim())
                    : null;

                if (enumMember?.Value == null)
                {
                    return (fetchedValue, fetchedValue);
                }
                
                return (enumMember.Label, enumMember.Value);
            }
            
            return (string.Empty, fetchedValue);
        }

        /// <summary>
        /// Gets the enum member(s) associated with the row
        /// </summary>
        private IReadOnlyCollection<EnumMember> GetEnumerationMembers(EssbaseMultiAdaptorConfigurationRowViewModel row)
        {
            return _validationService.GetEnumerationMembers(row.DataObject.Type, row.TaxonomyId, row.ElementName, Document.IsDPMDocument);
        }

        private void GenerateColumns()
        {
            // Check if it has a View that is a MultiAdaptorConfiguration and if we have the present connetion
            if (_parent.View != null && Connection.DoesConfigFingerPrintMatched(Connection.FingerPrint))
        {
            ClearColumnsAndItsProperties();

            // Records the fingerprint the columns were built for. IsConnectionChanged compares
            // against it.
            _tableFingerPrint = Connection.FingerPrint;

                // The four standard dimensions are always present as keys, with an empty string
                // when the cube lacks that dimension. IsConnectionChanged relies on this to
                // compare against an empty configuration value.
                _defaultedDimensionColumns.Clear();
                _defaultedDimensionColumns.Add(MappingIdentifierType.EntityIdentifier, string.Empty);
                _defaultedDimensionColumns.Add(MappingIdentifierType.PeriodYear, string.Empty);
                _defaultedDimensionColumns.Add(MappingIdentifierType.PeriodMonth, string.Empty);
                _defaultedDimensionColumns.Add(MappingIdentifierType.UnitValue, string.Empty);

                GridViewColumn status = null,
                    position = null, containerName = null, lastReadValue = null, sourceValue = null;
                var columns = new List<GridViewColumn>();
                var dimensions = new List<EssbaseDimension>();

                // Local function that adds the column to the list of dimension columns
                void AddColumn(GridViewColumn toAdd) => columns.Add(toAdd);


                // Checks only if we do have dimensions part of the constructor
                if (Connection.DimensionsCache.Any())
                {
                    var entity = Connection.DimensionsCache.FirstOrDefault(dim => dim.DimensionType == MappingIdentifierType.EntityIdentifier);
                    var year = Connection.DimensionsCache.FirstOrDefault(dim => dim.DimensionType == MappingIdentifierType.PeriodYear);
                    var month = Connection.DimensionsCache.FirstOrDefault(dim => dim.DimensionType == MappingIdentifierType.PeriodMonth);
                    var unit = Connection.DimensionsCache.FirstOrDefault(dim => dim.DimensionType == MappingIdentifierType.UnitValue);

                    // Check if any IDimension is not null and update the controls and dictionaries for those changes
                    // This is mainly done because the IDimension is the one thats have the selected Member of the Actual Dimension not the Member 
                    if (entity != null)
                    {
                        dimensions.Add(entity);
                        _defaultedDimensionColumns[MappingIdentifierType.EntityIdentifier] = entity.CustomDimension.UniqueName;
                    }

                    if (year != null)
                    {
                        dimensions.Add(year);
                        _defaultedDimensionColumns[MappingIdentifierType.PeriodYear] = year.CustomDimension.UniqueName;
                    }

                    if (month != null)
                    {
                        dimensions.Add(month);
                        _defaultedDimensionColumns[MappingIdentifierType.PeriodMonth] = month.CustomDimension.UniqueName;
                    }

                    if (unit != null)
                    {
                        dimensions.Add(unit);
                        _defaultedDimensionColumns[MappingIdentifierType.UnitValue] = unit.CustomDimension.UniqueName;
                    }

                    // Verifying that there is some other dimension relay different of undefined and add to the list of IDimensions
                    // Again in order to update the user
                    var additional = Connection.DimensionsCache.Where(dim => dim.DimensionType == null).ToList();
                    // ToList never returns null, so this check always passes. Dimensions without a
                    // type are appended after the standard ones in cache order.
                    if (additional != null)
                    {
                        dimensions.AddRange(additional);
                    }
                }


                // Call Dispatcher because they are Visual
                Dispatcher.Invoke(() =>
                {
                    // Based on an static column generate the Status DataColumn (this is icon on the left columns)
                    status = new GridViewDataColumn
                    {
                        UniqueName = "Status",
                        DataMemberBinding = new Binding("DataObject.AdaptorStatus"),
                        Header = Essbase.Properties.Resources.EssbaseMultiAdaptorTableViewModelStatusColumnHeader,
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

                    // Based on an static column generate the Position DataColumn (this is the container numeration on the left columns)
                    position = new GridViewDataColumn
                    {
                        UniqueName = "Position",
                        DataMemberBinding = new Binding("Position"),
                        Header = Essbase.Properties.Resources.EssbaseMultiAdaptorTableViewModelPositionColumnHeader,
                        SortMemberPath = "Position",
                        GroupMemberPath = "Position",
                        FilterMemberPath = "Position",
                        IsFilterable = true,
                        IsSortable = true,
                        IsGroupable = true,
                        DataType = typeof(string),
                        IsReadOnly = true
                    };

                    // Based on an static column generate the Container NAme DataColumn (this is the container name created this is on the left columns)
                    containerName = new GridViewDataColumn
                    {
                        UniqueName = "ContainerName",
                        DataMemberBinding = new Binding("ContainerName"),
                        Header = Essbase.Properties.Resources.EssbaseMultiAdaptorTableViewModelContainerNameColumnHeader,
                        DataType = typeof(string),
                        SortMemberPath = "ContainerName",
                        GroupMemberPath = "ContainerName",
                        FilterMemberPath = "ContainerName",
                        IsFilterable = true,
                        IsSortable = true,
                        IsGroupable = true,
                        IsReadOnly = true
                    };                    

                    // Based on the number of IDimensions we exploit the DataGenerator with the amount of items in the list "dimensions"
                    foreach (var dim in dimensions)
                    {
                        // The binding path for the dimension's cells is the configuration key
                        // mapped from the dimension's unique name.
                        var key = EssbaseHelper.GetConfigKeyForPath(dim.CustomDimension.UniqueName,Connection.DimensionMappings);
                        var headerText = dim.CustomDimension.Dimension.Name;

                        // In case the Dimension its an standard dimension, (the standard dimension are Entity, Year, Month, Unit)
                        // The column name it's different
                        if (dim.DimensionType.HasValue)
                        {
                            switch (dim.DimensionType.Value)
                            {
                                case MappingIdentifierType.EntityIdentifier:
                                    headerText = String.Format(Essbase.Properties.Resources
                                        .EssbaseMultiAdaptorTableViewModelEntityColumnHeader,
                                        dim.CustomDimension.Dimension.Name);
                                    break;
                                case MappingIdentifierType.PeriodYear:
                                    headerText = String.Format(Essbase.Properties.Resources
                                        .EssbaseMultiAdaptorTableViewModelYearColumnHeader,
                                        dim.CustomDimension.Dimension.Name);
                                    break;
                                case MappingIdentifierType.PeriodMonth:
                                    headerText = String.Format(Essbase.Properties.Resources
                                        .EssbaseMultiAdaptorTableViewModelMonthColumnHeader,
                                        dim.CustomDimension.Dimension.Name);
                                    break;
                                case MappingIdentifierType.UnitValue:
                                    headerText = String.Format(Essbase.Properties.Resources
                                    .EssbaseMultiAdaptorTableViewModelUnitColumnHeader,
                                    dim.CustomDimension.Dimension.Name);
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Based on if the current dimension is static we return the appropiated GridViewColumn
                        // An static column is that one wich only shows One member (the selected one)
                        // A non-static column is that one wich has at least two members
                        if (dim.IsStaticDimension)
                        {
                            AddColumn(new GridViewDataColumn
                            {
                                UniqueName = dim.CustomDimension.Dimension.UniqueName,
                                DataMemberBinding = new Binding(key) { Mode = BindingMode.OneWay },
                                Header = headerText,
                                DataType = typeof(string),
                                FilterMemberPath = key,
                                FilterMemberType = typeof(string),
                                IsFilterable = true,
                                IsSortable = false,
                                IsGroupable = false,
                                IsResizable = true,
                                Width = 200,
                                CellTemplate = GetCellTemplateForStaticMember(key),
                                CellStyleSelector = GetCellStyleSelector(key)
                            });
                        }
                        else
                        {
                            AddColumn(new GridViewDataColumn
                            {
                                UniqueName = dim.CustomDimension.Dimension.UniqueName,
                                DataMemberBinding = new Binding(key) { Mode = BindingMode.OneWay },
                                Header = headerText,
                                DataType = typeof(CustomMemberItem),
                                FilterMemberPath = string.Format("{0}DisplayText", key),
                                FilterMemberType = typeof(string),
                                IsFilterable = true,
                                IsSortable = false,
                                IsGroupable = false,
                                IsResizable = true,
                                Width = 200,
                                CellTemplate = GetCellTemplate(key),
                                CellEditTemplate = dim.DimensionType == null ?
                                GetCellEditTemplate(key, Visibility.Collapsed) : GetCellEditTemplate(key, Visibility.Visible),
                                CellStyleSelector = GetCellStyleSelector(key)
                            });
                        }
                    }

                    // Generate last read value column, the value is on a variable
                    lastReadValue = new GridViewDataColumn
                    {
                        UniqueName = "LastReadValueFormatted",
                        DataMemberBinding = new Binding("LastReadValueFormatted"),
                        Header = Essbase.Properties.Resources.EssbaseMultiAdaptorTableViewModelLastReadValueColumnHeader,
                        DataType = typeof(string),
                        SortMemberPath = "LastReadValueFormatted",
                        GroupMemberPath = "LastReadValueFormatted",
                        FilterMemberPath = "LastReadValueFormatted",
                        IsFilterable = true,
                        IsSortable = true,
                        IsGroupable = true,
                        IsReadOnly = true
                    };

                    // Generate "Source Value" column, the value is on a variable
                    sourceValue = new GridViewDataColumn
                    {
                        UniqueName = "SourceValue",
                        DataMemberBinding = new Binding("SourceValue"),
                        Header = Essbase.Properties.Resources.EssbaseMultiAdaptorTableViewModelSourceValueColumnHeader,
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

                // Send priority runs the column add ahead of other pending dispatcher work, so the
                // grid sees all columns together with a single Columns notification.
                Dispatcher.Invoke(() =>
                {
                    // Collection of Column has to be Thread-Safe
                    _columns.Add(status);
                    _columns.Add(position);
                    _columns.Add(containerName);

                    foreach (var column in columns)
                    {
                        _columns.Add(column);
                    }

                    _columns.Add(lastReadValue);
                    _columns.Add(sourceValue);
                    
                    // Raise this event so that a VM refreshes the grids attached to this Collection
                    OnPropertyChanged(nameof(Columns));
                },DispatcherPriority.Send);
            }
        }
        
        /// <summary>
        /// Generates and returns the style selector for DataGridView Cells
        /// </summary>
        private StyleSelector GetCellStyleSelector(string dimensionConfig)
        {
            var cellStyleSelector = new EssbaseDataAdaptorCellStyleSelector { Field = dimensionConfig };
            var errorStyle = new Style(typeof (GridViewCell));
            var errorStyleGradientStops = new GradientStopCollection();
            var converter = new ColorConverter();
            // The error style fills cells with a vertical gradient from the first colour at the
            // top to the second at the bottom.
            var patternGradient = (Color) converter.ConvertFromInvariantString("#FFFCDCDC");
            var errorGradient = (Color) converter.ConvertFromInvariantString("#FFFCC1C1");
            errorStyleGradientStops.Add(new GradientStop {Color = patternGradient});
            errorStyleGradientStops.Add(new GradientStop(errorGradient, 1d));

            var background = new Setter(
                Control.BackgroundProperty,
                new LinearGradientBrush(errorStyleGradientStops, new Point(0.5, 0), new Point(0.5, 1)));

            errorStyle.Setters.Add(background);
            cellStyleSelector.ErrorStyle = errorStyle;
            return cellStyleSelector;
        }

        /// <summary>
        /// Generates and returns the DataTemplate for DataGridView Cells
        /// Binds the image
        /// </summary>
        private DataTemplate GetCellTemplateForImage(string binding)
        {
            var dataTemplate = new DataTemplate();
            var rootElementFactory = new FrameworkElementFactory(typeof (StackPanel));
            rootElementFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var imageElementFactory = new FrameworkElementFactory(typeof (Image));
            imageElementFactory.SetValue(FrameworkElement.WidthProperty, 16.0);
            imageElementFactory.SetValue(FrameworkElement.HeightProperty, 16.0);
            imageElementFactory.SetBinding(Image.SourceProperty,
                new Binding(binding)
                {
                    Converter = new DataAdaptorStatusToImageConverter(),
                    Mode = BindingMode.OneWay
                });
            imageElementFactory.SetBinding(AutomationHelper.HelpTextProperty, new Binding(binding)
            {
                Mode = BindingMode.OneWay
            });
            rootElementFactory.AppendChild(imageElementFactory);
            dataTemplate.VisualTree = rootElementFactory;
            dataTemplate.Seal();
            return dataTemplate;
        }

        /// <summary>
        /// Generates and returns the DataTemplate for DataGridView Cells
        /// </summary>
        private DataTemplate GetCellTemplate(string dimensionConfig)
        {
            var dataTemplate = new DataTemplate();
            var rootElementFactory = new FrameworkElementFactory(typeof(StackPanel));
            rootElementFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var imageElementFactory = new FrameworkElementFactory(typeof(Image));
            imageElementFactory.SetValue(FrameworkElement.WidthProperty, 16.0);
            imageElementFactory.SetValue(FrameworkElement.HeightProperty, 16.0);
            imageElementFactory.SetBinding(Image.SourceProperty, new Binding($"{dimensionConfig}.Icon") { Mode = BindingMode.OneWay });
            var dataElementFactory = new FrameworkElementFactory(typeof(TextBlock));
            dataElementFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 0, 0, 0));
            dataElementFactory.SetBinding(TextBlock.TextProperty, new Binding($"{dimensionConfig}.DisplayText") { Mode = BindingMode.OneWay });
            rootElementFactory.AppendChild(imageElementFactory);
            rootElementFactory.AppendChild(dataElementFactory);
            dataTemplate.VisualTree = rootElementFactory;
            dataTemplate.Seal();
            return dataTemplate;
        }

        /// <summary>
        /// Generates and returns the DataTemplate for DataGridView Cells for Static Functions
        /// </summary>
        private DataTemplate GetCellTemplateForStaticMember(string dimensionConfig)
        {
            var dataTemplate = new DataTemplate();

            // WARNING: If pack uri changes this needs to updated
            const string uri = "pack://application:,,,/GalveRia.Essbase;component/Images/EssbaseMember.png";

            var rootElementFactory = new FrameworkElementFactory(typeof(StackPanel));
            rootElementFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var imageElementFactory = new FrameworkElementFactory(typeof(Image));
            imageElementFactory.SetValue(FrameworkElement.WidthProperty, 16.0);
            imageElementFactory.SetValue(FrameworkElement.HeightProperty, 16.0);
            // The image source is a fixed pack URI, so every static member cell shows the same
            // icon.
            imageElementFactory.SetBinding(Image.SourceProperty, new Binding { Source = uri });
            var dataElementFactory = new FrameworkElementFactory(typeof(TextBlock));
            dataElementFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 0, 0, 0));
            dataElementFactory.SetBinding(TextBlock.TextProperty, new Binding(dimensionConfig));
            rootElementFactory.AppendChild(imageElementFactory);
            rootElementFactory.AppendChild(dataElementFactory);
            dataTemplate.VisualTree = rootElementFactory;
            dataTemplate.Seal();
            return dataTemplate;
        }

        /// <summary>
        /// Generates the celledittemplate and return the dataTemplate
        /// </summary>
        private DataTemplate GetCellEditTemplate(string dimensionConfig, Visibility clearSelectionVisibility)
        {
            var dataTemplate = new DataTemplate();
            var rootElementFactory = new FrameworkElementFactory(typeof(EssbaseMemberSelectorControl));
            // Bindings use path suffixes on the dimension key: "DisplayItemType" two-way,
            // "Collection" for the list of items, and the bare key two-way for the selected item.
            // The row must expose properties with these names.
            rootElementFactory.SetBinding(EssbaseMemberSelectorControl.ItemsDisplayTypeProperty, new Binding(dimensionConfig + "DisplayItemType")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            rootElementFactory.SetBinding(EssbaseMemberSelectorControl.ItemsProperty, new Binding(dimensionConfig + "Collection")
            {
                Mode = BindingMode.OneWay
            });

            rootElementFactory.SetBinding(EssbaseMemberSelectorControl.SelectedItemProperty, new Binding(dimensionConfig)
            {
                Mode = BindingMode.TwoWay
            });

            // A path-less binding passes the row view model itself to the control.
            rootElementFactory.SetBinding(EssbaseMemberSelectorControl.ViewModelProperty, new Binding
            {
                Mode = BindingMode.OneWay
            });

            rootElementFactory.SetValue(EssbaseMemberSelectorControl.ClearSelectionButtonVisibilityProperty, clearSelectionVisibility);
            dataTemplate.VisualTree = rootElementFactory;
            dataTemplate.Seal();
            return dataTemplate;
        }

        internal void RaiseSetIsDirtyDocumentEvent()
        {
            _parent.RaiseSetIsDirtyDocumentEvent();
        }

        /// <summary>
        /// This method calls the main method
        /// That will calculate the improvement that we are implementing
        /// </summary>
        internal void ValidateRows()
        {
            ValidateRows(Rows);
        }

        internal void ClearDynamicPropertiesOfRows()
        {
            foreach (var row in this.Rows)
            {
                row.ClearDynamicProperties();
            }
        }

        internal void ClearColumnsAndItsProperties()
        {
            // When there are columns, they are stripped of bindings, paths and filters before
            // clearing, so a grid still attached does not keep filtering or sorting on removed
            // paths. When none exist yet, the collection is created empty.
            if (_columns != null)
            {
                // Need the Dispatcher as Clear could potentially be called from
                // a non-UI thread
                // Clear Filter before clear Columns
                Dispatcher.Invoke(() =>
                {
                    // The parent grid's command bindings are cleared along with the columns.
                    _parent.Grid?.CommandBindings.Clear();

                    foreach (var column in _columns)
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

                    _columns.Clear();
                }, DispatcherPriority.Send);
            }
            else
            {
                _columns = new ObservableCollection<GridViewColumn>();
            }

            // Raise this event so that a VM refreshes the grids attached to this Collection
            OnPropertyChanged(nameof(Columns));
        }

        /// <summary>
        /// Checks the connection fingerprint and the defaulted dimensions to determine
        /// whether or not it is a different connection
        /// </summary>
        internal bool IsConnectionChanged(EssbaseDataConnection selectedConnection)
        {
            // A null selection is never reported as a change.
            if (selectedConnection == null)
            {
                return false;
            }

            // Verify against the fingerprint
            if (_tableFingerPrint != selectedConnection.FingerPrint)
            {
                return true;
            }

            // A change is reported when any standard mapping type recorded with GenerateColumns
            // differs from the connection's configured value, with a missing configuration value
            // treated as an empty string. For example, if Year was built from one dimension and
            // the connection now configures a different one, the result is true.
            var res = EssbaseDataAdaptor.MappingTypes.All(mappingType =>
                !_defaultedDimensionColumns.TryGetValue(mappingType, out string mappingString)
                ||
                mappingString == (selectedConnection.Configuration.TryGetValue(EssbasePov.GetUniqName(mappingType)) ?? string.Empty));

            return !res;
        }



        #endregion
    }
}
