/*
 * Backs the configuration dialog of a lookup that reads one cell from an Excel workbook through
 * FlexCel. The user picks a connection, a worksheet, a row number whose cells hold column labels
 * plus one such label, and a column whose cells hold row labels plus one such label; the cell
 * where the matched row and column cross becomes the fetched value. The OnPropertyChanged override
 * is the hub: assigning the connection, sheet, row number, column or either label runs through it,
 * and from there the code reconnects, rebuilds the combo lists, revalidates the labels and calls
 * GetLookUpData before the base raises the event. GetAndSetInitialValue restores a saved or
 * remembered configuration in a fixed order before the lists are rebuilt, and ExecuteSaveCommand
 * writes the same configuration keys back. Several steps share state: the label validity flags,
 * the selected variables, and the previous workbook and sheet.
 */
using Common;
using Common.Collections;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Common.Properties;
using Data;
using Data.Enums;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Contracts.CurrentDocument;
using Services.Interfaces;
using Services.Presentation.Contracts;
using Services.ReportVariables;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Excel.Adaptors;
using EnsureThat;
using FlexCel.XlsAdapter;
using Services.Contracts.ReportVariables;

namespace Excel.Lookup
{
    /// <summary>
    /// Keeps every selection as a report variable, so each one can be a value read in from the
    /// workbook or a manual entry. Read-in values are turned into manual entries before saving and
    /// in some sheet changes.
    /// </summary>
    public sealed class ExcelLookupDataAdaptorConfigurationViewModel : ExcelSingleDataAdaptorConfigurationViewModel
    {
        #region Properties, Indexers

        /// <summary>
        /// Supplies the report variable hierarchy that RefreshLookupValues uses to fill all three
        /// combo lists: Sheets, Rows and Columns.
        /// </summary>
        private readonly IReportVariableService _reportVariableService;
        /// <summary>
        /// Serialises selections to and from the XML strings kept in the configuration, and creates
        /// the manual variables used by ConvertToManualDataObject.
        /// </summary>
        private readonly IReportVariablesFactory _reportVariablesFactory;

        /// <summary>
        /// Remembers the configuration under the adaptor's full type name while the auto-apply
        /// option is checked; GetAndSetInitialValue copies the remembered entry into new data
        /// objects.
        /// </summary>
        private readonly IUserEntryStoreService _userEntryService;

        /// <summary>
        /// Set only by ValidateColumnLookupText and ValidateRowLookupText. GetLookUpData reads the
        /// cell only while both flags are true, and the error indexer reports an invalid label when
        /// its flag is false.
        /// </summary>
        private bool _isColumnLookUpTextValid;
        private bool _isRowLookUpTextValid;

        public override string Title { get; } =
            Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewModelTitle;

        /// <summary>
        /// Sheet combo items. After PopulateWorkSheetNames the list holds a group of the workbook's
        /// sheet names first, the user-entered item second, then the report variable hierarchy.
        /// </summary>
        public ObservableCollection<object> Sheets { get; } = new ObservableCollection<object>();
        /// <summary>
        /// Holds the last result computed by the SheetNotFound getter.
        /// </summary>
        private bool _sheetNotFound;
        /// <summary>
        /// The workbook handed to OnWorkbookChanged as the old one. The read-in fill steps adjust
        /// the selected label only while the current Workbook is this same instance.
        /// </summary>
        private FlexCel.XlsAdapter.XlsFile _previousWorkBook;
        /// <summary>
        /// The selection held before the last assignment of a different sheet. It is compared with
        /// the current sheet to tell whether a read-in label came from another sheet.
        /// </summary>
        private IReportVariable _previousSelectedWorkSheet;

        /// <summary>
        /// Returns the no-connections text when at most one connection exists, and empty text when
        /// there are two or more. The error indexer uses the same threshold for its connection
        /// message.
        /// </summary>
        public string EmptyConnectionText
        {
            get
            {
                return
                    Connections.Count > 1
                        ? string.Empty
                        : Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewNoConnectionsAvailableEmptyText;
            }
        }

        /// <summary>
        /// Recomputed from the workbook's sheet names on every read, so it follows renamed or
        /// removed sheets. It is true when there is no workbook, no selected sheet, or a selected
        /// value that matches no name exactly, with case mattering. Example: sheets Data and
        /// Summary with the selection data give true.
        /// </summary>
        public bool SheetNotFound
        {
            get
            {
                if (Workbook == null) return true;
                
                List<string> sheetNames = new List<string>();

                // FlexCel sheet indexes start at 1, so the loop runs from 1 through SheetCount
                // inclusive.
                for (int i = 1; i <= Workbook.SheetCount; i++)
                    sheetNames.Add(Workbook.GetSheetName(i));

                var sheetFound = false;

                if (SelectedWorksheetName != null)
                    sheetFound = sheetNames.Any(sheetName => sheetName == SelectedWorksheetName.Value);

                _sheetNotFound = !sheetFound;

                return _sheetNotFound;
            }
        }

        /// <summary>
        /// Cells of the row-lookup column, which GetLookUpData searches for the row label; the list
        /// is cleared and refilled on each lookup.
        /// </summary>
        public List<CellInfo> CopiedRowCollection { get; } = new List<CellInfo>();

        /// <summary>
        /// Cells of the column-lookup row, which GetLookUpData searches for the column label; the
        /// list is cleared and refilled on each lookup.
        /// </summary>
        public List<CellInfo> CopiedColumnCollection { get; } = new List<CellInfo>();

        /// <summary>
        /// Items of the column-label combo, rebuilt by PopulateColumnLookupValues from the
        /// hierarchy plus the labels read from the column-lookup row.
        /// </summary>
        public ObservableCollection<object> Columns { get; } = new ObservableCollection<object>();

        /// <summary>
        /// Items of the row-label combo, rebuilt by PopulateRowLookupValues with the labels read
        /// from the row-lookup column placed first.
        /// </summary>
        public ObservableCollection<object> Rows { get; } = new ObservableCollection<object>();
        /// <summary>
        /// Sheet names cached by PopulateWorkSheetNames. HasInvalidSheet treats a null cache as an
        /// invalid sheet.
        /// </summary>
        private List<string> _workSheetNames;

        public ExcelLookupDataAdaptorConfigurationViewModel(
            IExcelDataConnectionFactory excelDataConnectionFactory,
            IDocumentEditorState documentEditorState,
            IDataService dataService,
            IValidationService validationService,
            ICurrentDocumentService currentDocumentService,
            IReportVariableService reportVariableService,
            IReportVariablesFactory reportVariablesFactory,
            IUserEntryStoreService userEntryService)
            : base(
                excelDataConnectionFactory,
                documentEditorState,
                dataService,
                validationService,
                currentDocumentService)
        {
            // Dependencies are checked before any state is set, so a missing service fails
            // construction at once.
            Ensure.That(reportVariableService, nameof(reportVariableService)).IsNotNull();
            Ensure.That(reportVariablesFactory, nameof(reportVariablesFactory)).IsNotNull();
            Ensure.That(userEntryService, nameof(userEntryService)).IsNotNull();
            
            _reportVariableService = reportVariableService;
            _reportVariablesFactory = reportVariablesFactory;
            _userEntryService = userEntryService;

            // Starts as NotSet. GetAndSetInitialValue later moves it to New, or through OldForRow
            // and OldForColumn.
            DataObjectState = State.NotSet;
        }

