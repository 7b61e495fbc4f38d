/*
 * Binds a data object to one cell of a worksheet in an Excel workbook reached through a chosen
 * connection, reads and checks that cell's value, and writes the connection, sheet and cell
 * settings back on save. Choosing a connection loads its workbook and raises WorksheetNames and
 * CellAddress, and the overridden OnPropertyChanged turns a CellAddress or sheet change into a
 * cell read through GetCellReferenceData, which stores the value and runs ValidateResult. The
 * flags _isCellAddressValid and _isWorksheetValid, set along this path, feed the indexer's
 * per-property error messages. On load, GetAndSetInitialValue restores saved settings and either
 * reads the live cell or shows the last stored read value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FlexCel.XlsAdapter;
using Common.Enums;
using Common.Helpers;
using Data;
using Data.Enums;
using Excel.Adaptors;
using Excel.Properties;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;

namespace Excel.Address
{
    public class ExcelAddressDataAdaptorConfigurationViewModel : ExcelSingleDataAdaptorConfigurationViewModel
    {
        /// <summary>
        /// Set true once the address text parses and the sheet is activated, false when that throws
        /// or the address is empty; read by the indexer and by the sheet change handler.
        /// </summary>
        private bool _isCellAddressValid;
        /// <summary>
        /// Set by the WorksheetNames getter and by CheckSheetExist; true only when the selected
        /// name matches a sheet of the current workbook.
        /// </summary>
        private bool _isWorksheetValid;
        private string _selectedWorksheetName;
        private string _cellAddress;

        public ExcelAddressDataAdaptorConfigurationViewModel(IExcelDataConnectionFactory excelDataConnectionFactory,
                                                             Services.Presentation.Contracts.IDocumentEditorState documentEditorState,
                                                             Services.Contracts.Data.IDataService dataService,
                                                             Services.Contracts.Validation.IValidationService validationService,
                                                             Services.Contracts.CurrentDocument.ICurrentDocumentService currentDocumentService)
            : base(excelDataConnectionFactory, documentEditorState, dataService, validationService, currentDocumentService)
        { }

        public override string DataObjectLabel
        {
            get
            {
                // For example, an anchor named "Position 3" gets the position label, and any other
                // anchor gets the name label.
                if (this.AnchorName.StartsWith("Position "))
                {
                    return Excel.Properties.Resources.ExcelAddressDataAdaptorConfigurationViewDataObjectLabel;
                }
                return Excel.Properties.Resources.ExcelAddressDataAdaptorConfigurationViewDataObjectNameLabel;
            }
        }

        public string EmptyConnectionText
        {
            get
            {
                // The empty text is shown when the list holds one entry or none; with two or more
                // it is blank.
                if (Connections.Count <= 1)
                {
                    return Resources.ExcelAddressDataAdaptorConfigurationViewNoConnectionsAvailableEmptyText;
                }
                return string.Empty;
            }
        }

        public override string Title => Resources.ExcelAddressDataAdaptorConfigurationViewModelCaption;

        /// <summary>
        /// This getter has side effects: it sets _isWorksheetValid and may change
        /// SelectedWorksheetName.
        /// </summary>
        public IReadOnlyCollection<string> WorksheetNames
        {
            get
            {
                List<string> workSheets = GetSheetNames();

                // With no workbook or no sheets the empty list is returned and neither the flag
                // nor the selection is touched.
                if (!workSheets.Any())
                {
                    return workSheets;
                }

                _isWorksheetValid = true;

                if (workSheets.Any(name => name == SelectedWorksheetName))
                {
                    return workSheets;
                }
                // A saved name missing from the workbook is appended so it stays shown and
                // selectable while the indexer reports it as not found. Example: sheets "A" and
                // "B" with saved "C" give the list A, B, C, selection "C" and the flag false. With
                // no saved name the first sheet is picked.
                _isWorksheetValid = false;
                if (!string.IsNullOrEmpty(SelectedWorksheetName))
                {
                    workSheets.Add(SelectedWorksheetName);
                    SelectedWorksheetName = workSheets.Last();
                }
                else
                {
                    SelectedWorksheetName = workSheets.First();
                }
                return workSheets;
            }
        }

        public string SelectedWorksheetName
        {
            get { return _selectedWorksheetName; }
            set
            {
                _selectedWorksheetName = value;
                OnPropertyChanged("SelectedWorksheetName");
            }
        }

        public string CellAddress
        {
            get { return _cellAddress; }
            set
            {
                _cellAddress = value;
                OnPropertyChanged("CellAddress");
            }
        }

        public bool EnableCellReferenceGroupbox => SelectedConnection != null;

        /// <summary>
        /// Stores the adaptor type and settings under the keys that GetAndSetInitialValue later
        /// reads back, records the last read value, then closes with a true result.
        /// </summary>
        protected override void ExecuteSaveCommand(object parameter)
        {
            DataObject.AdaptorType = typeof(ExcelAddressDataAdaptor).FullName;

            // Without a selection any connection id already in the configuration is left as it
            // was.
            if (SelectedConnection != null)
            {
                DataObject.Configuration["ConnectionId"] = SelectedConnection.UniqueId;
            }

            DataObject.Configuration["SheetName"] = SelectedWorksheetName;
            DataObject.Configuration["CellAddress"] = CellAddress;

            // For enumeration and QName types in DPM documents the label is saved; GetEnumMember
            // matches on label or value, so the saved text maps back to a member on reload.
            if (Document.IsDPMDocument)
            {
                if (DataType == DataType.Enumeration || DataType == DataType.QName)
                {
                    DataObject.AdaptorLastReadValue = DataAdaptorFetchedEnumValue;
                }
                else
                {
                    DataObject.AdaptorLastReadValue = DataAdaptorFetchedValue;
                }
            }
            else
            {
                DataObject.AdaptorLastReadValue = DataAdaptorFetchedValue;
            }

            // The value is replaced only by a valid read that differs from it, and
            // RoundingAdjustment is reset because the new value comes straight from the cell.
            if (IsDataAdaptorFetchedValueValid && DataObject.Value != DataAdaptorFetchedValue)
            {
                DataObject.Value = DataAdaptorFetchedValue;
                DataObject.RoundingAdjustment = 0;
            }

            // The change handler for DataObject also raises LastValidValue.
            OnPropertyChanged("DataObject");

            RaiseRequestClose(true);
        }

        protected override string GetAdaptorType()
        {
            return typeof(ExcelAddressDataAdaptor).FullName;
        }

        /// <summary>
        /// Starts from an empty workbook; saved settings are restored only when the data object was
        /// last configured with this same adaptor type, otherwise the defaults stay.
        /// </summary>
        protected override void GetAndSetInitialValue()
        {
            Workbook = new XlsFile();

            if (DataObject.AdaptorType == GetAdaptorType())
            {
                base.GetAndSetInitialValue();

                // These keys are the ones ExecuteSaveCommand writes.
                SelectedWorksheetName = DataObject.Configuration["SheetName"];
                CellAddress = DataObject.Configuration["CellAddress"];

                // If the base leaves no workbook, the status is set to Fail, so the last stored
                // value is shown below instead of a cell read that finds nothing.
                if (Workbook == null)
                {
                    DataObject.AdaptorStatus = DataAdaptorStatus.Fail;
                }

                // Only a Pass status reads the live cell; any other status falls back to the value
                // stored at the last save.
                if (DataObject.AdaptorStatus == DataAdaptorStatus.Pass)
                {
                    GetCellReferenceData();
                }
                else
                {
                    if (Document.IsDPMDocument)
                    {
                        if (DataType == DataType.Enumeration ||
                            DataType == DataType.QName)
                        {
                            // A stored value that matches no member clears both the label and the
                            // value.
                            var enumMember = GetEnumMember(DataObject.AdaptorLastReadValue);

                            if (enumMember?.Label != null)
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
                        {
                            DataAdaptorFetchedValue = DataObject.AdaptorLastReadValue;
                        }
                    }
                    else
                    {
                        DataAdaptorFetchedValue = DataObject.AdaptorLastReadValue;
                    }
                }
            }
        }

        /// <summary>
        /// The outer try covers parsing the address and activating the sheet, so a failure in
        /// either marks the address invalid; the inner try covers reading the cell, so a failure
        /// there keeps the address valid but empties the value and leaves it invalid.
        /// </summary>
        private void GetCellReferenceData()
        {
            try
            {
                // Cleared first so that every exit through a catch leaves the value invalid; only
                // ValidateResult can set it true again.
                IsDataAdaptorFetchedValueValid = false;
                // For example, "B3" gives row 3 and column 2.
                var address = new FlexCel.Core.TCellAddress(_cellAddress);
                _isCellAddressValid = true;
                Workbook.ActiveSheetByName = SelectedWorksheetName;
                try
                {
                    var forcedValue = FlexCelHelper.GetValue(Workbook, Workbook.ActiveSheet, address.Row, address.Col);

                    // Only outside DPM documents does an empty numeric cell read as "0"; DPM
                    // documents keep the empty text.
                    if (!Document.IsDPMDocument && DataType == DataType.Numeric && string.IsNullOrEmpty(forcedValue))
                    {
                        forcedValue = "0";
                    }

                    if (Document.IsDPMDocument)
                    {
                        if (DataType == DataType.Enumeration || DataType == DataType.QName)
                        {
                            // A matched member supplies the label for display and the member
                            // value; with no match the raw cell text is used for both and is then
                            // judged by ValidateResult.
                            var enumMember = GetEnumMember(forcedValue);

                            if (enumMember?.Value != null)
                            {
                                DataAdaptorFetchedEnumValue = enumMember.Label;
                                DataAdaptorFetchedValue = enumMember.Value;
                            }
                            else
                            {
                                DataAdaptorFetchedEnumValue = forcedValue;
                                DataAdaptorFetchedValue = forcedValue;
                            }
                        }
                        else
                        {
                            DataAdaptorFetchedValue = forcedValue;
                        }
                    }
                    else
                    {
                        DataAdaptorFetchedValue = forcedValue;
                    }
                    ValidateResult();
                }
                catch
                {
                    IsDataAdaptorFetchedValueValid = false;
                    DataAdaptorFetchedValue = string.Empty;
                }
            }
            catch
            {
                _isCellAddressValid = false;
            }
        }

        /// <summary>
        /// Compares the trimmed cell text with each member's label and value and returns the first
        /// hit, or null when none matches. Example: " Yes " matches a member labelled "Yes". With
        /// no data object or empty text it returns EnumMember.Empty without calling the service.
        /// </summary>
        private TaxonomyData.EnumMember GetEnumMember(string enumValueFetchedFromExcel)
        {
            if ((DataObject != null) && !string.IsNullOrEmpty(enumValueFetchedFromExcel))
            {
                var members = ValidationService.GetEnumerationMembers(DataObject.Type, TaxonomyId,
                    ElementName, Document.IsDPMDocument);

                return
                    members.FirstOrDefault(
                        mem =>
                            mem.Label == enumValueFetchedFromExcel.Trim() ||
                            mem.Value == enumValueFetchedFromExcel.Trim());
            }
            return TaxonomyData.EnumMember.Empty;
        }

        /// <summary>
        /// Clears the old value, takes the workbook of the chosen connection and raises
        /// WorksheetNames and CellAddress so the sheet list is rebuilt and the cell is read again
        /// against the new workbook.
        /// </summary>
        private void ConnectToWorkBook()
        {
            DataAdaptorFetchedValue = string.Empty;
            // With no connection selected, Workbook ends up null.
            Workbook = ((ExcelDataConnection)SelectedConnection)?.ExcelWorkbook;
            OnPropertyChanged("WorksheetNames");
            OnPropertyChanged("CellAddress");
        }

        /// <summary>
        /// A string item type with an empty formatted value is invalid without calling the
        /// validation service. Enumeration and QName types send the raw member value, other types
        /// the formatted value. CellAddress notifications reach this only through a successful cell
        /// read.
        /// </summary>
        private void ValidateResult()
        {
            if (DataObject.Type == "xbrli:stringItemType"
                && string.IsNullOrEmpty(DataAdaptorFetchedValueFormatted))
            {
                IsDataAdaptorFetchedValueValid = false;
            }
            else
            {
                var validationResult = ValidationService.ValidateValue(Document.FormatCulture,
                    DataType == DataType.Enumeration || DataType == DataType.QName
                        ? DataAdaptorFetchedValue
                        : DataAdaptorFetchedValueFormatted,
                    DataObject.Type, ElementName, TaxonomyId, Document.IsDPMDocument);

                IsDataAdaptorFetchedValueValid = validationResult.IsValid;
            }
            // Raising the formatted value makes the binding fetch its error text from the indexer
            // again.
            OnPropertyChanged("DataAdaptorFetchedValueFormatted");
        }

        /// <summary>
        /// With no workbook the list is empty, so the flag becomes false.
        /// </summary>
        private void CheckSheetExist()
        {
            var workSheets = GetSheetNames();

            _isWorksheetValid = workSheets.Any(sheet => sheet == _selectedWorksheetName);
        }

        private List<string> GetSheetNames()
        {
            var workSheets = new List<string>();

            if (Workbook == null)
            {
                return workSheets;
            }

            // Sheet indexes run from 1 through SheetCount inclusive.
            for (int i = 1; i <= Workbook.SheetCount; i++)
            {
                workSheets.Add(Workbook.GetSheetName(i));
            }
            return workSheets;
        }

        /// <summary>
        /// Returns null when a property has no error; each case tests in order and the first
        /// failing check sets the message.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string result = null;

                switch (columnName)
                {
                    case "SelectedConnection":
                        // Example: no connection chosen and IsConnectionValid false gives the
                        // select message with two or more connections, and the no-connection
                        // message with one or none.
                        if (SelectedConnection == null)
                        {
                            if (!IsConnectionValid)
                            {
                                if (Connections != null && Connections.Count > 1)
                                {
                                    result = Resources.ExcelAddressDataAdaptorConfigurationViewModelSelectConnectionMessage;
                                }
                                else
                                {
                                    result = Resources.ExcelAddressDataAdaptorConfigurationViewModelSelectedConnectionNoConnectionErrorMessage;
                                }
                            }
                            break;
                        }
                        if (!IsConnectionValid)
                        {
                            result = Resources.ExcelAddressDataAdaptorConfigurationViewModelSelectedConnectionNotValidErrorMessage;
                        }
                        break;
                    case "SelectedWorksheetName":
                        // The connection check comes first, so sheet, cell and value errors appear
                        // only once a connection exists or is marked valid.
                        if (SelectedConnection == null && !IsConnectionValid)
                        {
                            result = Resources.ExcelAddressDataAdaptorConfigurationViewModelSelectedWorksheetNameNotValidConnectionErrorMessage;
                            break;
                        }
                        if (string.IsNullOrEmpty(SelectedWorksheetName))
                        {
                            result = Resources.ExcelAddressDataAdaptorConfigurationViewModelSelectedWorksheetNameNotValidSheetErrorMessage;
                            break;
                        }
                        if (!_isWorksheetValid)
                        {
                            result = Resources.ExcelAddressDataAdaptorConfigurationViewModelSelectedWorksheetNameNotFoundErrorMessage;
                        }
                        break;
                    case "CellAddress":
                        if (SelectedConnection == null && !IsConnectionValid)
                        {
                            result = Resources
                                .ExcelAddressDataAdaptorConfigurationViewModelCellAddressNotValidConnectionErrorMessage;
                            break;
                        }
                        if (string.IsNullOrEmpty(CellAddress))
                        {
                            result = Resources.ExcelAddressDataAdaptorConfigurationViewModelCellAddressEmptyErrorMessage;
                            // The value's binding is refreshed too, since an empty or bad address
                            // leaves no value to show.
                            OnPropertyChanged("DataAdaptorFetchedValue");
                            break;
                        }
                        if (!_isCellAddressValid)
                        {
                            result = Resources.ExcelAddressDataAdaptorConfigurationViewModelCellAddressInvalidErrorMessage;
                            OnPropertyChanged("DataAdaptorFetchedValue");
                        }
                        break;
                    case "DataAdaptorFetchedValueFormatted":
                        if (SelectedConnection == null && !IsConnectionValid)
                        {
                            result =
                                Resources
                                    .ExcelAddressDataAdaptorConfigurationViewModelDataAdaptorFetchedValueNotValidConnectionErrorMessage;
                            break;
                        }
                        if (string.IsNullOrEmpty(CellAddress))
                        {
                            result =
                                Resources
                                    .ExcelAddressDataAdaptorConfigurationViewModelDataAdaptorFetchedValueProvideCellAddressErrorMessage;
                            break;
                        }
                        if (!_isCellAddressValid)
                        {
                            result =
                                Resources
                                    .ExcelAddressDataAdaptorConfigurationViewModelDataAdaptorFetchedValueEnterAValidCellAddressErrorMessage;
                            break;
                        }
                        // Reached only with a connection and a valid address, so this error means
                        // the cell was read but its value failed validation.
                        if (!IsDataAdaptorFetchedValueValid)
                        {
                            result =
                                Resources
                                    .ExcelAddressDataAdaptorConfigurationViewModelDataAdaptorFetchedValueMismatchErrorMessage;
                        }
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Dependent state is updated before the base raises the event, so listeners already see
        /// the new state.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedConnection":
                    ConnectToWorkBook();
                    OnPropertyChanged("EnableCellReferenceGroupbox");
                    // IsConnectionValid is true only with a selected connection whose workbook
                    // exists and has an active file name.
                    if (SelectedConnection == null)
                    {
                        IsConnectionValid = false;
                    }
                    else if (Workbook == null)
                    {
                        IsConnectionValid = false;
                    }
                    else if ((Workbook != null) && string.IsNullOrEmpty(Workbook.ActiveFileName))
                    {
                        IsConnectionValid = false;
                    }
                    else
                    {
                        IsConnectionValid = true;
                    }
                    break;
                case "CellAddress":
                    // An empty address skips the read and clears any old value.
                    if (string.IsNullOrEmpty(CellAddress))
                    {
                        _isCellAddressValid = false;
                        DataAdaptorFetchedValue = string.Empty;
                    }
                    else
                    {
                        GetCellReferenceData();
                    }
                    break;
                case "WorksheetNames":
                    // A new sheet list means the cell must be read again.
                    OnPropertyChanged("CellAddress");
                    break;
                case "SelectedWorksheetName":
                    // The sheet is checked first so the indexer's worksheet error is current, then
                    // the cell is read again from the newly chosen sheet.
                    CheckSheetExist();
                    OnPropertyChanged("CellAddress");
                    if (!string.IsNullOrEmpty(CellAddress) && _isCellAddressValid)
                    {
                        ValidateResult();
                    }
                    break;
                case "DataObject":
                    OnPropertyChanged("LastValidValue");
                    break;
                default:
                    break;
            }

            base.OnPropertyChanged(e);
        }
    }
}
