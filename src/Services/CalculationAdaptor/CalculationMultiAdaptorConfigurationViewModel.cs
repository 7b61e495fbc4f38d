using Common;
using Common.Extensions;
using Common.ViewModelInfrastructure;

using Data;
using Data.Enums;
using Data.Interfaces;
using Kent.Boogaart.HelperTrinity.Extensions;

using Services.Contracts;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

using Validation.Contracts.CustomValidation;
using Validation.Contracts.ExpressionCalculator;

namespace Services.CalculationAdaptor;

/// <summary>
/// View model used to generate calculation rows.
/// </summary>
public class CalculationMultiAdaptorConfigurationViewModel : ViewModel, IMultipleDataAdaptorConfigurationViewModel, IDocumentEditorStateAware
{
    /// <summary>
    /// The logger
    /// </summary>
    private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(CalculationMultiAdaptorConfigurationViewModel));

    #region Local vars

    private readonly ITablesDocumentEditor _tablesDocumentEditor;
    private readonly IExpressionDataService _expressionDataService;
    private readonly IValidationService _validationService;
    private readonly ITagAnchorNamingService _tagAnchorNamingService;

    #endregion Local vars

    public event EventHandler<ScrollToAnchorEventArgs> ScrollToAnchors;
    public event EventHandler<EventArgs> SetIsDirtyFlag;

    #region Properties

    public string SelectedConnectionName { get => string.Empty; }
    public GridViewExportSource ExportSource { get => GridViewExportSource.Calculation; }
    public Visibility ConnectionsVisibility { get => Visibility.Collapsed; }


    /// <summary>
    /// The data adaptor rows.
    /// </summary>
    private ObservableCollection<CalculationMultiAdaptorRowViewModel> _rows;

    /// <summary>
    /// Gets or sets the data adaptor rows.
    /// </summary>
    public ObservableCollection<CalculationMultiAdaptorRowViewModel> Rows
    {
        get => _rows;
        set
        {
            _rows = value;
            OnPropertyChanged("Rows");
        }
    }

    /// <summary>
    /// Gets or sets the source data adaptor type.
    /// </summary>
    public string AdaptorType { get => typeof(CalculationDataAdaptor).FullName; }

    private IRatDocument _document;

    /// <summary>
    /// Gets or sets the document.
    /// </summary>
    public IRatDocument Document
    {
        get => _document;
        set
        {
            _document = value;
            OnPropertyChanged(nameof(Document));
        }
    }

    /// <summary>
    /// Gets the document editor state.
    /// </summary>
    public IDocumentEditorState DocumentEditorState { get; }
    
    /// <summary>
    /// Gets or sets a value indicating whether the data grid should be in a
    /// state of refreshing its cells.
    /// </summary>
    public bool IsLoading { get; set; }

    /// <summary>
    /// Gets or sets a value to show as a BusyMessage
    /// </summary>
    private string _busyMessage;

    /// <summary>
    /// Gets or sets the busy message.
    /// </summary>
    public string BusyMessage
    {
        get => _busyMessage;
        set
        {
            _busyMessage = value;
            OnPropertyChanged("BusyMessage");
        }
    }

    /// <summary>
    /// Gets or sets the Grid.
    /// </summary>
    private RadGridView _grid;

    /// <summary>
    /// Gets or sets the grid.
    /// </summary>
    public RadGridView Grid
    {
        get => _grid;
        set
        {
            // The handler is detached from the previous grid so a replaced grid no longer raises
            // scroll requests for this view model.
            if (_grid != null)
            {
                _grid.SelectionChanged -= SelectionChanged;
            }
            _grid = value;
            if (_grid != null)
            {
                _grid.SelectionChanged += SelectionChanged;
            }
            OnPropertyChanged("Grid");
        }
    }

    /// <summary>
    /// Gets or sets the command that tests the adaptors.
    /// </summary>
    public ICommand TestAdaptorsCommand { get; set; }

    #endregion Properties

    /// <summary>
    /// Initializes a new instance of the <see cref="CalculationMultiAdaptorConfigurationViewModel"/> class.
    /// </summary>
    public CalculationMultiAdaptorConfigurationViewModel(
        ITablesDocumentEditor tablesDocumentEditor,
        ICustomValidationService customValidationService,
        IExpressionDataService expressionDataService,
        IValidationService validationService,
        ICustomValidationRuleFactory customValidationRuleFactory,
        ITagAnchorNamingService tagAnchorNamingService,
        IDocumentEditorState documentEditorState)
    {
        EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(tablesDocumentEditor, nameof(tablesDocumentEditor)));
        EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(customValidationService, nameof(customValidationService)));
        EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(expressionDataService, nameof(expressionDataService)));
        EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(validationService, nameof(validationService)));
        EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)));
        EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(tagAnchorNamingService, nameof(tagAnchorNamingService)));
        EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(documentEditorState, nameof(documentEditorState)));

        _tablesDocumentEditor = tablesDocumentEditor;
        _expressionDataService = expressionDataService;
        _validationService = validationService;
        _tagAnchorNamingService = tagAnchorNamingService;
        DocumentEditorState = documentEditorState;

        _rows = new ObservableCollection<CalculationMultiAdaptorRowViewModel>();
        TestAdaptorsCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteTestAdaptorsCommand, CanExecuteTestAdaptorsCommand);
    }

    private bool CanExecuteTestAdaptorsCommand(object sender)
    {
        // Checking rules is only enabled when at least one row is loaded.
        return Rows != null && Rows.Count > 0;
    }
    internal void ExecuteTestAdaptorsCommand(object parameter)
    {
        // Validates every row
        Rows.ToList().ForEach(row =>
        {
            row.ValidateRow();
        });
    }

    private void SelectionChanged(object sender, SelectionChangeEventArgs e)
    {
        // Handle the multi view that rows are selected back to PDF
        List<string> anchorIds = Grid.SelectedItems.Select(item => ((CalculationMultiAdaptorRowViewModel)item).Anchor.Id).ToList();
        ScrollToAnchors.Raise(this, new ScrollToAnchorEventArgs
        {
            AnchorIds = anchorIds
        });
    }

    /// <summary>
    /// Loads the rows.
    /// </summary>
    public void LoadRows(CancellationToken ct)
    {
        Log.InfoFormat("Entering LoadRows()");
        if (IsLoading)
        {
            return;
        }

        if (Document != null)
        {
            IsLoading = true;
            try
            {

            List<ITableDataCellItem> tableDataCellItems = new List<ITableDataCellItem>();
            List<string> currentSegmentAnchorIds = new List<string>();

            // Ordinary documents list the anchors of the current segment; table documents use only
            // the selected table's cells, and with no selected table the anchor filter stays
            // empty.
            if (!Document.IsDPMDocument)
            {
                // Get the list of anchorIds for the tags within the current document.
                currentSegmentAnchorIds = Document.TagAnchors.GetAnchorsByDocumentSegmentId(Document.CurrentSegment.SegmentId).Select(a => a.Id).ToList();
            }
            else
            {
                // Get the list of anchorIds for the table.
                if (_tablesDocumentEditor.SelectedTable != null)
                {
                    currentSegmentAnchorIds = _tablesDocumentEditor.SelectedTable.Cells.Select(c => c.TagIdRef).ToList();
                    // Get the cells ordered by their position
                    tableDataCellItems = _tablesDocumentEditor.SelectedTable.Cells.OrderBy(c => c.CellData.X).ThenBy(c => c.CellData.Y).ToList();
                }
            }

            // Get all tag anchors that have the adaptor type and are within the filtered anchor list. These need to be added
            IReadOnlyCollection<ITagAnchor> allTagContainers = _document.TagAnchors.GetAnchorsByAdaptorType(AdaptorType, currentSegmentAnchorIds);

            // Copy the rows to avoid screen flicker
            List<string> anchorIdsToCheck = _rows.Select(row => row.Anchor.Id).ToList();
            List<CalculationMultiAdaptorRowViewModel> tempCopyOfRows = new List<CalculationMultiAdaptorRowViewModel>(_rows);

            // Heavy lifting when adding/removing rows
            _rows.Clear();
            foreach (var anchor in allTagContainers)
            {
                if (ct.IsCancellationRequested)
                {
                    IsLoading = false;
                    return;
                }
                // To save heavy lifting check if the anchor has already been added then its wasteful to run ValidateRow()
                if (!anchorIdsToCheck.Contains(anchor.Id) && anchor.Data != null)
                {
                    // Get the original system data type
                    DataType dataType = default(DataType);
                    string taxonomyId = string.Empty;
                    string elementName = string.Empty;

                    if (Document.IsDPMDocument)
                    {
                        // In table mode the data type, element name and taxonomy come from the
                        // first tag of the anchor; when the anchor has no matching cell these keep
                        // their defaults.
                        ITableDataCellItem cell = tableDataCellItems.FirstOrDefault(cel => cel.Anchor.Id == anchor.Id);
                        if (cell != null && anchor.Tags.Any())
                        {
                            IXbrlTag tag = Document.XbrlTags.Find(anchor.Tags.First());
                            dataType = tag.DataType;
                            elementName = tag.ElementName;
                            taxonomyId = tag.TaxonomyId;
                        }
                    }
                    else
                    {
                        dataType = _validationService.GetTagDataType(anchor.Data.Type, string.Empty);
                    }

                    CalculationMultiAdaptorRowViewModel newTagRow = new CalculationMultiAdaptorRowViewModel(this)
                    {
                        DataObject = anchor.Data,
                        Anchor = anchor,
                        DataType = dataType,
                        TaxonomyId = taxonomyId,
                        ElementName = elementName
                    };

                    // First throws if no cell of the selected table refers to this anchor; this
                    // relies on the anchor list having been built from the same table's TagIdRef
                    // values.
                    if (tableDataCellItems.Any())
                    {
                        ITableDataCellItem cell = tableDataCellItems.First(cell => cell.TagIdRef == anchor.Id);
                        newTagRow.TablePosition = cell.Position;
                    }

                    tempCopyOfRows.Add(newTagRow);
                }
            }

            // Remove the deleted rows from the temp copy
            tempCopyOfRows.Where(row => row != null && !allTagContainers.ToList().Contains(row.Anchor)).ToList().ForEach(deletedTagRow =>
            {
                // Returning here only leaves the current ForEach callback; the remaining rows are
                // still processed and the load continues afterwards.
                if (ct.IsCancellationRequested)
                {
                    IsLoading = false;
                    return;
                }
                tempCopyOfRows.Remove(deletedTagRow);
            });

            // Update data for the temp copy rows
            foreach (var row in tempCopyOfRows)
            {
                if (ct.IsCancellationRequested)
                {
                    IsLoading = false;
                    return;
                }
                // The sort key comes from the table cell position for table documents and from the
                // tag anchor position otherwise, and it is refreshed for kept rows too because
                // positions can move between loads.
                row.AnchorIndex = Document.IsDPMDocument ? Document.TableCells.GetCellByAnchorRef(row.Anchor.Id).Position : Document.TagAnchors.Find(row.Anchor.Id).Position;
                row.ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(row.Anchor, Document);
                row.OnPropertyChangedExpression();
            }

            if (ct.IsCancellationRequested)
            {
                IsLoading = false;
                return;
            }
            // Re assign the tempCopy to the viewmodel rows.
            Rows = new ObservableCollection<CalculationMultiAdaptorRowViewModel>(tempCopyOfRows.OrderBy(row => row.AnchorIndex));
            }
            finally
            {
                IsLoading = false;
            }
        }
        else
        {
            // With no document the grid is cleared.
            Rows = new ObservableCollection<CalculationMultiAdaptorRowViewModel>();
        }
        IsLoading = false;
        Log.InfoFormat("Exiting LoadRows()");
        // Send priority makes the rebind run ahead of other queued dispatcher work; Invoke blocks
        // the loading thread until the grid has rebound.
        this.Dispatcher.Invoke(() =>
        {
            Grid?.Rebind();
        }, System.Windows.Threading.DispatcherPriority.Send);
    }

    /// <summary>
    /// Cancels any master/detail grid cell editing.
    /// </summary>
    public void CancelEdit()
    {
        Grid?.CancelEdit();
    }

    /// <summary>
    /// Clears the filters on the grid.
    /// </summary>
    public void ClearFilters()
    {
        if (Grid != null)
        {
            // Both the grid-level descriptors and each column's own filter state are cleared, so
            // the column filter controls are reset as well as the filtered data.
            Grid.FilterDescriptors.Clear();
            foreach (var col in Grid.Columns)
            {
                col.ClearFilters();
            }
        }
    }
    internal string DecodeExpression(IExpressionDataBag expressionDataBag, string expression)
    {
        // Converts an expression to a form that uses anchor names in place of the raw references
        // held in the data bag.
        return _expressionDataService.ConvertToExpressionWithAnchorNames(expression, expressionDataBag);
    }
}