        /// <summary>
        /// GetAndSetInitialValue sets this backing field directly, so loading a remembered
        /// configuration does not store it again through the setter.
        /// </summary>
        private bool _isCheckedAutoApplyParameter;

        public override bool IsCheckedAutoApplyParameter
        {
            get { return _isCheckedAutoApplyParameter; }
            // Each assignment at once stores the current configuration (true) or deletes the
            // remembered one (false), even when the value does not change.
            set
            {
                _isCheckedAutoApplyParameter = value;
                PerformUserEntryServiceOperations(value);
                OnPropertyChanged("IsCheckedAutoApplyParameter");
            }
        }

        public override bool CanAutoApplyParameter
        {
            get { return true; }
        }

        /// <summary>
        /// Writes the selections into DataObject under the keys GetAndSetInitialValue reads back.
        /// Read-in values are first converted to manual entries carrying the same value. The row
        /// number is stored as decimal text and the column name as its number, which loading turns
        /// back into a name.
        /// </summary>
        protected override void ExecuteSaveCommand(object parameter)
        {
            DataObject.AdaptorType = typeof(ExcelLookupDataAdaptor).FullName;

            if (SelectedConnection != null)
                DataObject.Configuration["ConnectionId"] = SelectedConnection.UniqueId;

            DataObject.Configuration["SheetName"] =
                _reportVariablesFactory.ToXml(ConvertToManualDataObject(SelectedWorksheetName));

            // Position of Row
            DataObject.Configuration["ColumnLookupRow"] = NumericColumnLookUpRowValue.ToString();
            DataObject.Configuration["ColumnLookupText"] =
                _reportVariablesFactory.ToXml(ConvertToManualDataObject(SelectedColumnLookUpText));
            // Position of Column
            DataObject.Configuration["RowLookupColumn"] =
                ExcelHelper.GetExcelColumnNumber(NumericRowLookUpColumnValue).ToString();
            DataObject.Configuration["RowLookupText"] =
                _reportVariablesFactory.ToXml(ConvertToManualDataObject(SelectedRowLookUpText));

            // For DPM documents with boolean or enumeration data, the member label is kept as the
            // last read value. GetAndSetInitialValue maps it back to a member, because
            // GetEnumMember matches either label or value.
            if (Document.IsDPMDocument && (DataType == DataType.Boolean || DataType == DataType.Enumeration))
                DataObject.AdaptorLastReadValue = DataAdaptorFetchedEnumValue;
            else
                DataObject.AdaptorLastReadValue = DataAdaptorFetchedValue;

            // The data object's value changes only when the fetched value passed validation and
            // differs from it. The rounding adjustment is reset to 0 whenever the value is
            // replaced.
            if (IsDataAdaptorFetchedValueValid && DataObject.Value != DataAdaptorFetchedValue)
            {
                DataObject.Value = DataAdaptorFetchedValue;
                DataObject.RoundingAdjustment = 0;
            }

            OnPropertyChanged("DataObject");
            // Closes the dialog with a positive result after listeners have been told about the
            // updated DataObject.
            RaiseRequestClose(true);
        }


        /// <summary>
        /// Builds the settings remembered for reuse; keys and encodings match ExecuteSaveCommand.
        /// Without a selected connection the stored ConnectionId is null, and a sheet or label not
        /// chosen yet is stored empty, which reads back as an empty manual entry.
        /// </summary>
        private Dictionary<string, string> GetDataObjectConfigurationClone()
        {
            return new Dictionary<string, string>
            {
                {"ConnectionId", SelectedConnection?.UniqueId},
                {"SheetName", SelectedWorksheetName == null ? string.Empty : _reportVariablesFactory.ToXml(ConvertToManualDataObject(SelectedWorksheetName))},
                {"ColumnLookupRow", NumericColumnLookUpRowValue.ToString()},
                 {"ColumnLookupText", SelectedColumnLookUpText == null ? string.Empty : _reportVariablesFactory.ToXml(ConvertToManualDataObject(SelectedColumnLookUpText))},
                {"RowLookupColumn", ExcelHelper.GetExcelColumnNumber(NumericRowLookUpColumnValue).ToString()},
                 {"RowLookupText", SelectedRowLookUpText == null ? string.Empty : _reportVariablesFactory.ToXml(ConvertToManualDataObject(SelectedRowLookUpText))}
            };
        }

        /// <summary>
        /// Only values read in from the workbook (DataAdaptorConfigValue) are replaced, by a new
        /// manual variable carrying the same Value. Any other variable is returned as the same
        /// instance. The argument is dereferenced, so it must not be null.
        /// </summary>
        private IReportVariable ConvertToManualDataObject(IReportVariable reportVariable)
        {
            if (reportVariable.VariableType == ReportVariableType.DataAdaptorConfigValue)
            {
                var variable = _reportVariablesFactory.CreateManualReportVariable();
                variable.Value = reportVariable.Value;
                return variable;
            }
            return reportVariable;
        }

        /// <summary>
        /// Only New changes behaviour in this class: a sheet change in that state resets the row
        /// number to 1 and the column to the first one. OldForRow and OldForColumn are set while
        /// GetAndSetInitialValue restores a saved configuration. NotSet returns whenever a label is
        /// chosen or a result is validated.
        /// </summary>
        public enum State
        {
            NotSet,
            New,
            OldForRow,
            OldForColumn
        }

        private State _dataObjectState;

        /// <summary>
        /// Raises a change notification on every assignment, including one that repeats the current
        /// value.
        /// </summary>
        public State DataObjectState
        {
            get
            {
                return _dataObjectState;
            }
            set
            {
                _dataObjectState = value;
                OnPropertyChanged("DataObjectState");
            }
        }

        #region Generic Properties


        /// <summary>
        /// Set just before a saved label is restored. The next read-in fill of that list clears the
        /// flag and returns before adjusting the selection, so the restored label is neither
        /// converted nor replaced on that first fill.
        /// </summary>
        private bool _isInitialForPopulateRow;
        private bool _isInitialForPopulateColumn;

        #endregion

        #region Worksheets combo

        private IReportVariable _selectedWorksheetName;

