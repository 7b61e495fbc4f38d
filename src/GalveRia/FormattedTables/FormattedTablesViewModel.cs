/*
 * Backs a dialog that inserts a formatted financial table at the caret of the current rich-edit
 * document. The constructor snapshots the report variables, the numeric column width and the quick
 * table settings, and seeds two data columns. The user-facing properties are checked by the
 * injected validator, and the insert command stays disabled while any of them has errors. On
 * insert, the table is sized from the header rows plus DataRowsNumber and configured. Header cells
 * get read-only period, currency and scale tag anchors, and data cells get default monetary or
 * decimal anchors bookmarked in the text. Last come the header border, a save of the anchors and a
 * refresh of their visual state. Each row's cells outside the description and note columns are
 * matched, left to right, to the items of DataObjectColumns.
 */
namespace GalveRia.FormattedTables
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using Common;
    using Common.Enums;
    using Common.Events;
    using Common.DevExpressExtensions;
    using Common.Extensions;
    using Common.ViewModelInfrastructure;
    using DevExpress.Office;
    using DevExpress.Xpf.RichEdit;
    using DevExpress.XtraRichEdit.API.Native;
    using DocumentSegments.Contracts.Events;
    using EnsureThat;
    using FluentValidation;
    using Kent.Boogaart.HelperTrinity.Extensions;
    using Prism.Events;
    using RollForwardRelationship.Data;
    using RollForwardRelationship.Services;
    using Services;
    using Services.Application.Contracts;
    using Services.Contracts.CurrentDocument;
    using Services.Contracts.Data;
    using Services.Contracts.Events;
    using Services.Interfaces;
    using Services.Presentation.Contracts;
    using Services.Presentation.Contracts.DocumentTables;
    using Services.ReportVariables;
    using SuccincT.Options;
    using Data;

    using Data.Interfaces;

    using Properties;

    using Tagging.Contracts;

    using Color = System.Drawing.Color;

    #endregion

    public partial class FormattedTablesViewModel : ValidatableViewModel
    {
        private readonly ApplicationMenuViewModel _avm;

        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;

        private readonly ITableConfigurationService _tableConfigurationService;

        private readonly ISpacingCorrectionService _spacingCorrectionService;

        private readonly ICurrentDocumentService _currentDocumentService;

        private readonly IDataService _dataService;

        private readonly ITagAnchorFactory _tagAnchorFactory;

        private readonly IManualDataObjectFactory _manualDataObjectFactory;

        private readonly FormattedTablesViewModelValidator _formattedTablesViewModelValidator;

        private readonly IEventAggregator _eventAggregator;

        private readonly IRollForwardRelationshipResolver _rollForwardRelationshipResolver;

        private readonly Prism.Logging.ILoggerFacade _logger;

        /// <summary>
        /// Snapshot taken once in the constructor. Later lookups use First, which throws if a
        /// needed variable type is not in it.
        /// </summary>
        private readonly IReadOnlyCollection<IReportVariable> _reportVariables;

        /// <summary>
        /// True only when the menu's current document reports zero comparative periods. A null
        /// document leaves it false, because the null-conditional comparison evaluates to false.
        /// </summary>
        private readonly bool _isOnlyCurrentPeriod;

        /// <summary>
        /// Quick table settings read once from the application menu. They supply header colors,
        /// line style and span, currency and scale options, note text and the entity.
        /// </summary>
        private readonly IQuickTableSettings _tableSettings;

        /// <summary>
        /// Header text color and border line color are converted once, so every cell uses the same
        /// System.Drawing values.
        /// </summary>
        private readonly Color _headerColor;

        private readonly Color _lineColor;

        /// <summary>
        /// Starts at 2 to match the two columns created by InitializeDataObjectColumns.
        /// </summary>
        private int _dataObjectColumnCount = 2;

        /// <summary>
        /// Width in centimetres taken from the current document's table settings; stays 0 when
        /// there is no current document.
        /// </summary>
        private float _dataObjectColumnWidth;

        private bool _hasNoteColumn = true;

        /// <summary>
        /// Description column width, used only when a fixed width is requested; starts at 6.
        /// </summary>
        private float _descriptionColumnWidth = 6;

        private bool _shouldIndentTable;

        private bool _shouldAddHeader = true;

        private bool _shouldSetFixedWidthForDescriptionColumn;

        /// <summary>
        /// Number of data rows below the header rows; the table gets header rows plus this many
        /// rows.
        /// </summary>
        private int _dataRowsNumber = 15;

        /// <summary>
        /// Order matters here: _isOnlyCurrentPeriod must be set before InitializeDataObjectColumns,
        /// because both the TypeDataObject constructor and the second column's CategoryType read
        /// it.
        /// </summary>
        public FormattedTablesViewModel(
            ApplicationMenuViewModel avm,
            INewCurrentDocumentEditorService newCurrentDocumentEditorService,
            ITableConfigurationService tableConfigurationService,
            ISpacingCorrectionService spacingCorrectionService,
            ICurrentDocumentService currentDocumentService,
            IDataService dataService,
            ITagAnchorFactory tagAnchorFactory,
            IReportVariableService reportVariableService,
            IManualDataObjectFactory manualDataObjectFactory,
            FormattedTablesViewModelValidator formattedTablesViewModelValidator,
            IEventAggregator eventAggregator,
            IRollForwardRelationshipResolver rollForwardRelationshipResolver,
            Prism.Logging.ILoggerFacade logger)
        {
            Ensure.That(avm, nameof(avm)).IsNotNull();
            Ensure.That(newCurrentDocumentEditorService, nameof(newCurrentDocumentEditorService)).IsNotNull();
            Ensure.That(tableConfigurationService, nameof(tableConfigurationService)).IsNotNull();
            Ensure.That(spacingCorrectionService, nameof(spacingCorrectionService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(tagAnchorFactory, nameof(tagAnchorFactory)).IsNotNull();
            Ensure.That(reportVariableService, nameof(reportVariableService)).IsNotNull();
            Ensure.That(manualDataObjectFactory, nameof(manualDataObjectFactory)).IsNotNull();
            Ensure.That(formattedTablesViewModelValidator, nameof(formattedTablesViewModelValidator)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            Ensure.That(rollForwardRelationshipResolver, nameof(rollForwardRelationshipResolver)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _avm = avm;
            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
            _tableConfigurationService = tableConfigurationService;
            _spacingCorrectionService = spacingCorrectionService;
            _currentDocumentService = currentDocumentService;
            _dataService = dataService;
            _tagAnchorFactory = tagAnchorFactory;
            _manualDataObjectFactory = manualDataObjectFactory;
            _formattedTablesViewModelValidator = formattedTablesViewModelValidator;
            _eventAggregator = eventAggregator;
            _rollForwardRelationshipResolver = rollForwardRelationshipResolver;
            _logger = logger;

            // The report variables are loaded once here; later header anchors look up the period,
            // currency and scale variables in this list.
            _reportVariables = reportVariableService.GetReportVariables(false).ToReadOnly();
            // Goes through the DataObjectColumnWidth setter. By this point
            // _formattedTablesViewModelValidator, which GetValidator returns, is already assigned.
            InitializeDataObjectColumnWidth();

            // This check reads the menu's current document, while the column width comes from the
            // current document service.
            if (_avm.CurrentDocument?.ComparativePeriodsCount == 0)
            {
                _isOnlyCurrentPeriod = true;
            }

            // Seeds DataObjectColumns before the collection is bound, so it agrees with
            // _dataObjectColumnCount = 2.
            InitializeDataObjectColumns();

            // Settings and colors are read after the columns exist; nothing above depends on them.
            _tableSettings = _avm.GetQuickTableSettings();
            _headerColor = _tableSettings.HeaderColor.ToDrawingColor();
            _lineColor = _tableSettings.LineColour.ToDrawingColor();

            // Whether InsertFormattedTable can run depends only on HasErrors, so any property that
            // fails validation blocks the insert.
            InsertFormattedTable = new DelegateCommand(DoInsertFormattedTable, CanInsertFormattedTable);
            CloseCommand = new DelegateCommand(ExecuteCloseCommand);
        }

        /// <summary>
        /// Leaves the width at 0 when no document is open; otherwise copies the document's numeric
        /// column width, converted to float.
        /// </summary>
        private void InitializeDataObjectColumnWidth()
        {
            if (_currentDocumentService.CurrentDocument == null)
            {
                return;
            }

            DataObjectColumnWidth = (float)_currentDocumentService.CurrentDocument.TableSettings.NumericColumnWidthInCm;
        }

        /// <summary>
        /// Creates the two starting columns. With comparatives, column 1 gets category 2 and column
        /// 2 gets category 1. With only the current period, both get category 2. GetPeriod later
        /// matches these categories against the document's period CategoryId.
        /// </summary>
        private void InitializeDataObjectColumns()
        {
            // RowNumber is the 1-based position of the column among the data columns.
            var dataObjectToBeInserted =
                new TypeDataObject(_isOnlyCurrentPeriod) { CategoryType = 2, RowNumber = 1 };

            // Example: with one comparative period, _isOnlyCurrentPeriod is false, so this column
            // takes CategoryType 1.
            var otherDataObject = new TypeDataObject(_isOnlyCurrentPeriod)
            {
                CategoryType = _isOnlyCurrentPeriod ? 2 : 1,
                RowNumber = 2
            };

            DataObjectColumns.Add(dataObjectToBeInserted);
            DataObjectColumns.Add(otherDataObject);
        }

        #region View Model Business Logic

        /// <summary>
        /// Keeps DataObjectColumns the same length as the count. Growing adds default columns at
        /// the end, and shrinking removes from the end, so the first columns keep their settings.
        /// </summary>
        public int DataObjectColumnCount
        {
            get => _dataObjectColumnCount;
            set
            {
                // The old length is captured before the field changes, since both loops below
                // measure the difference from it.
                int currentColumnCount = DataObjectColumns.Count;

                // The list is resized only when the setter reports a change and the property
                // passes validation. An invalid count leaves the collection as it was.
                if (!SetAndValidateValue(ref _dataObjectColumnCount, value, nameof(DataObjectColumnCount))
                    || !IsValid(nameof(DataObjectColumnCount)))
                {
                    return;
                }

                // Example: going from 2 to 4 adds two columns with RowNumber 3 and 4 and the
                // default CategoryType.
                if (_dataObjectColumnCount > currentColumnCount)
                {
                    for (int i = 0; i < _dataObjectColumnCount - currentColumnCount; i++)
                    {
                        DataObjectColumns.Add(new TypeDataObject(_isOnlyCurrentPeriod) { RowNumber = currentColumnCount + i + 1 });
                    }
                }
                else
                {
                    // Example: going from 4 to 1 removes indices 3, 2 and 1 in that order, leaving
                    // the first column.
                    for (int i = 0; i < currentColumnCount - _dataObjectColumnCount; i++)
                    {
                        // Removing from the last index downwards keeps the lower indices valid
                        // while the loop runs.
                        DataObjectColumns.RemoveAt(currentColumnCount - 1 - i);
                    }
                }
            }
        }

        public float DataObjectColumnWidth
        {
            get => _dataObjectColumnWidth;
            set => SetAndValidateValue(ref _dataObjectColumnWidth, value, nameof(DataObjectColumnWidth));
        }

        public bool ShouldSetFixedWidthForDescriptionColumn
        {
            get => _shouldSetFixedWidthForDescriptionColumn;
            set => SetValue(ref _shouldSetFixedWidthForDescriptionColumn, value, nameof(ShouldSetFixedWidthForDescriptionColumn));
        }

        public float DescriptionColumnWidth
        {
            get => _descriptionColumnWidth;
            set => SetAndValidateValue(ref _descriptionColumnWidth, value, nameof(DescriptionColumnWidth));
        }

        public bool HasNoteColumn
        {
            get => _hasNoteColumn;
            set => SetValue(ref _hasNoteColumn, value, nameof(HasNoteColumn));
        }

        public bool ShouldIndentTable
        {
            get => _shouldIndentTable;
            set => SetValue(ref _shouldIndentTable, value, nameof(ShouldIndentTable));
        }

        public bool ShouldAddHeader
        {
            get => _shouldAddHeader;
            set => SetValue(ref _shouldAddHeader, value, nameof(ShouldAddHeader));
        }

        public int DataRowsNumber
        {
            get => _dataRowsNumber;
            set => SetAndValidateValue(ref _dataRowsNumber, value, nameof(DataRowsNumber));
        }

        /// <summary>
        /// The order of this list is the left-to-right order of the data cells in every row. Header
        /// and data filling both consume it by position.
        /// </summary>
        public ObservableCollection<TypeDataObject> DataObjectColumns { get; } = new ObservableCollection<TypeDataObject>();

        #endregion

        #region Command Bindings

        /// <summary>
        /// Bound to the insert action; it can run only while the view model has no validation
        /// errors.
        /// </summary>
        public ICommand InsertFormattedTable { get; }

        public ICommand CloseCommand { get; }

        /// <summary>
        /// Raised after a successful insert and by the close command, so the hosting view can close
        /// the dialog.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        #endregion

        /// <summary>
        /// Gives the validating base class the injected validator for the property checks.
        /// </summary>
        protected override IValidator GetValidator() => _formattedTablesViewModelValidator;

        #region Command Implementation

        private void ExecuteCloseCommand(object parameter)
        {
            RequestClose.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// The close request is raised only after InsertFinancialTable returns. If insertion
        /// throws, the dialog stays open and the exception propagates.
        /// </summary>
        private void DoInsertFormattedTable(object parameter)
        {
            _logger.Info("Insert financial table.");

            InsertFinancialTable();
            RequestClose.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads HasErrors from the validating base class, so the command follows the current
        /// validation state.
        /// </summary>
        private bool CanInsertFormattedTable(object parameter)
        {
            return !HasErrors;
        }

        /// <summary>
        /// Header row types and column count are computed before any document change, so the
        /// document update wraps only the editing steps.
        /// </summary>
        private void InsertFinancialTable()
        {
            var document = _newCurrentDocumentEditorService.CurrentDocumentEditor.Document;

            // Computing the header types first fixes how many rows at the top are header rows, for
            // both table creation and filling.
            var headerRowsTypes = GetHeaderRowsTypes();
            int columnCount = GetColumnCount();

            document.BeginUpdate();
            try
            {
                // The executing and executed events bracket only the paragraph insert and table
                // creation. Configuration and filling come after the executed event.
                DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutingEvent());

                // Insert empty paragraph at caret position
                document.Paragraphs.Insert(document.CaretPosition);

                // The table is created at the caret position, after the empty paragraph has been
                // inserted there.
                var table = CreateTable(document, headerRowsTypes.Count, columnCount);

                // Signals that the structural insert is finished, before any cell content is
                // written.
                DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutedEvent());

                // The table and document updates nest, and each Begin is matched by an End in reverse
                // order. The finally blocks end both updates even when an exception is thrown, and
                // the exception still reaches the caller.
                table.BeginUpdate();
                try
                {
                    // Borders, widths and spacing are applied first. FillTable then overrides the
                    // cell borders and alignment it needs.
                    ConfigureTable(document, table);

                    // Must run before UpdateTagAnchorsVisualStateInContent, which reads the anchor
                    // bookmarks this step creates.
                    FillTable(document, table, headerRowsTypes, columnCount);

                    // Runs inside the table update, before EndUpdate, so the refreshed tag styles
                    // apply to the new content.
                    UpdateTagAnchorsVisualStateInContent(document, table);
                }
                finally
                {
                    table.EndUpdate();
                }
            }
            finally
            {
                document.EndUpdate();
            }
        }

        /// <summary>
        /// Returns an empty list when no header is wanted, so the table then has only data rows and
        /// no header border.
        /// </summary>
        private IReadOnlyList<QuickTableHeaderRowType> GetHeaderRowsTypes()
        {
            if (!ShouldAddHeader)
            {
                return new List<QuickTableHeaderRowType>();
            }

            // The period row always comes first. Example: CurrencyAndScale with separate rows
            // gives [PeriodStartDate, Currency, Scale], that is three header rows.
            var headerRowsTypes = new List<QuickTableHeaderRowType> { QuickTableHeaderRowType.PeriodStartDate };
            if (!_tableSettings.UseCurrencyScaleHeader)
            {
                return headerRowsTypes;
            }

            // A CurrencyScaleOption value not matched below adds no row after the period row.
            switch (_tableSettings.CurrencyScaleOption)
            {
                case TableHeaderCurrencyScaleEnum.Currency:
                    headerRowsTypes.Add(QuickTableHeaderRowType.Currency);
                    break;
                case TableHeaderCurrencyScaleEnum.Scale:
                    headerRowsTypes.Add(QuickTableHeaderRowType.Scale);
                    break;
                // Combined currency and scale share one row unless the settings ask for separate
                // rows.
                case TableHeaderCurrencyScaleEnum.CurrencyAndScale:
                    if (_tableSettings.SeparateRowsForCurrencyAndScale)
                    {
                        headerRowsTypes.Add(QuickTableHeaderRowType.Currency);
                        headerRowsTypes.Add(QuickTableHeaderRowType.Scale);
                    }
                    else
                    {
                        headerRowsTypes.Add(QuickTableHeaderRowType.CurrencyAndScale);
                    }

                    break;
            }

            return headerRowsTypes;
        }

        /// <summary>
        /// Adds the description column and, if present, the note column. Example: 3 data columns
        /// with a note column gives 5.
        /// </summary>
        private int GetColumnCount() => HasNoteColumn ? DataObjectColumnCount + 2 : DataObjectColumnCount + 1;

        /// <summary>
        /// Example: 2 header rows and DataRowsNumber 15 give a table of 17 rows with fixed column
        /// widths.
        /// </summary>
        private Table CreateTable(Document document, int headerRowCount, int columnCount)
        {
            return document.Tables.Create(
                document.CaretPosition,
                headerRowCount + DataRowsNumber,
                columnCount,
                AutoFitBehaviorType.FixedColumnWidth);
        }

        /// <summary>
        /// The configuration carries the dialog's width, indent and note choices together with the
        /// shared table settings.
        /// </summary>
        private void ConfigureTable(Document document, Table table)
        {
            var tableConfiguration = new TableConfiguration(
                _tableSettings,
                ShouldIndentTable,
                HasNoteColumn,
                ShouldSetFixedWidthForDescriptionColumn,
                DescriptionColumnWidth,
                DataObjectColumnWidth);

            // Configuration runs before the spacing correction, so spacing is fixed on the final
            // layout.
            _tableConfigurationService.ApplyConfiguration(document, table, tableConfiguration);
            // The document is passed twice, as the service's first two arguments.
            _spacingCorrectionService.FixSpacingsInsideTables(document, document, table);
        }

        /// <summary>
        /// Header rows are filled first, then data rows, then the header border. The border step
        /// reads the row after the last header row, so it runs after that row is set up.
        /// </summary>
        private void FillTable(
            Document document,
            Table table,
            IReadOnlyList<QuickTableHeaderRowType> headerRowsTypes,
            int columnCount)
        {
            // The settings decide where the description and note columns sit. Every other cell is
            // a data cell.
            var (descriptionColumnIndex, noteColumnIndex) = _tableSettings.GetDescriptionWithNoteColumnIndices(HasNoteColumn, columnCount);

            FillTableHeaderRows(document, table, headerRowsTypes, descriptionColumnIndex, noteColumnIndex);
            // Data rows start at the index just past the header rows.
            FillTableDataRows(document, table, headerRowsTypes.Count, descriptionColumnIndex, noteColumnIndex);
            // Draws the line between the last header row and the first data row. It does nothing
            // if there are no header rows.
            AddBottomBorderToLastHeaderRow(table, headerRowsTypes.Count, descriptionColumnIndex, noteColumnIndex);

            // Both header and data anchors were added to TagAnchors in the loops above; they are
            // saved once here.
            _currentDocumentService.CurrentDocument.TagAnchors.SaveChanges();
        }

        /// <summary>
        /// Every header cell gets cleared borders and left alignment first, and only then the
        /// per-column content. This relies on each row having exactly as many cells outside the
        /// description and note columns as DataObjectColumns has items.
        /// </summary>
        private void FillTableHeaderRows(
            Document document,
            Table table,
            IReadOnlyList<QuickTableHeaderRowType> headerRowsTypes,
            int descriptionColumnIndex,
            int noteColumnIndex)
        {
            // The adaptor is fetched by its full type name and cast; it builds the data objects
            // behind the header anchors.
            var reportVariableDataAdaptor = (ReportVariableDataAdaptor)_dataService.GetAdaptor(typeof(ReportVariableDataAdaptor).FullName);
            for (int headerRowIndex = 0; headerRowIndex < headerRowsTypes.Count; headerRowIndex++)
            {
                var headerRowType = headerRowsTypes[headerRowIndex];
                var tableRow = table.Rows[headerRowIndex];
                // Reset for each row, so every header row walks DataObjectColumns again from the
                // first item.
                int currentObjectIndex = 0;
                for (int cellIndex = 0; cellIndex < tableRow.Cells.Count; cellIndex++)
                {
                    var cell = tableRow.Cells[cellIndex];
                    var paragraph = document.Paragraphs.Get(cell.Range.Start);

                    SetDefaultCellBorders(cell);
                    paragraph.Alignment = ParagraphAlignment.Left;

                    // The description column stays empty in header rows.
                    if (cellIndex == descriptionColumnIndex)
                    {
                        continue;
                    }

                    // Note header cells use the settings' header alignment (false). They get the
                    // note caption only in the last header row.
                    if (cellIndex == noteColumnIndex)
                    {
                        paragraph.Alignment = _tableSettings.GetNoteColumnTextAlignment(false);
                        // Example: with three header rows, the note text goes into row index 2
                        // only.
                        if (headerRowIndex == headerRowsTypes.Count - 1)
                        {
                            document.InsertText(cell.Range.Start, _tableSettings.HeaderTextNoteString);
                            SetParagraphProperties(document, paragraph, _headerColor, true);
                        }

                        continue;
                    }

                    // Takes the next data column definition. Description and note cells do not
                    // advance this index.
                    var typeDataObject = DataObjectColumns[currentObjectIndex++];

                    // Single throws unless the document has exactly one end-date period for this
                    // column's category.
                    var period = GetPeriod(typeDataObject, TaxonomyData.PeriodRole.EndDate);

                    // Every anchor in this cell is tagged with this column's end-date period and
                    // the settings' entity.
                    var taggingContext = new TaggingContext(period, _tableSettings.Entity.Id);

                    switch (headerRowType)
                    {
                        case QuickTableHeaderRowType.PeriodStartDate:
                        {
                            // Columns other than monetary or number ones get an empty date
                            // cell with left alignment.
                            if (typeDataObject.ColumnType != TypeDataObject.TypeOfColumn.Monetary
                                && typeDataObject.ColumnType != TypeDataObject.TypeOfColumn.Number)
                            {
                                continue;
                            }

                            // The period anchor's value comes from the start-date or end-date
                            // report variable, picked by the period's category.
                            var periodReportVariable = GetPeriodReportVariable(period);

                            AddTagAnchorIntoHeaderCell(
                                document,
                                cell,
                                paragraph,
                                reportVariableDataAdaptor,
                                periodReportVariable,
                                taggingContext);

                            continue;
                        }

                        case QuickTableHeaderRowType.Currency:
                        case QuickTableHeaderRowType.Scale:
                        case QuickTableHeaderRowType.CurrencyAndScale:
                        {
                            // The CurrencyAndScale row passes both checks, so a monetary cell
                            // gets a currency anchor followed by a scale anchor, appended in the
                            // same cell.
                            if (headerRowType != QuickTableHeaderRowType.Scale)
                            {
                                // This covers the Currency and CurrencyAndScale rows. Monetary
                                // cells get the report currency anchor, and number cells are only
                                // right-aligned.
                                if (typeDataObject.ColumnType == TypeDataObject.TypeOfColumn.Monetary)
                                {
                                    // First throws if the report variables have no
                                    // DefaultReportCurrency entry.
                                    var currencyReportVariable = _reportVariables.First(rv => rv.VariableType == ReportVariableType.DefaultReportCurrency);
                                    AddTagAnchorIntoHeaderCell(document, cell, paragraph, reportVariableDataAdaptor, currencyReportVariable, taggingContext);
                                }
                                else if (typeDataObject.ColumnType == TypeDataObject.TypeOfColumn.Number)
                                {
                                    paragraph.Alignment = ParagraphAlignment.Right;
                                }
                            }

                            // This covers the Scale and CurrencyAndScale rows. Monetary cells get
                            // the report scale anchor, and number cells may get a fixed scale
                            // text.
                            if (headerRowType != QuickTableHeaderRowType.Currency)
                            {
                                if (typeDataObject.ColumnType == TypeDataObject.TypeOfColumn.Monetary)
                                {
                                    // First throws if the report variables have no
                                    // DefaultReportScale entry.
                                    var scaleReportVariable = _reportVariables.First(rv => rv.VariableType == ReportVariableType.DefaultReportScale);
                                    AddTagAnchorIntoHeaderCell(document, cell, paragraph, reportVariableDataAdaptor, scaleReportVariable, taggingContext);
                                }
                                else if (typeDataObject.ColumnType == TypeDataObject.TypeOfColumn.Number)
                                {
                                    // Scale text for number columns is written only when this is the
                                    // last header row. With no currency/scale options there is
                                    // only the period row, so this branch never runs.
                                    if (headerRowIndex == headerRowsTypes.Count - 1)
                                    {
                                        document.InsertText(cell.Range.Start, Resources.QuickTableCreatorViewModelGetHeaderRowFormattedScaleNumberString);
                                    }

                                    paragraph.Alignment = ParagraphAlignment.Right;
                                }
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns off all four borders and sets their color to the line color. Only the header-line
        /// step turns selected borders back on.
        /// </summary>
        private void SetDefaultCellBorders(TableCell cell)
        {
            void SetDefaultCellBorder(TableCellBorder cellBorder)
            {
                cellBorder.LineStyle = TableBorderLineStyle.None;
                cellBorder.LineColor = _lineColor;
            }

            SetDefaultCellBorder(cell.Borders.Left);
            SetDefaultCellBorder(cell.Borders.Top);
            SetDefaultCellBorder(cell.Borders.Right);
            SetDefaultCellBorder(cell.Borders.Bottom);
        }

        /// <summary>
        /// Applies color and boldness to the whole paragraph range, so text inserted into the
        /// paragraph earlier is included. The character update is begun and ended around the two
        /// changes.
        /// </summary>
        private static void SetParagraphProperties(Document document, Paragraph paragraph, System.Drawing.Color textColor, bool isBold)
        {
            var characterProperties = document.BeginUpdateCharacters(paragraph.Range);
            characterProperties.ForeColor = textColor;
            characterProperties.Bold = isBold;
            document.EndUpdateCharacters(characterProperties);
        }

        /// <summary>
        /// Single throws unless exactly one period matches both the column's category and the role.
        /// </summary>
        private XbrlPeriod GetPeriod(TypeDataObject typeDataObject, TaxonomyData.PeriodRole periodRole)
        {
            return _currentDocumentService.CurrentDocument.Periods.Single(p =>
                p.CategoryId == typeDataObject.CategoryType
                && p.Role == periodRole);
        }

        /// <summary>
        /// Example: a period with CategoryId 2 gives the PeriodStartDate variable, and CategoryId 1
        /// gives PeriodEndDate. First throws if that variable is missing.
        /// </summary>
        private IReportVariable GetPeriodReportVariable(XbrlPeriod period)
        {
            // Hardcoded as it would be the same for all other cases
            var reportVariableType = period.CategoryId == 2 ? ReportVariableType.PeriodStartDate : ReportVariableType.PeriodEndDate;

            return _reportVariables.First(rv => rv.VariableType == reportVariableType);
        }

        /// <summary>
        /// Inserts the anchor's value text into the cell and bookmarks it. The paragraph is then
        /// made right-aligned, bold and header-colored, and the anchor is added to the document's
        /// anchors.
        /// </summary>
        private void AddTagAnchorIntoHeaderCell(
            Document document,
            TableCell cell,
            Paragraph paragraph,
            ReportVariableDataAdaptor reportVariableDataAdaptor,
            IReportVariable reportVariable,
            TaggingContext taggingContext)
        {
            var tagAnchor = CreateTagAnchorForHeader(reportVariableDataAdaptor, reportVariable, taggingContext);

            // A range of length 1 holds only the cell's closing mark, so text goes at its start.
            // Otherwise it goes one position before the range end, after existing text, which lets
            // a combined row show the currency value and then the scale value.
            DocumentRange range = cell.Range.Length == 1
                ? document.InsertText(cell.Range.Start, tagAnchor.Data.Value)
                : document.InsertText(document.CreatePosition(cell.Range.End.ToInt() - 1), tagAnchor.Data.Value);

            // The bookmark covers exactly the inserted value and is named from the anchor id.
            // GetTagAnchorIdsFromContent later finds it there.
            string bookmarkName = tagAnchor.Id.GetAnchorBookmarkName();
            document.Bookmarks.Create(range, bookmarkName);

            // Add bookmark to document anchor bookmarks collection so it is not deleted when content is modified without user intent
            _currentDocumentService.CurrentDocument.AnchorBookmarks.Add(bookmarkName, tagAnchor.DocumentSegmentId);

            // Alignment and formatting are set after each insert, so a second anchor in the same
            // cell leaves the same result.
            paragraph.Alignment = ParagraphAlignment.Right;
            SetParagraphProperties(document, paragraph, _headerColor, true);

            // Added to the collection without saving; FillTable saves once after all rows.
            _currentDocumentService.CurrentDocument.TagAnchors.Add(tagAnchor);
        }

        /// <summary>
        /// Header anchors carry a complete report variable data object with this cell's tagging
        /// context and are read-only. Unlike data anchors, no change-tracking event is published
        /// for them.
        /// </summary>
        private ITagAnchor CreateTagAnchorForHeader(
            ReportVariableDataAdaptor reportVariableDataAdaptor,
            IReportVariable reportVariable,
            TaggingContext taggingContext)
        {
            var genericDataObject = reportVariableDataAdaptor.GetDataObject(reportVariable);
            // The status is set to Complete and the context assigned before the object is attached
            // to the anchor.
            genericDataObject.AdaptorStatus = DataAdaptorStatus.Complete;
            genericDataObject.TaggingContext = taggingContext;

            var tagAnchor = _tagAnchorFactory.Create(_currentDocumentService.CurrentDocument);
            tagAnchor.Data = genericDataObject;
            tagAnchor.IsInsideTable = true;
            tagAnchor.IsReadOnly = true;

            return tagAnchor;
        }

        /// <summary>
        /// Fills every row after the header rows. Data cells of numeric columns get a default value
        /// anchor, and each row's anchors are handed to the roll-forward resolver together.
        /// </summary>
        private void FillTableDataRows(Document document, Table table, int headerRowCount, int descriptionColumnIndex, int noteColumnIndex)
        {
            for (int rowIndex = headerRowCount; rowIndex < table.Rows.Count; rowIndex++)
            {
                var tableRow = table.Rows[rowIndex];
                int currentObjectIndex = 0;
                // Collects only this row's anchors, so roll-forward relationships are set within
                // one row at a time.
                var tagAnchors = new List<ITagAnchor>();

                // Add anchors, etc
                for (int cellIndex = 0; cellIndex < tableRow.Cells.Count; cellIndex++)
                {
                    var cell = tableRow.Cells[cellIndex];
                    // Single relies on each new cell holding exactly one paragraph; it throws
                    // otherwise.
                    var paragraph = document.Paragraphs.Get(cell.Range).Single();
                    cell.VerticalAlignment = TableCellVerticalAlignment.Bottom;
                    SetDefaultCellBorders(cell);

                    if (cellIndex == descriptionColumnIndex)
                    {
                        paragraph.Alignment = ParagraphAlignment.Left;
                        continue;
                    }

                    if (cellIndex == noteColumnIndex)
                    {
                        paragraph.Alignment = _tableSettings.GetNoteColumnTextAlignment(true);
                        continue;
                    }

                    // The same positional mapping as the header rows: the nth data cell uses the
                    // nth column definition.
                    var typeDataObject = DataObjectColumns[currentObjectIndex++];

                    paragraph.Alignment = GetTextAlignment(typeDataObject.ColumnType);

                    // Yields None for columns other than monetary and number, and those cells stay
                    // empty.
                    Option<IGenericDataObject> gdo = TryCreateNumericManualDataObject(typeDataObject);
                    if (gdo.Match(out var result))
                    {
                        tagAnchors.Add(CreateThenAddTagAnchor(document, cell, result));
                    }
                }

                // Called once per row, even when the row has no anchors, each time with a fresh
                // progress object.
                _rollForwardRelationshipResolver.SetRelationships(tagAnchors, new RollForwardRelationshipProgress());
            }
        }

        /// <summary>
        /// Numeric columns are right-aligned and all others left-aligned. The header rows use the
        /// same rule for number cells.
        /// </summary>
        private static ParagraphAlignment GetTextAlignment(TypeDataObject.TypeOfColumn columnType)
        {
            return columnType == TypeDataObject.TypeOfColumn.Monetary || columnType == TypeDataObject.TypeOfColumn.Number
                ? ParagraphAlignment.Right
                : ParagraphAlignment.Left;
        }

        /// <summary>
        /// The period is looked up only when a factory exists, so non-numeric columns need no
        /// matching period.
        /// </summary>
        private Option<IGenericDataObject> TryCreateNumericManualDataObject(TypeDataObject typeDataObject)
        {
            return GetNumericManualDataObjectFactory(typeDataObject.ColumnType)
                .FastMap(factory =>
                    factory.Invoke(
                        _currentDocumentService.CurrentDocument,
                        _tableSettings.Entity,
                        GetPeriod(typeDataObject, TaxonomyData.PeriodRole.EndDate)));
        }

        /// <summary>
        /// Monetary columns hold monetary values (their header takes the report currency) and
        /// number columns decimal ones; other columns get no data object.
        /// </summary>
        private Option<Func<IRatDocument, XbrlEntity, XbrlPeriod, IGenericDataObject>> GetNumericManualDataObjectFactory(
            TypeDataObject.TypeOfColumn columnType)
        {
            // Monetary columns get a default monetary value and number columns a default decimal
            // value; any other type gets None.
            switch (columnType)
            {
                case TypeDataObject.TypeOfColumn.Monetary:
                    return Option<Func<IRatDocument, XbrlEntity, XbrlPeriod, IGenericDataObject>>.Some(
                        _manualDataObjectFactory.GetDataObjectHavingDefaultMonetaryValue);
                case TypeDataObject.TypeOfColumn.Number:
                    return Option<Func<IRatDocument, XbrlEntity, XbrlPeriod, IGenericDataObject>>.Some(
                        _manualDataObjectFactory.GetDataObjectHavingDefaultDecimalValue);
                default:
                    return Option<Func<IRatDocument, XbrlEntity, XbrlPeriod, IGenericDataObject>>.None();
            }
        }

        /// <summary>
        /// The anchor is registered first. Its value text is then inserted at the start of the
        /// empty cell and bookmarked under the anchor's name, and the anchor is returned for the
        /// roll-forward step.
        /// </summary>
        private ITagAnchor CreateThenAddTagAnchor(Document document, TableCell cell, IGenericDataObject dataObject)
        {
            ITagAnchor tagAnchor = CreateThenAddTagAnchorToDocument(dataObject);

            // The bookmark spans only the returned range, the inserted value text.
            var range = document.InsertText(cell.Range.Start, dataObject.Value);

            string anchorBookmarkName = tagAnchor.Id.GetAnchorBookmarkName();
            document.Bookmarks.Create(range, anchorBookmarkName);

            // Add bookmark to document anchor bookmarks collection so it is not deleted when content is modified without user intent
            _currentDocumentService.CurrentDocument.AnchorBookmarks.Add(anchorBookmarkName, tagAnchor.DocumentSegmentId);

            return tagAnchor;
        }

        /// <summary>
        /// Data anchors are read-only, marked as inside a table, and added to the document's
        /// anchors before their text exists in the cell.
        /// </summary>
        private ITagAnchor CreateThenAddTagAnchorToDocument(IGenericDataObject dataObject)
        {
            ITagAnchor tagAnchor = _tagAnchorFactory.Create(_currentDocumentService.CurrentDocument);
            tagAnchor.Data = dataObject;
            tagAnchor.IsInsideTable = true;
            tagAnchor.IsReadOnly = true;

            _currentDocumentService.CurrentDocument.TagAnchors.Add(tagAnchor);
            // Publishes the anchor with its segment id, so the segment's change tracking records
            // the new content.
            AddTagAnchorToSegmentForChangeTracking(tagAnchor);

            return tagAnchor;
        }

        /// <summary>
        /// The payload pairs the anchor's document segment id with the anchor itself.
        /// </summary>
        private void AddTagAnchorToSegmentForChangeTracking(ITagAnchor tagAnchor)
        {
            _eventAggregator.GetEvent<TrackableSegmentItemContentAddedEvent>().Publish(
                new TrackableSegmentItemContentAddedEventPayload(tagAnchor.DocumentSegmentId, tagAnchor));
        }

        /// <summary>
        /// The line is drawn as the bottom border of the last header row and the top border of the
        /// row after it. Single maps to thickness 1 and Thick to 2; any other style gives None, and
        /// no border is set.
        /// </summary>
        private void AddBottomBorderToLastHeaderRow(Table table, int headerRowCount, int descriptionColumnIndex, int noteColumnIndex)
        {
            if (headerRowCount == 0)
            {
                return;
            }

            var headerLastRow = table.Rows[headerRowCount - 1];

            // Example: HeaderLineStyle Thick gives Some(2), so each selected cell gets a single
            // line of thickness 2.
            Option<int> lineThickness = _tableSettings.HeaderLineStyle switch
            {
                QuickTableLineStyle.Single => 1,
                QuickTableLineStyle.Thick => 2,
                _ => Option<int>.None()
            };

            // The cells covered depend on the settings' LineSpan, checked in SetBorderInRow.
            SetBorderInRow(headerLastRow, descriptionColumnIndex, noteColumnIndex, cell => TrySetHeaderCellBorder(cell.Borders.Bottom, lineThickness));
            // Setting the matching top border of the next row gives the same line from both sides
            // of the row boundary.
            SetBorderInRow(headerLastRow.Next, descriptionColumnIndex, noteColumnIndex, cell => TrySetHeaderCellBorder(cell.Borders.Top, lineThickness));
        }

        /// <summary>
        /// Applies the border action to the cells chosen by the settings' LineSpan.
        /// </summary>
        private void SetBorderInRow(TableRow row, int descriptionColumnIndex, int noteColumnIndex, Action<TableCell> setCellBorders)
        {
            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
            {
                // && binds tighter than ||, so WholeTable covers every cell and NumericColumns
                // skips the description and note columns. Any other span sets no border.
                if (_tableSettings.LineSpan == QuickTableLineSpan.WholeTable
                    || _tableSettings.LineSpan == QuickTableLineSpan.NumericColumns
                    && cellIndex != descriptionColumnIndex
                    && cellIndex != noteColumnIndex)
                {
                    setCellBorders(row.Cells[cellIndex]);
                }
            }
        }

        /// <summary>
        /// With None, the border keeps the no-line style set by SetDefaultCellBorders.
        /// </summary>
        private void TrySetHeaderCellBorder(TableCellBorder border, Option<int> lineThickness)
        {
            // Match pulls the thickness out of the Option and returns false when there is none.
            if (!lineThickness.Match(out int result))
            {
                return;
            }

            border.LineStyle = TableBorderLineStyle.Single;
            border.LineThickness = result;
            border.LineColor = _lineColor;
        }

        /// <summary>
        /// Collects the anchor ids bookmarked inside the new table and passes them to the menu view
        /// model to refresh inline tags and their styles. It then raises the anchor-collection
        /// change, refreshes the editor and asks for focus on the report.
        /// </summary>
        private void UpdateTagAnchorsVisualStateInContent(Document document, Table table)
        {
            var tagAnchorIds = GetTagAnchorIdsFromContent(document, table);

            // The same id list is used for the inline tag update and the style refresh.
            _avm.UpdateInlineTags(tagAnchorIds);
            _avm.RefreshTagVisualStylesInternal(tagAnchorIds);
            _avm.RaiseAnchorCollectionChanged();
            _newCurrentDocumentEditorService.CurrentDocumentEditor.Refresh();

            // Raised last, after the editor refresh.
            DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.Report));
        }

        /// <summary>
        /// Takes the bookmarks in the table's range, keeps only anchor bookmarks and turns each
        /// into its tag anchor id. Header and data anchors are both included.
        /// </summary>
        private static IReadOnlyCollection<string> GetTagAnchorIdsFromContent(Document document, Table table)
        {
            return document.Bookmarks.Get(table.Range)
                .Where(b => b.IsAnchorBookmark())
                .Select(tb => tb.GetTagAnchorId())
                .ToReadOnly();
        }

        #endregion
    }
}