        /// <summary>
        /// Row count offered for the current sheet: the default constant with no workbook, 1 when
        /// the selected sheet is invalid, otherwise the active sheet's RowCount.
        /// </summary>
        public int NumberOfRowsUsed
        {
            get
            {
                return Workbook != null ? HasInvalidSheet ? 1 : Workbook.RowCount : ExcelLookupDataAdaptorConstants.DefaultNumberOfUsedRows;
            }
        }

        /// <summary>
        /// Follows the same rule for columns and is the source for NumericColumns.
        /// </summary>
        public int NumberOfColumnsUsed
        {
            get
            {
                return Workbook != null ? HasInvalidSheet ? 1 : Workbook.ColCount : ExcelLookupDataAdaptorConstants.DefaultNumberOfUsedColumns;
            }
        }

        /// <summary>
        /// Read only while Workbook is non-null. True with zero sheets, with no selection, or with
        /// a selected name missing from the cached _workSheetNames, a null cache included.
        /// </summary>
        private bool HasInvalidSheet
        {
            get { return Workbook.SheetCount == 0 || SelectedWorksheetName == null || _workSheetNames?.Contains(SelectedWorksheetName.Value) != true; }
        }

        #endregion

        #region Row combo

        /// <summary>
        /// Anchor names that begin with "Position " (trailing space included) get the position
        /// label resource; every other anchor name gets the name label resource.
        /// </summary>
        public override string DataObjectLabel
        {
            get
            {
                return AnchorName.StartsWith("Position ")
                    ? Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewDataObjectLabel
                    : Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewDataObjectNameLabel;
            }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription to the new variable, so edits inside it re-raise
        /// SelectedWorksheetName. The old selection is recorded only when the new value differs by
        /// Equals. The notification runs the sheet branch of OnPropertyChanged even when the same
        /// value is assigned again.
        /// </summary>
        public IReportVariable SelectedWorksheetName
        {
            get { return _selectedWorksheetName; }
            set
            {
                if (_selectedWorksheetName != null)
                    _selectedWorksheetName.PropertyChanged -= SelectedWorkSheetNameHandler;
                if (!Equals(value, _selectedWorksheetName))
                    _previousSelectedWorkSheet = _selectedWorksheetName;
                _selectedWorksheetName = value;
                if (_selectedWorksheetName != null)
                    _selectedWorksheetName.PropertyChanged += SelectedWorkSheetNameHandler;
                OnPropertyChanged("SelectedWorksheetName");
            }
        }

        #endregion

        #region Column combo

        private IReportVariable _selectedColumnLookUpText;

        /// <summary>
        /// Unsubscribes the old variable first, so a replaced label stops re-raising this property.
        /// A non-empty label is validated before the notification, so the validity flag is current
        /// when the notification starts the lookup.
        /// </summary>
        public IReportVariable SelectedColumnLookUpText
        {
            get { return _selectedColumnLookUpText; }
            set
            {
                if (_selectedColumnLookUpText != null)
                    _selectedColumnLookUpText.PropertyChanged -= SelectedColumnLookUpTextHandler;
                _selectedColumnLookUpText = value;
                if (_selectedColumnLookUpText != null)
                {
                    _selectedColumnLookUpText.PropertyChanged += SelectedColumnLookUpTextHandler;
                    if (!string.IsNullOrEmpty(_selectedColumnLookUpText.Value))
                        ValidateColumnLookupText();
                }
                OnPropertyChanged("SelectedColumnLookUpText");
            }
        }

        /// <summary>
        /// Column names for 1 through NumberOfColumnsUsed. With 3 used columns it holds the names
        /// GetExcelColumnName gives for 1, 2 and 3; with an invalid sheet it holds only the first.
        /// </summary>
        public List<string> NumericColumns
        {
            get { return Enumerable.Range(1, NumberOfColumnsUsed).Select(ExcelHelper.GetExcelColumnName).ToList(); }
        }

        #endregion

        private IReportVariable _selectedRowLookUptext;
        private int _numericColumnLookUpRowValue;
        /// <summary>
        /// Kept as a column name; GetExcelColumnNumber converts it wherever a number is needed.
        /// </summary>
        private string _numericRowLookUpColumnValue;

        /// <summary>
        /// Uses the same subscription and early-validation pattern as SelectedColumnLookUpText,
        /// checked against the row-lookup column.
        /// </summary>
        public IReportVariable SelectedRowLookUpText
        {
            get { return _selectedRowLookUptext; }
            set
            {
                if (_selectedRowLookUptext != null)
                    _selectedRowLookUptext.PropertyChanged -= SelectedRowLookUpTextHandler;
                _selectedRowLookUptext = value;
                if (_selectedRowLookUptext != null)
                {
                    _selectedRowLookUptext.PropertyChanged += SelectedRowLookUpTextHandler;
                    if (!string.IsNullOrEmpty(_selectedRowLookUptext.Value))
                        ValidateRowLookupText();
                }
                OnPropertyChanged("SelectedRowLookUpText");
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Edits inside the selected variable, such as typed text, re-raise the owning property, so
        /// OnPropertyChanged treats them like a new selection.
        /// </summary>
        private void SelectedRowLookUpTextHandler(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("SelectedRowLookUpText");
        }

        /// <summary>
        /// Re-raising the sheet property reruns the sheet branch: lists rebuilt, labels revalidated
        /// and the lookup repeated.
        /// </summary>
        private void SelectedWorkSheetNameHandler(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("SelectedWorksheetName");
        }

        private void SelectedColumnLookUpTextHandler(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("SelectedColumnLookUpText");
        }

        #endregion


        #region Public methods

        public int NumericColumnLookUpRowValue
        {
            get { return _numericColumnLookUpRowValue; }
            set
            {
                // A row number is accepted only while it lies inside the selected sheet's row
                // count (the active sheet's when the selected one is missing); with no workbook
                // any value is kept. Out-of-range values are dropped silently, but the change
                // notification still fires so bound controls revert to the kept value.
                if (Workbook != null && !SheetNotFound)
                    Workbook.ActiveSheetByName = SelectedWorksheetName.Value;
                // Example: with RowCount 10, the value 10 is kept and 11 is dropped; with zero
                // sheets every value is dropped. The bound is only an upper one, and a 0 kept here
                // is reset to 1 by the sheet branch of OnPropertyChanged.
                if (Workbook == null || (Workbook.SheetCount != 0 && value <= Workbook.RowCount))
                    _numericColumnLookUpRowValue = value;

                OnPropertyChanged("NumericColumnLookUpRowValue");
            }
        }

        public string NumericRowLookUpColumnValue
        {
            get
            {
                // An empty value falls back to the first column's name and is stored, so readers
                // never get empty text.
                if (string.IsNullOrEmpty(_numericRowLookUpColumnValue))
                    _numericRowLookUpColumnValue = ExcelHelper.GetExcelColumnName(1);
                return _numericRowLookUpColumnValue;
            }
            set
            {
                // Unlike the row number, this has no range check; ValidateRowLookupText and
                // GetLookUpData work with whatever column the name gives.
                _numericRowLookUpColumnValue = value;

                OnPropertyChanged("NumericRowLookUpColumnValue");
            }
        }

        /// <summary>
        /// OnPropertyChanged re-raises this after each connection change.
        /// </summary>
        public bool EnableLookUpGroupbox
        {
            get { return SelectedConnection != null; }
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Returns Empty when there is no DataObject or no text. Otherwise it returns the first
        /// member whose Label or Value equals the trimmed text exactly, or null when none does,
        /// which is why callers check for null. Example: " Yes " matches a member labelled Yes.
        /// </summary>
        private TaxonomyData.EnumMember GetEnumMember(string enumValueFetchedFromExcel)
        {
            if (DataObject == null || string.IsNullOrEmpty(enumValueFetchedFromExcel))
                return TaxonomyData.EnumMember.Empty;

            var enumMembers = ValidationService.GetEnumerationMembers(DataObject.Type, TaxonomyId, ElementName,
                Document.IsDPMDocument);
            return
                enumMembers.FirstOrDefault(
                    mem =>
                        mem.Label == enumValueFetchedFromExcel.Trim() ||
                        mem.Value == enumValueFetchedFromExcel.Trim());
        }

        /// <summary>
        /// Copies every entry into a new ObservableDictionary, so later edits to the data object's
        /// configuration do not alter the dictionary held by the user entry store.
        /// </summary>
        public IObservableDictionary<string, string> GetDictionaryClone(IDictionary<string, string> dict)
        {
            var newDict = new ObservableDictionary<string, string>();
            foreach (var key in dict.Keys)
                newDict.Add(key, dict[key]);

            return newDict;
        }

        /// <summary>
        /// Finds the row by searching the row-lookup column for the row label, finds the column by
        /// searching the column-lookup row for the column label, then reads the cell where they
        /// cross. Example: row label Revenue found in rows 5 and 9 gives row 5; column label q2
        /// matching Q2 in column 3 of row 1 gives column 3; the cell at row 5, column 3 becomes the
        /// fetched value.
        /// </summary>
        private void GetLookUpData()
        {
            // Starts invalid, so every early return below leaves the result marked invalid. With
            // no workbook the previous fetched value stays in place.
            IsDataAdaptorFetchedValueValid = false;

            if (Workbook == null)
                return;

            // Raised before the check, so bindings that show the sheet error refresh even when the
            // lookup stops here.
            OnPropertyChanged("SheetNotFound");

            if (SheetNotFound)
            {
                IsDataAdaptorFetchedValueValid = false;
                DataAdaptorFetchedValue = string.Empty;
                return;
            }

            // The sheet must be activated because the cell read below goes through
            // Workbook.ActiveSheet.
            Workbook.ActiveSheetByName = SelectedWorksheetName.Value;

            try
            {
                var columnPositionInInt = 0;
                // A position stays 0 when its label is empty, which ends the lookup below.
                var rowPositionInInt = 0;

                if (!string.IsNullOrEmpty(SelectedRowLookUpText.Value))
                {
                    try
                    {
                        CopiedRowCollection.Clear();
                        CopiedRowCollection.AddRange(
                            FlexCelHelper.GetAllColumnCells(Workbook, SelectedWorksheetName.Value,
                                ExcelHelper.GetExcelColumnNumber(NumericRowLookUpColumnValue)));

                        OnPropertyChanged("CopiedRowCollection");
                        // Matches case-insensitively under the current culture and takes the
                        // lowest row index among duplicates. First throws when nothing matches,
                        // and the catch then falls back to row 1.
                        rowPositionInInt =
                            CopiedRowCollection.Where(cell => string.Equals(cell.CellValue, SelectedRowLookUpText.Value,
                                StringComparison.CurrentCultureIgnoreCase))
                                .Select(cell => cell)
                                .ToList()
                                .OrderBy(cell => cell.RowIndex)
                                .First()
                                .RowIndex;
                    }
                    catch
                    {
                        // The cell is read only while both validity flags are true, so with an
                        // unmatched label already flagged invalid, this fallback leads to an empty
                        // value rather than a cell from row 1.
                        rowPositionInInt = 1;
                    }
                }
                if (!string.IsNullOrEmpty(SelectedColumnLookUpText.Value))
                {
                    try
                    {
                        CopiedColumnCollection.Clear();
                        CopiedColumnCollection.AddRange(
                            FlexCelHelper.GetAllRowCells(Workbook, SelectedWorksheetName.Value,
                                NumericColumnLookUpRowValue));

                        // Applies the same rule along the column-lookup row: the lowest matching
                        // column index, or column 1 when no cell matches.
                        columnPositionInInt =
                            CopiedColumnCollection.Where(
                                cell =>
                                    string.Equals(cell.CellValue, SelectedColumnLookUpText.Value,
                                        StringComparison.CurrentCultureIgnoreCase))
                                .Select(cell => cell)
                                .ToList()
                                .OrderBy(cell => cell.ColumnIndex)
                                .First()
                                .ColumnIndex;
                    }
                    catch
                    {
                        columnPositionInInt = 1;
                    }
                }

                // Ends without validating, so the result stays marked invalid and the fetched
                // value stays as it was.
                if ((columnPositionInInt <= 0) || (rowPositionInInt <= 0)) return;

                try
                {
                    if (_isColumnLookUpTextValid && _isRowLookUpTextValid)
                    {
                        var result = FlexCelHelper.GetValue(Workbook, Workbook.ActiveSheet, rowPositionInInt,
                            columnPositionInInt);

                        // Outside DPM documents an empty numeric cell reads as "0", so it can pass
                        // numeric validation.
                        if (!Document.IsDPMDocument && (DataType == DataType.Numeric) && string.IsNullOrEmpty(result))
                            result = "0";

                        // For DPM boolean and enumeration data, a matched member supplies the
                        // shown label and the stored value; text that matches no member is used
                        // unchanged for both.
                        if (Document.IsDPMDocument && (DataType == DataType.Boolean || DataType == DataType.Enumeration))
                        {
                            var enumMember = GetEnumMember(result);
                            if (enumMember != null && enumMember.Value != null)
                            {
                                DataAdaptorFetchedEnumValue = enumMember.Label;
                                DataAdaptorFetchedValue = enumMember.Value;
                            }
                            else
                            {
                                DataAdaptorFetchedEnumValue = result;
                                DataAdaptorFetchedValue = result;
                            }
                        }
                        else
                            DataAdaptorFetchedValue = result;
                    }
                    else
                        DataAdaptorFetchedValue = string.Empty;
                }
                catch
                {
                    DataAdaptorFetchedValue = string.Empty;
                }

                // Validation runs only after both positions were found, and it sets the validity
                // flag that ExecuteSaveCommand checks.
                ValidateResult();
            }
            catch
            {
                // Any other failure, including a null label variable, clears the value and marks
                // it invalid.
                IsDataAdaptorFetchedValueValid = false;
                DataAdaptorFetchedValue = string.Empty;
            }
        }

        /// <summary>
        /// Every property change of this view model passes through here, including those raised
        /// from inside these branches. A single assignment can therefore cascade into repopulating,
        /// validating and looking up. The base event is raised last, after all side effects.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedConnection")
            {
                // A connection counts as valid only when it yields a workbook whose ActiveFileName
                // is non-empty.
                ConnectToWorkBook();
                OnPropertyChanged("EnableLookUpGroupbox");
                if (SelectedConnection == null)
                    IsConnectionValid = false;
                else if (Workbook == null)
                    IsConnectionValid = false;
                else if (Workbook != null && string.IsNullOrEmpty(Workbook.ActiveFileName))
                    IsConnectionValid = false;
                else
                    IsConnectionValid = true;
            }
            else if (e.PropertyName == "DataObject")
                OnPropertyChanged("LastValidValue");
            else if (e.PropertyName == "NumericColumnLookUpRowValue" || e.PropertyName == "NumericRowLookUpColumnValue")
            {
                // The label lists depend on these positions: column labels come from the chosen
                // row and row labels from the chosen column. Each change therefore refreshes only
                // the matching list and rechecks its label.
                if (Workbook != null && Workbook.SheetCount > 0)
                {
                    if (e.PropertyName == "NumericColumnLookUpRowValue")
                    {
                        PopulateColumnLookupValues();
                        ValidateColumnLookupText();
                        OnPropertyChanged("SelectedColumnLookUpText");
                    }
                    else
                    {
                        PopulateRowLookupValues();
                        ValidateRowLookupText();
                        OnPropertyChanged("SelectedRowLookUpText");
                    }

                    // The cell is looked up only when a sheet and both labels are set.
                    if (!string.IsNullOrEmpty(SelectedWorksheetName?.Value) &&
                        SelectedRowLookUpText != null && SelectedColumnLookUpText != null &&
                        !string.IsNullOrEmpty(SelectedRowLookUpText.Value) &&
                        !string.IsNullOrEmpty(SelectedColumnLookUpText.Value))
                        GetLookUpData();
                }
            }
            else if (e.PropertyName == "SelectedWorksheetName")
            {
                // A new configuration starts each chosen sheet at row 1 and the first column; both
                // setters re-enter this method through their own branches.
                if (DataObjectState == State.New)
                {
                    NumericColumnLookUpRowValue = 1;
                    NumericRowLookUpColumnValue = ExcelHelper.GetExcelColumnName(1);
                }

                if (Workbook != null && Workbook.SheetCount > 0)
                {
                    if (!string.IsNullOrEmpty(SelectedWorksheetName?.Value))
                    {
                        // A zero row, or a column name that converts to 0, is replaced by the
                        // first row and column before the lists are rebuilt.
                        if (NumericColumnLookUpRowValue == 0 ||
                            ExcelHelper.GetExcelColumnNumber(NumericRowLookUpColumnValue) == 0)
                        {
                            NumericRowLookUpColumnValue = ExcelHelper.GetExcelColumnName(1);
                            NumericColumnLookUpRowValue = 1;
                        }
                        PopulateColumnLookupValues();
                        PopulateRowLookupValues();
                        if (SelectedRowLookUpText != null && SelectedColumnLookUpText != null &&
                            !string.IsNullOrEmpty(SelectedRowLookUpText.Value) &&
                            !string.IsNullOrEmpty(SelectedColumnLookUpText.Value))
                            GetLookUpData();
                    }
                }

                // Runs even without a workbook, so both label flags become false and bound errors
                // and ranges refresh after any sheet change.
                ValidateRowLookupText();
                ValidateColumnLookupText();
                OnPropertyChanged("SheetNotFound");
                OnPropertyChanged("NumericColumns");
                OnPropertyChanged("NumberOfRowsUsed");
                OnPropertyChanged("SelectedColumnLookUpText");
                OnPropertyChanged("SelectedRowLookUpText");
            }
            else if (e.PropertyName == "SelectedRowLookUpText")
            {
                // A non-empty row label leaves the New state and triggers a lookup; clearing the
                // label empties the fetched value and revalidates it.
                if (!string.IsNullOrEmpty(SelectedRowLookUpText?.Value))
                {
                    DataObjectState = State.NotSet;
                    ValidateRowLookupText();
                    GetLookUpData();
                }
                else
                {
                    DataAdaptorFetchedValue = string.Empty;
                    ValidateResult();
                }
            }
            else if (e.PropertyName == "SelectedColumnLookUpText")
            {
                // The column label gets the same handling as the row label above.
                if (!string.IsNullOrEmpty(SelectedColumnLookUpText?.Value))
                {
                    DataObjectState = State.NotSet;
                    ValidateColumnLookupText();
                    GetLookUpData();
                }
                else
                {
                    DataAdaptorFetchedValue = string.Empty;
                    ValidateResult();
                }
            }
            else if (e.PropertyName == "CopiedColumnCollection")
            {
                // A notification for an empty cell copy clears the fetched value.
                if (CopiedColumnCollection?.Count == 0)
                    DataAdaptorFetchedValue = string.Empty;
            }
            else if (e.PropertyName == "CopiedRowCollection")
            {
                if (CopiedRowCollection?.Count == 0)
                    DataAdaptorFetchedValue = string.Empty;
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Records the old workbook for the read-in fill steps to compare with the current
        /// Workbook.
        /// </summary>
        protected override void OnWorkbookChanged(XlsFile oldWorkbook)
        {
            _previousWorkBook = oldWorkbook;
        }

        /// <summary>
        /// Clears the fetched value and takes the workbook of the selected connection: an
        /// ExcelDataConnection, or null when nothing is selected. It then rebuilds the sheet list
        /// and attempts a lookup.
        /// </summary>
        private void ConnectToWorkBook()
        {
            DataAdaptorFetchedValue = string.Empty;

            Workbook = ((ExcelDataConnection)SelectedConnection)?.ExcelWorkbook;

            if (Workbook == null)
            {
                IsConnectionValid = false;
                return;
            }

            PopulateWorkSheetNames();

            GetLookUpData();
        }

        /// <summary>
        /// Rebuilds Sheets from the hierarchy, then places a group of the workbook's sheet names
        /// first and the user-entered item second.
        /// </summary>
        private void PopulateWorkSheetNames()
        {
            // Keeps the current sheet selection or, when there is none, selects the first item.
            RefreshLookupValues(SelectedWorksheetName, v => SelectedWorksheetName = v, Sheets);

            if (Workbook != null)
            {
                _workSheetNames = new List<string>();

                for (int i = 1; i <= Workbook.SheetCount; i++)
                    _workSheetNames.Add(Workbook.GetSheetName(i));

                // A workbook without sheets adds no group.
                if (_workSheetNames.Count != 0)
                {
                    var readInGroup = new ReportVariableGroup(
                        "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png",
                        Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewModelReadInValues);

                    foreach (var workSheetName in _workSheetNames)
                    {
                        var reportVariable = new ReportVariable
                        {
                            DisplayName = workSheetName,
                            Value = workSheetName,
                            RootItemID = workSheetName,
                            Icon = "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png",
                            VariableType = ReportVariableType.DataAdaptorConfigValue
                        };

                        readInGroup.Children.Add(reportVariable);
                    }

                    var item = Sheets.FirstOrDefault(
                        item1 => (item1 is ReportVariableGroup) &&
                                 ((ReportVariableGroup)item1).DisplayName ==
                                 Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewModelReadInValues);

                    // Any group with the same title is removed before adding, so only one group of
                    // sheet names is listed.
                    if (item != null)
                        Sheets.Remove(item);

                    Sheets.Add(readInGroup);
                    // Added at the end and then moved to index 0, so the sheet names come first.
                    Sheets.Move(Sheets.Count - 1, 0);
                }
            }

            // Single throws unless Sheets holds exactly one top-level ReportVariable of type
            // UserEntered.
            var manualGroup =
                Sheets.Where(rv => rv is ReportVariable && ((ReportVariable)rv).VariableType == ReportVariableType.UserEntered)
                    .Select(rv => (ReportVariable)rv)
                    .Single();
            // With one item there is nothing to reorder; otherwise the user-entered item moves to
            // index 1, right after the sheet group.
            if (Sheets.Count <= 1) return;
            var manualGroupIndex = Sheets.IndexOf(manualGroup);
            Sheets.Move(manualGroupIndex, 1);
        }

        /// <summary>
        /// Fills Rows with the labels found in the row-lookup column, then adjusts the row label
        /// selection.
        /// </summary>
        private void ReadRowValuesThenAddToRows()
        {
            if (Workbook == null || SelectedWorksheetName == null)
                return;

            if (SheetNotFound) return;

            List<CellInfo> columnCellsToTypeManual;

            try
            {
                columnCellsToTypeManual = FlexCelHelper.GetAllColumnCells(Workbook, SelectedWorksheetName.Value,
                    ExcelHelper.GetExcelColumnNumber(NumericRowLookUpColumnValue));
            }
            catch
            {
                // A read failure is treated like an empty column.
                columnCellsToTypeManual = new List<CellInfo>();
            }

            if (columnCellsToTypeManual.Count != 0)
            {
                var readInGroup = new ReportVariableGroup(
                    "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png",
                    Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewModelReadInValues);
                foreach (var value in columnCellsToTypeManual)
                {
                    var reportVariable = new ReportVariable
                    {
                        DisplayName = value.CellValue,
                        Value = value.CellValue,
                        RootItemID = value.CellValue,
                        Icon = "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png",
                        VariableType = ReportVariableType.DataAdaptorConfigValue
                    };
                    readInGroup.Children.Add(reportVariable);
                }

                var item = Rows.FirstOrDefault(
                    item1 => (item1 is ReportVariableGroup) &&
                             ((ReportVariableGroup)item1).DisplayName ==
                             Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewModelReadInValues);

                if (item != null)
                    Rows.Remove(item);

                Rows.Add(readInGroup);
                Rows.Move(Rows.Count - 1, 0);

                // The first fill after a restored label leaves that label as it is.
                if (_isInitialForPopulateRow)
                {
                    _isInitialForPopulateRow = false;
                    return;
                }

                // The selection is adjusted only while the current workbook is the one
                // OnWorkbookChanged last recorded as old.
                if (Workbook != _previousWorkBook) return;

                // After a switch to another sheet, a label read from the old list becomes a manual
                // entry with the same text; otherwise an empty label is replaced by the first
                // read-in cell.
                if (!Equals(SelectedWorksheetName, _previousSelectedWorkSheet) &&
                    SelectedRowLookUpText.VariableType == ReportVariableType.DataAdaptorConfigValue)
                {
                    SelectedRowLookUpText = ConvertToManualDataObject(SelectedRowLookUpText);
                }
                else if (SelectedRowLookUpText != null && string.IsNullOrEmpty(SelectedRowLookUpText.Value))
                {
                    SelectedRowLookUpText = readInGroup.Children[0];
                }
            }
            else
            {
                // When no cells were found, a read-in label is kept as a manual entry holding the
                // same text.
                if (SelectedRowLookUpText.VariableType != ReportVariableType.DataAdaptorConfigValue) return;

                SelectedRowLookUpText = ConvertToManualDataObject(SelectedRowLookUpText);
            }
        }

        /// <summary>
        /// Order matters: RefreshLookupValues clears and refills Rows first, and the read-in group
        /// is then placed ahead of that content.
        /// </summary>
        private void PopulateRowLookupValues()
        {
            RefreshLookupValues(SelectedRowLookUpText, v => SelectedRowLookUpText = v, Rows);
            ReadRowValuesThenAddToRows();
        }

        /// <summary>
        /// Mirrors ReadRowValuesThenAddToRows along the column-lookup row, filling Columns and
        /// adjusting the column label with the same flag and workbook checks.
        /// </summary>
        private void ReadColumnValuesThenAddToColumns()
        {
            if (Workbook == null || SelectedWorksheetName == null)
                return;

            if (SheetNotFound) return;

            List<CellInfo> columnCellsToTypeManual;

            try
            {
                columnCellsToTypeManual = FlexCelHelper.GetAllRowCells(Workbook, SelectedWorksheetName.Value,
                    NumericColumnLookUpRowValue);
            }
            catch
            {
                columnCellsToTypeManual = new List<CellInfo>();
            }

            if (columnCellsToTypeManual.Count != 0)
            {
                var readInGroup = new ReportVariableGroup(
                    "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png",
                    Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewModelReadInValues);
                foreach (var value in columnCellsToTypeManual)
                {
                    var reportVariable = new ReportVariable
                    {
                        DisplayName = value.CellValue,
                        Value = value.CellValue,
                        RootItemID = value.CellValue,
                        Icon = "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png",
                        VariableType = ReportVariableType.DataAdaptorConfigValue
                    };
                    readInGroup.Children.Add(reportVariable);
                }

                var item = Columns.FirstOrDefault(
                    item1 => (item1 is ReportVariableGroup) &&
                             ((ReportVariableGroup)item1).DisplayName ==
                             Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewModelReadInValues);

                if (item != null)
                    Columns.Remove(item);

                Columns.Add(readInGroup);
                Columns.Move(Columns.Count - 1, 0);

                if (_isInitialForPopulateColumn)
                {
                    _isInitialForPopulateColumn = false;
                    return;
                }

                if (Workbook != _previousWorkBook) return;

                if (!Equals(SelectedWorksheetName, _previousSelectedWorkSheet) &&
                    SelectedColumnLookUpText.VariableType == ReportVariableType.DataAdaptorConfigValue)
                {
                    SelectedColumnLookUpText = ConvertToManualDataObject(SelectedColumnLookUpText);
                }
                else if (SelectedColumnLookUpText != null && string.IsNullOrEmpty(SelectedColumnLookUpText.Value))
                {
                    SelectedColumnLookUpText = readInGroup.Children[0];
                }
            }
            else
            {
                if (SelectedColumnLookUpText.VariableType != ReportVariableType.DataAdaptorConfigValue) return;

                SelectedColumnLookUpText = ConvertToManualDataObject(SelectedColumnLookUpText);
            }
        }

        /// <summary>
        /// Runs the same two steps as PopulateRowLookupValues, for the column label list.
        /// </summary>
        private void PopulateColumnLookupValues()
        {
            RefreshLookupValues(SelectedColumnLookUpText, v => SelectedColumnLookUpText = v, Columns);
            ReadColumnValuesThenAddToColumns();
        }

        /// <summary>
        /// Clears the list and refills it from the hierarchy. A user-entered selection is kept as
        /// the first item and the hierarchy is requested with false; otherwise it is requested with
        /// true. The selection is then assigned back, which re-raises that property and runs its
        /// OnPropertyChanged branch.
        /// </summary>
        private void RefreshLookupValues(IReportVariable selectedItem, Action<IReportVariable> setSelectedItem, Collection<object> items)
        {
            var selectedReportVariable = selectedItem;
            items.Clear();

            if (selectedReportVariable != null && selectedReportVariable.VariableType == ReportVariableType.UserEntered)
            {
                items.Add(selectedReportVariable);
                items.AddRange(_reportVariableService.GetReportVariablesHierarchy(false));
            }
            else
                items.AddRange(_reportVariableService.GetReportVariablesHierarchy(true));
            
            // Keeps the current selection; with none, the first item is cast to ReportVariable,
            // and an empty list leaves the selection null.
            setSelectedItem(selectedReportVariable ?? (ReportVariable)items.FirstOrDefault());
        }

        /// <summary>
        /// String items need a non-empty formatted value. Other types are checked by the validation
        /// service using the document's format culture: the raw value for boolean and enumeration
        /// data, the formatted value otherwise.
        /// </summary>
        private void ValidateResult()
        {
            if (DataObject.Type == "xbrli:stringItemType" && string.IsNullOrEmpty(DataAdaptorFetchedValueFormatted))
            {
                IsDataAdaptorFetchedValueValid = false;
            }
            else
            {
                var adaptedVal = ((DataType == DataType.Boolean || DataType == DataType.Enumeration)
                    ? DataAdaptorFetchedValue
                    : DataAdaptorFetchedValueFormatted);

                var result = ValidationService.ValidateValue(Document.FormatCulture, adaptedVal,
                    DataObject.Type, ElementName, TaxonomyId, Document.IsDPMDocument);

                IsDataAdaptorFetchedValueValid = result.IsValid;
            }

            OnPropertyChanged("DataAdaptorFetchedValueFormatted");
            // Validating a result also returns the state to NotSet.
            DataObjectState = State.NotSet;
        }

        /// <summary>
        /// Sets _isRowLookUpTextValid to whether any cell of the row-lookup column equals the row
        /// label once both are lower-cased. A missing workbook, sheet or label, zero sheets, a
        /// column that converts to 0 or less, or a read failure gives false.
        /// </summary>
        private void ValidateRowLookupText()
        {
            if (Workbook != null && Workbook.SheetCount != 0 &&
                SelectedWorksheetName != null && ExcelHelper.GetExcelColumnNumber(NumericRowLookUpColumnValue) > 0 &&
                SelectedRowLookUpText != null)
            {
                try
                {
                    var cells = new ObservableCollection<CellInfo>(FlexCelHelper.GetAllColumnCells(Workbook,
                        SelectedWorksheetName.Value, ExcelHelper.GetExcelColumnNumber(NumericRowLookUpColumnValue)));

                    _isRowLookUpTextValid =
                        cells.Count > 0 && cells.ToList().Any(cell => cell.CellValue.ToLower() ==
                                                                      SelectedRowLookUpText.Value.ToLower());
                }
                catch
                {
                    _isRowLookUpTextValid = false;
                }
            }
            else
                _isRowLookUpTextValid = false;
        }

        /// <summary>
        /// Runs the same check along the column-lookup row, comparing with current-culture
        /// case-insensitive equality; a row number of 0 or less gives false.
        /// </summary>
        private void ValidateColumnLookupText()
        {
            if (Workbook != null && Workbook.SheetCount != 0 &&
                SelectedWorksheetName != null && NumericColumnLookUpRowValue > 0 && SelectedColumnLookUpText != null)
            {
                try
                {
                    var cells = new ObservableCollection<CellInfo>(FlexCelHelper.GetAllRowCells(Workbook,
                        SelectedWorksheetName.Value, NumericColumnLookUpRowValue));

                    _isColumnLookUpTextValid =
                        cells.Count > 0
                        && cells.ToList().Any(
                            cell =>
                                string.Equals(cell.CellValue, SelectedColumnLookUpText.Value,
                                    StringComparison.CurrentCultureIgnoreCase));
                }
                catch
                {
                    _isColumnLookUpTextValid = false;
                }
            }
            else
                _isColumnLookUpTextValid = false;
        }

        /// <summary>
        /// Stores a fresh snapshot from GetDataObjectConfigurationClone, or deletes the stored
        /// entry, keyed by the adaptor's full type name.
        /// </summary>
        private void PerformUserEntryServiceOperations(bool saveConfiguration)
        {
            if (saveConfiguration)
                _userEntryService.StoreItem(typeof(ExcelLookupDataAdaptor).FullName, GetDataObjectConfigurationClone());
            else
                _userEntryService.DeleteItem(typeof(ExcelLookupDataAdaptor).FullName);
        }

        #endregion

        #region Implementation of IDataErrorInfo

        /// <summary>
        /// Supplies validation messages for binding, where null means no error. Checking
        /// SelectedWorksheetName also has side effects: it clears the fetched value for a missing
        /// sheet, or revalidates both labels and raises their notifications.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string result = null;

                switch (columnName)
                {
                    case "SelectedConnection":
                        {
                            if (!IsConnectionValid && (SelectedConnection != null))
                                result = Excel.Properties.Resources
                                    .ExcelLookupDataAdaptorConfigurationViewModelSelectedConnectionNotValidErrorMessage;
                            else if (!IsConnectionValid && (SelectedConnection == null))
                            {
                                // The message depends on whether more than one connection exists,
                                // the same threshold EmptyConnectionText uses.
                                if (Connections != null && Connections.Count > 1)
                                    result = Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewModelSelectConnectionMessage;
                                else
                                    result = Excel.Properties.Resources
                                        .ExcelLookupDataAdaptorConfigurationViewModelSelectedConnectionNoConnectionErrorMessage;
                            }
                        }
                        break;

                    case "DataAdaptorFetchedValueFormatted":
                        {
                            if (!IsDataAdaptorFetchedValueValid)
                                result = Excel.Properties.Resources
                                    .ExcelLookupDataAdaptorConfigurationViewModelDataAdaptorFetchedValueMismatchErrorMessage;
                        }
                        break;

                    case "SelectedRowLookUpText":
                        var excelRowLookupText = SelectedRowLookUpText?.Value;
                        // An empty label is reported before an invalid one.
                        if (string.IsNullOrEmpty(excelRowLookupText))
                            result = Excel.Properties.Resources
                                .ExcelLookupDataAdaptorConfigurationViewModelSelectedRowLookUpTextEmptyErrorMessage;
                        else if (!_isRowLookUpTextValid)
                            result = Excel.Properties.Resources
                                .ExcelLookupDataAdaptorConfigurationViewModelSelectedRowLookUpTextInValidErrorMessage;

                        break;

                    case "SelectedColumnLookUpText":
                        var excelColumnLookupText = SelectedColumnLookUpText?.Value;
                        if (string.IsNullOrEmpty(excelColumnLookupText))
                            result = Excel.Properties.Resources
                                .ExcelLookupDataAdaptorConfigurationViewModelSelectedColumnLookUpTextEmptyErrorMessage;
                        else if (!_isColumnLookUpTextValid)
                            result = Excel.Properties.Resources
                                .ExcelLookupDataAdaptorConfigurationViewModelSelectedColumnLookUpTextInValidErrorMessage;

                        break;

                    case "SelectedWorksheetName":
                        {
                            // A missing sheet also clears the fetched value and revalidates it, so
                            // the result is rechecked along with the sheet error.
                            if (SheetNotFound)
                            {
                                result = Excel.Properties.Resources.ExcelLookupDataAdaptorConfigurationViewModelSelectedWorksheetNameNoFoundErrorMessage;
                                DataAdaptorFetchedValue = string.Empty;
                                ValidateResult();
                            }
                            else
                            {
                                ValidateColumnLookupText();
                                ValidateRowLookupText();
                                OnPropertyChanged("SelectedColumnLookUpText");
                                OnPropertyChanged("SelectedRowLookUpText");
                            }
                            break;
                        }
                }

                return result;
            }
        }


        #endregion

        protected override string GetAdaptorType()
        {
            return typeof(ExcelLookupDataAdaptor).FullName;
        }

        /// <summary>
        /// Restores the dialog in a fixed order: remembered settings, base initialisation,
        /// selections from the configuration, rebuilt lists, then the shown value.
        /// </summary>
        protected override void GetAndSetInitialValue()
        {
            if (_userEntryService.ItemExists(GetAdaptorType()))
            {
                _isCheckedAutoApplyParameter = true;
                OnPropertyChanged("IsCheckedAutoApplyParameter");
                // Remembered settings replace the configuration only for new data objects, and a
                // copy is used so the stored entry is not shared.
                if (IsNew)
                    DataObject.Configuration =
                        GetDictionaryClone((IDictionary<string, string>)_userEntryService.RetrieveItem(GetAdaptorType()));
            }

            base.GetAndSetInitialValue();

            // Equivalent to Workbook or SelectedConnection being non-null; when both are null the
            // configuration is treated as new.
            if (Workbook != null || (SelectedConnection != null && Workbook == null))
            {
                DataObjectState = State.OldForRow;

                // The current report variables are passed to FromXml with each saved string.
                var reportVariables = _reportVariableService.GetReportVariables(false).ToList();

                SelectedWorksheetName = _reportVariablesFactory.FromXml(DataObject.Configuration["SheetName"], reportVariables);

                var columnLookupRowValue = DataObject.Configuration["ColumnLookupRow"];
                // An empty stored row means row 1; a non-numeric one makes int.Parse throw.
                NumericColumnLookUpRowValue = string.IsNullOrEmpty(columnLookupRowValue)
                        ? 1
                        : int.Parse(columnLookupRowValue);

                DataObjectState = State.OldForColumn;

                var rowLookupColumnValue = DataObject.Configuration["RowLookupColumn"];
                // The stored column number is turned back into a name, defaulting to column 1.
                NumericRowLookUpColumnValue = ExcelHelper.GetExcelColumnName(string.IsNullOrEmpty(rowLookupColumnValue)
                        ? 1
                        : int.Parse(rowLookupColumnValue));

                // Each flag is set right before its label is assigned, so the first read-in fill
                // below leaves the restored labels unadjusted.
                _isInitialForPopulateColumn = true;
                SelectedColumnLookUpText = _reportVariablesFactory.FromXml(DataObject.Configuration["ColumnLookupText"], reportVariables);

                _isInitialForPopulateRow = true;
                SelectedRowLookUpText = _reportVariablesFactory.FromXml(DataObject.Configuration["RowLookupText"], reportVariables);

                OnPropertyChanged("DataAdaptorFetchedValue");

                // A selected connection without a workbook marks the adaptor as failed, which
                // forces a live lookup below.
                if (Workbook == null)
                    DataObject.AdaptorStatus = DataAdaptorStatus.Fail;
            }
            else
                DataObjectState = State.New;

            // The lists are rebuilt only after the selections exist, so RefreshLookupValues keeps
            // those selections instead of picking first items.
            PopulateWorkSheetNames();
            PopulateRowLookupValues();
            PopulateColumnLookupValues();

            // A failed adaptor is looked up again; otherwise the last read value is shown without
            // reading the workbook.
            if (DataObject.AdaptorStatus == DataAdaptorStatus.Fail)
                GetLookUpData();
            else
            {
                if (Document.IsDPMDocument && (DataType == DataType.Boolean || DataType == DataType.Enumeration))
                {
                    // The stored DPM label is mapped back to its member; an unknown label clears
                    // both shown values.
                    TaxonomyData.EnumMember enumMember = GetEnumMember(DataObject.AdaptorLastReadValue);
                    if (enumMember != null && enumMember.Label != null)
                    {
                        DataAdaptorFetchedEnumValue = enumMember.Label;
                        DataAdaptorFetchedValue = enumMember.Value;
                    }
                    else
                    {
                        DataAdaptorFetchedEnumValue = string.Empty;
                        DataAdaptorFetchedValue = string.Empty;
                    }
                }
                else
                    DataAdaptorFetchedValue = DataObject.AdaptorLastReadValue;
            }
        }  
    }
}
