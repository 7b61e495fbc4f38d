/*
 * Lets a user bind a data object to a named range in a workbook reached through an Excel data
 * connection, and reads that range's value back for checking. The range name is built from a
 * prefix report variable and a name report variable, and the two are joined into LookUpRange.
 * Changing the connection, scope, prefix or name goes through the OnPropertyChanged override,
 * which reloads the workbook, rebuilds the pick lists or searches again for the range. A found
 * value is converted for enumeration and boolean types, then checked by the validation service.
 * Saving writes the connection, scope, name and prefix into the data object's configuration.
 */
using Common;
using Common.Collections;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Data;
using DataType = Data.Enums.DataType;
using Excel.Adaptors;
using Excel.Properties;
using Services;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.ReportVariables;
using Services.Contracts;
using Services.Contracts.Validation;
using Services.Interfaces;
using Services.Presentation.Contracts;
using Services.ReportVariables;
using TaxonomyData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using EnsureThat;

namespace Excel.NamedRange
{
    public class ExcelNamedRangeDataAdaptorConfigurationViewModel : ExcelSingleDataAdaptorConfigurationViewModel
    {
        private readonly IReportVariableService _rvService;
        private readonly IReportVariablesFactory _reportVariablesFactory;
        /// <summary>
        /// Set by CheckIfRangeNameExits: true only when LookUpRange is non-empty and names a range
        /// in RangeNameCollection. The indexer uses it to report a range that is not found.
        /// </summary>
        private bool _isLookUpRangeValueValid;
        /// <summary>
        /// A scope made from a saved sheet label that the connection no longer offers; it is added
        /// to Scopes so it can still be shown, and the indexer flags it while it is selected.
        /// </summary>
        private NamedRangeScope _invalidScope;
        private NamedRangeScope _selectedScope;
        private string _lookUpRange;
        private IReportVariable _selectedRangeNamePrefix;
        private IReportVariable _selectedRangeName;

        /// <summary>
        /// A count of one or fewer is treated as no usable connection, as in the indexer's
        /// "SelectedConnection" case, which picks its messages on the same threshold.
        /// </summary>
        public string EmptyConnectionText => Connections.Count <= 1 ? Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewNoConnectionsAvailableEmptyText : string.Empty;

        public override string Title => Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewModelTitle;

        /// <summary>
        /// An anchor name starting with "Position " gets the plain data object label; any other
        /// anchor gets the label that refers to the object by name.
        /// </summary>
        public override string DataObjectLabel => !AnchorName.StartsWith("Position ") ? Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewDataObjectNameLabel : Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewDataObjectLabel;

        public NamedRangeScope SelectedScope
        {
            get
            {
                return _selectedScope;
            }
            set
            {
                _selectedScope = value;
                OnPropertyChanged("SelectedScope");
            }
        }

        public string LookUpRange
        {
            get
            {
                return _lookUpRange;
            }
            set
            {
                _lookUpRange = value;
                CheckIfRangeNameExits();
                OnPropertyChanged("LookUpRange");
            }
        }

        /// <summary>
        /// Recomputed on each read from the current workbook, the connection's named ranges and
        /// SelectedScope. With no workbook, or one with zero sheets, it returns an empty list
        /// rather than reading the connection.
        /// </summary>
        public List<CustomNamedRange> RangeNameCollection => Workbook != null && Workbook.SheetCount != 0 ? FlexCelHelper.GetNameRangesInWorkbook(Workbook, ((ExcelDataConnection)SelectedConnection).GetAllNamedRanges(), SelectedScope).ToList<CustomNamedRange>() : new List<CustomNamedRange>();

        public List<NamedRangeScope> Scopes { get; } = new List<NamedRangeScope>();

        public IReportVariable SelectedRangeNamePrefix
        {
            get
            {
                return _selectedRangeNamePrefix;
            }
            set
            {
                // The old variable's handler is detached before the new one is attached, so edits
                // to a variable that is no longer selected do not change the lookup.
                if (_selectedRangeNamePrefix != null)
                    _selectedRangeNamePrefix.PropertyChanged -= new PropertyChangedEventHandler(SelectedRangeNamePrefixHandler);
                _selectedRangeNamePrefix = value;
                if (_selectedRangeNamePrefix != null)
                    _selectedRangeNamePrefix.PropertyChanged += new PropertyChangedEventHandler(SelectedRangeNamePrefixHandler);
                OnPropertyChanged("SelectedRangeNamePrefix");
            }
        }

        /// <summary>
        /// The range name controls can be used only once a connection is chosen.
        /// </summary>
        public bool EnableRangeNameGroupbox => SelectedConnection != null;

        /// <summary>
        /// Holds both ReportVariableGroup and report variable items, so its element type is object;
        /// GetReadInValues fills it and RangeNames.
        /// </summary>
        public ObservableCollection<object> RangeNamePrefixes { get; } = new ObservableCollection<object>();

        /// <summary>
        /// Same subscription pattern as SelectedRangeNamePrefix: changes inside the selected
        /// variable are passed on as a change of this property.
        /// </summary>
        public IReportVariable SelectedRangeName
        {
            get
            {
                return _selectedRangeName;
            }
            set
            {
                if (_selectedRangeName != null)
                    _selectedRangeName.PropertyChanged -= new PropertyChangedEventHandler(SelectedRangeNameHandler);
                _selectedRangeName = value;
                if (_selectedRangeName != null)
                    _selectedRangeName.PropertyChanged += new PropertyChangedEventHandler(SelectedRangeNameHandler);
                OnPropertyChanged("SelectedRangeName");
            }
        }

        public ObservableCollection<object> RangeNames { get; } = new ObservableCollection<object>();

        public ExcelNamedRangeDataAdaptorConfigurationViewModel(IExcelDataConnectionFactory excelDataConnectionFactory, IDocumentEditorState documentEditorState, IDataService dataService, IValidationService validationService, ICurrentDocumentService currentDocumentService, IReportVariableService reportVariableService, IReportVariablesFactory reportVariablesFactory)
            : base(excelDataConnectionFactory, documentEditorState, dataService, validationService, currentDocumentService)
        {
            Ensure.That(reportVariableService, nameof(reportVariableService)).IsNotNull();
            Ensure.That(reportVariablesFactory, nameof(reportVariablesFactory)).IsNotNull();

            _rvService = reportVariableService;
            _reportVariablesFactory = reportVariablesFactory;
        }

        /// <summary>
        /// Stores the full configuration and the last value read, and copies a valid fetched value
        /// into the data object, then asks the view to close with a true result.
        /// </summary>
        protected override void ExecuteSaveCommand(object parameter)
        {
            this.DataObject.AdaptorType = typeof(ExcelNamedRangeDataAdaptor).FullName;
            if (SelectedConnection != null)
            {
                this.DataObject.Configuration["ConnectionId"] = SelectedConnection.UniqueId;
            }

            // Workbook scope, or no scope, is saved as an empty string, which
            // GetAndSetInitialValue reads back as "select the first scope". A sheet scope is saved
            // by its label, such as "Sheet1", and matched against Scopes by label when loaded.
            this.DataObject.Configuration["Scope"] = SelectedScope == null || SelectedScope.Scope == ExcelHelper.ExcelScopeType.WorkBook ? string.Empty : SelectedScope.Label;
            this.DataObject.Configuration["Name"] = _reportVariablesFactory.ToXml(SelectedRangeName);
            this.DataObject.Configuration["Prefix"] = _reportVariablesFactory.ToXml(SelectedRangeNamePrefix);

            // For DPM enumeration and boolean types, the enum label is kept as the last read
            // value, not the member value, and GetEnumMember can match it again by label.
            if (this.Document.IsDPMDocument && (this.DataType == DataType.Enumeration || this.DataType == DataType.Boolean))
                this.DataObject.AdaptorLastReadValue = this.DataAdaptorFetchedEnumValue;
            else
                this.DataObject.AdaptorLastReadValue = this.DataAdaptorFetchedValue;

            // The value and its rounding adjustment are replaced only when the fetched value
            // passed validation and differs from the current value; otherwise the data object's
            // value stays as it was.
            if (this.IsDataAdaptorFetchedValueValid && this.DataObject.Value != this.DataAdaptorFetchedValue)
            {
                this.DataObject.Value = this.DataAdaptorFetchedValue;
                this.DataObject.RoundingAdjustment = 0;
            }
            // Raising "DataObject" also raises "LastValidValue" through the OnPropertyChanged
            // override.
            this.OnPropertyChanged("DataObject");
            RaiseRequestClose(true);
        }

        /// <summary>
        /// Forwards any change inside the selected name variable as a change of SelectedRangeName,
        /// so SetLookupRangeValue rebuilds LookUpRange, for instance after a manual value is
        /// edited.
        /// </summary>
        private void SelectedRangeNameHandler(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("SelectedRangeName");
        }

        private void SelectedRangeNamePrefixHandler(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("SelectedRangeNamePrefix");
        }

        /// <summary>
        /// Returns EnumMember.Empty when there is no data object or the text is empty, and null
        /// when no member matches; callers test the result with ?. for that reason.
        /// </summary>
        private EnumMember GetEnumMember(string enumValueFetchedFromExcel)
        {
            if (this.DataObject == null || string.IsNullOrEmpty(enumValueFetchedFromExcel)) return EnumMember.Empty;

            // The text is trimmed and matched on either label or value, so both " Yes" and the
            // member's stored value find the same member.
            return this.ValidationService.GetEnumerationMembers(this.DataObject.Type, this.TaxonomyId, ElementName, Document.IsDPMDocument).FirstOrDefault(mem => mem.Label == enumValueFetchedFromExcel.Trim() || mem.Value == enumValueFetchedFromExcel.Trim());
        }

        protected override string GetAdaptorType()
        {
            return typeof(ExcelNamedRangeDataAdaptor).FullName;
        }

        /// <summary>
        /// Rebuilds the view state from the saved configuration, then takes the value either live
        /// from the workbook or from the last stored read.
        /// </summary>
        protected override void GetAndSetInitialValue()
        {
            // Starts with a blank workbook, so that no scope from an earlier load stays flagged.
            _invalidScope = null;
            this.Workbook = new FlexCel.XlsAdapter.XlsFile();
            base.GetAndSetInitialValue();

            // The saved configuration is read only when this data object was last set up by this
            // adaptor type.
            if (this.DataObject.AdaptorType == GetAdaptorType())
            {
                List<IReportVariable> reportVariables = _rvService.GetReportVariables(false).ToList();

                LoadSheetsAndScopes();
                // A missing or empty "Scope" entry means workbook scope, so the first scope is
                // selected.
                if (this.DataObject.Configuration.ContainsKey("Scope") && this.DataObject.Configuration["Scope"] != string.Empty)
                {
                    var sheetName = this.DataObject.Configuration["Scope"];

                    var scope = Scopes.FirstOrDefault(s => s.Label == sheetName);
                    // A saved sheet label not in Scopes is kept as a sheet scope and selected, so
                    // the user sees the old choice and the indexer reports it as not valid.
                    if (scope == null)
                    {
                        if (!string.IsNullOrEmpty(sheetName))
                        {
                            _invalidScope = new NamedRangeScope { Label = sheetName, Scope = ExcelHelper.ExcelScopeType.Sheet };
                            Scopes.Add(_invalidScope);
                            _selectedScope = Scopes.Last();
                        }
                        else
                            SelectFirstScope();
                    }
                    else
                    {
                        _selectedScope = scope;
                    }
                }
                else
                {
                    SelectFirstScope();
                }
                // Both variables are looked up in the report variable list loaded above; their XML
                // comes from ExecuteSaveCommand.
                IReportVariable nameReportVariable = _reportVariablesFactory.FromXml(this.DataObject.Configuration["Name"], reportVariables);
                IReportVariable prefixReportVariable = _reportVariablesFactory.FromXml(this.DataObject.Configuration["Prefix"], reportVariables);

                // Only a restored variable with a non-empty value is selected; setting it runs
                // SetLookupRangeValue, which does nothing until both name and prefix are present.
                if (!string.IsNullOrEmpty(nameReportVariable?.Value))
                {
                    SelectedRangeName = ConvertToManualDataObject(nameReportVariable);
                }

                if (!string.IsNullOrEmpty(prefixReportVariable?.Value))
                {
                    SelectedRangeNamePrefix = ConvertToManualDataObject(prefixReportVariable);
                }

                // With no workbook, the adaptor is marked as failed, so the code below uses the
                // last stored value instead of reading the workbook.
                if (this.Workbook == null)
                    this.DataObject.AdaptorStatus = DataAdaptorStatus.Fail;

                // Raised after the name and prefix are restored, so GetReadInValues sees them and
                // keeps them instead of picking a default user-entered variable.
                OnPropertyChanged("SelectedScope");
            }
            // Only a passing adaptor reads live from the workbook; in any other state the last
            // value stored on the data object is shown.
            if (this.DataObject.AdaptorStatus == DataAdaptorStatus.Pass)
            {
                GetNamedRangeData();
            }
            else
            {
                // For DPM enumeration or boolean types, the stored label is turned back into the
                // member's label and value; when nothing matches, both are cleared rather than
                // showing the raw text.
                if (this.Document.IsDPMDocument && (this.DataType == DataType.Enumeration || this.DataType == DataType.Boolean))
                {
                    var enumMember = this.GetEnumMember(this.DataObject.AdaptorLastReadValue);
                    if (enumMember?.Label != null)
                    {
                        this.DataAdaptorFetchedEnumValue = enumMember.Label;
                        this.DataAdaptorFetchedValue = enumMember.Value;
                    }
                    else
                    {
                        this.DataAdaptorFetchedEnumValue = string.Empty;
                        this.DataAdaptorFetchedValue = string.Empty;
                    }
                    return;
                }
                this.DataAdaptorFetchedValue = this.DataObject.AdaptorLastReadValue;
            }
        }

        /// <summary>
        /// Leaves the current selection unchanged when Scopes is empty.
        /// </summary>
        private void SelectFirstScope()
        {
            if (Scopes != null && Scopes.Count > 0)
            {
                _selectedScope = Scopes.First();
            }
        }

        private IReportVariable ConvertToManualDataObject(IReportVariable reportVariable)
        {
            // Workbook-name entries (DataAdaptorConfigValue) are replaced by manual variables carrying
            // the same text. Both then count as free text rather than as entries tied to the
            // current workbook list.
            if (reportVariable.VariableType == ReportVariableType.DataAdaptorConfigValue)
            {
                IReportVariable manualObject = _reportVariablesFactory.CreateManualReportVariable();
                manualObject.Value = reportVariable.Value;
                return manualObject;
            }

            return reportVariable;
        }

        /// <summary>
        /// Checks LookUpRange against the ranges in the current scope, then either reads the value
        /// or clears the fetched value and marks it invalid.
        /// </summary>
        private void CheckIfRangeNameExits()
        {
            if (!string.IsNullOrEmpty(LookUpRange))
            {
                // Names are compared ignoring case under the current culture, so "tot_sales" finds
                // a range named "TOT_Sales".
                IEnumerable<CustomNamedRange> customNamedRanges = RangeNameCollection.Where(range => string.Equals(range.Name, LookUpRange, StringComparison.CurrentCultureIgnoreCase));

                _isLookUpRangeValueValid = customNamedRanges.Any();
            }
            else
            {
                _isLookUpRangeValueValid = false;
            }

            if (_isLookUpRangeValueValid)
                GetNamedRangeData();
            else
            {
                // The enum value is set to null here, unlike the empty string used for a failed
                // enum match in GetAndSetInitialValue.
                this.IsDataAdaptorFetchedValueValid = false;
                this.DataAdaptorFetchedValue = string.Empty;
                this.DataAdaptorFetchedEnumValue = null;
                ValidateResult();
            }
        }

        /// <summary>
        /// Returns null when there is no workbook, no Excel connection, or no ranges in the
        /// selected scope; any exception while reading the ranges counts as no ranges.
        /// </summary>
        private ReportVariableGroup GetAvailableNameRangesInTheWorkbook()
        {
            ExcelDataConnection excelConnection = SelectedConnection as ExcelDataConnection;
            if (Workbook == null || excelConnection == null)
            {
                return null;
            }

            CustomNamedRangeCollection rangesInWorkbook;
            try
            {
                rangesInWorkbook = FlexCelHelper.GetNameRangesInWorkbook(Workbook, excelConnection.GetAllNamedRanges(), SelectedScope);
            }
            catch
            {
                rangesInWorkbook = CustomNamedRangeCollection.Empty;
            }

            if (rangesInWorkbook.Count == 0)
            {
                return null;
            }

            ReportVariableGroup group = new ReportVariableGroup("pack://application:,,,/GalveRia.Excel;component/Images/Excel.png", Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewModelReadInValues);

            // Each range name becomes a DataAdaptorConfigValue variable whose display text, value
            // and root ID all equal the name; ConvertToManualDataObject turns such entries into
            // manual variables when they are restored.
            foreach (CustomNamedRange defName in rangesInWorkbook)
            {
                ReportVariable value = new ReportVariable
                {
                    DisplayName = defName.Name,
                    Value = defName.Name,
                    RootItemID = defName.Name,
                    Icon = "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png",
                    VariableType = ReportVariableType.DataAdaptorConfigValue
                };

                group.Children.Add(value);
            }
            return group;
        }

        /// <summary>
        /// Reads the first range whose name matches LookUpRange under the same case-insensitive
        /// rule as CheckIfRangeNameExits. Validity is reset first, so it becomes true only through
        /// ValidateResult.
        /// </summary>
        private void GetNamedRangeData()
        {
            this.IsDataAdaptorFetchedValueValid = false;

            List<CustomNamedRange> ranges = RangeNameCollection.Where(range => string.Equals(range.Name, LookUpRange, StringComparison.CurrentCultureIgnoreCase)).ToList();

            if (ranges.Count > 0)
            {
                CustomNamedRange range = ranges.First();

                try
                {
                    string fetchedValue = range.Value;

                    // In a non-DPM document, an empty numeric cell is read as "0", so an empty
                    // range passes numeric validation as zero.
                    if (!this.Document.IsDPMDocument && this.DataType == DataType.Numeric && string.IsNullOrEmpty(fetchedValue))
                        fetchedValue = "0";

                    // A matched member supplies both label and value; an unmatched text is kept as
                    // both, so validation can reject it.
                    if (this.Document.IsDPMDocument && (this.DataType == DataType.Enumeration || this.DataType == DataType.Boolean))
                    {
                        var enumMember = this.GetEnumMember(fetchedValue);
                        if (enumMember?.Value != null)
                        {
                            this.DataAdaptorFetchedEnumValue = enumMember.Label;
                            this.DataAdaptorFetchedValue = enumMember.Value;
                        }
                        else
                        {
                            this.DataAdaptorFetchedEnumValue = fetchedValue;
                            this.DataAdaptorFetchedValue = fetchedValue;
                        }
                    }
                    else
                    {
                        this.DataAdaptorFetchedValue = fetchedValue;
                    }

                    ValidateResult();
                }
                catch
                {
                    this.IsDataAdaptorFetchedValueValid = false;
                }
            }
            else
            {
                this.IsDataAdaptorFetchedValueValid = false;
            }
        }

        /// <summary>
        /// Takes the workbook from the selected connection, reloads its scopes and selects the
        /// first one. The notifications at the end then rebuild the pick lists and the lookup
        /// through the OnPropertyChanged override.
        /// </summary>
        private void ConnectToWorkBook()
        {
            var dataConnection = (ExcelDataConnection)SelectedConnection;

            this.Workbook = dataConnection?.ExcelWorkbook;
            // This first check only tests for a workbook; the "SelectedConnection" case in
            // OnPropertyChanged then also requires a non-empty ActiveFileName.
            this.IsConnectionValid = this.Workbook != null;

            LoadSheetsAndScopes();
            SelectFirstScope();

            OnPropertyChanged("SelectedScope");
            OnPropertyChanged("RangeNameCollection");
            OnPropertyChanged("SelectedRangeNamePrefix");
            OnPropertyChanged("LookUpRange");
        }

        /// <summary>
        /// Replaces Scopes with the connection's scopes. With no workbook, or a connection with no
        /// scopes, it returns early, and the old entries, including any _invalidScope, are kept.
        /// </summary>
        private void LoadSheetsAndScopes()
        {
            var dataConnection = (ExcelDataConnection)SelectedConnection;
            if (Workbook == null || dataConnection?.Scopes == null)
                return;

            Scopes.Clear();
            Scopes.AddRange(dataConnection.Scopes);

            OnPropertyChanged(nameof(Scopes));
        }

        /// <summary>
        /// Rebuilds both pick lists. Each list shows the workbook's range group first, then a
        /// user-entered selection if there is one, then the report variable hierarchy; for instance
        /// [range group, current manual entry, ...hierarchy].
        /// </summary>
        private void GetReadInValues()
        {
            RangeNames.Clear();
            RangeNamePrefixes.Clear();

            ReportVariableGroup group = GetAvailableNameRangesInTheWorkbook();

            // When the current selection is user-entered, the hierarchy is loaded with false and
            // the selection is put at the top; otherwise the hierarchy is loaded with true.
            if ((SelectedRangeName != null) && (SelectedRangeName.VariableType == ReportVariableType.UserEntered))
            {
                RangeNames.AddRange(_rvService.GetReportVariablesHierarchy(false));
                RangeNames.Insert(0, SelectedRangeName);
            }
            else
            {
                RangeNames.AddRange(_rvService.GetReportVariablesHierarchy(true));
            }

            if (group?.Children.Count > 0)
                RangeNames.Insert(0, group);

            // With nothing selected, the first top-level user-entered variable is chosen; setting
            // it raises SelectedRangeName and so rebuilds LookUpRange.
            if (SelectedRangeName == null)
                SelectedRangeName = RangeNames.Where(item => item is ReportVariable && ((ReportVariable)item).VariableType == ReportVariableType.UserEntered).ToList().First() as ReportVariable;

            // Same steps as for the name list, applied to the prefix list.
            if ((SelectedRangeNamePrefix != null) && (SelectedRangeNamePrefix.VariableType == ReportVariableType.UserEntered))
            {
                RangeNamePrefixes.AddRange(_rvService.GetReportVariablesHierarchy(false));
                RangeNamePrefixes.Insert(0, SelectedRangeNamePrefix);
            }
            else
            {
                RangeNamePrefixes.AddRange(_rvService.GetReportVariablesHierarchy(true));
            }

            if (group?.Children.Count > 0)
                RangeNamePrefixes.Insert(0, group);

            if (SelectedRangeNamePrefix == null)
                SelectedRangeNamePrefix = RangeNamePrefixes.Where(item => item is ReportVariable && ((ReportVariable)item).VariableType == ReportVariableType.UserEntered).ToList().First() as ReportVariable;
        }

        /// <summary>
        /// Sets IsDataAdaptorFetchedValueValid from the fetched value and raises
        /// DataAdaptorFetchedValueFormatted, so the indexer's message for that field is re-read.
        /// </summary>
        private void ValidateResult()
        {
            // An empty string item is marked invalid here, before the validation service is
            // called.
            if (this.DataObject.Type == "xbrli:stringItemType" && string.IsNullOrEmpty(this.DataAdaptorFetchedValueFormatted))
            {
                this.IsDataAdaptorFetchedValueValid = false;
            }
            else
            {
                // Enumeration and boolean values are checked as the raw member value; other types
                // are checked in their formatted form, using the document's format culture.
                var validationResult = this.ValidationService.ValidateValue(this.Document.FormatCulture, (this.DataType == DataType.Enumeration || this.DataType == DataType.Boolean) ? this.DataAdaptorFetchedValue : this.DataAdaptorFetchedValueFormatted, this.DataObject.Type, this.ElementName, TaxonomyId, this.Document.IsDPMDocument);
                this.IsDataAdaptorFetchedValueValid = validationResult.IsValid;
            }
            OnPropertyChanged("DataAdaptorFetchedValueFormatted");
        }

        /// <summary>
        /// Returns an error message for a bound property, or null when it has no error; any
        /// property not listed has no error.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    case "SelectedConnection":
                        // A selected connection without a usable workbook gets its own message;
                        // with no selection, the message depends on whether more than one
                        // connection exists.
                        if (!this.IsConnectionValid && this.SelectedConnection != null)
                        {
                            result = Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewModelSelectedConnectionNotValidErrorMessage;
                        }
                        else if (!this.IsConnectionValid)
                        {
                            if (this.Connections != null && this.Connections.Count > 1)
                            {
                                result = Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewModelSelectConnectionMessage;
                            }
                            else
                            {
                                result = Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewModelSelectedConnectionEmptyErrorMessage;
                            }
                        }
                        break;

                    case "DataAdaptorFetchedValueFormatted":
                        if (!this.IsDataAdaptorFetchedValueValid)
                        {
                            result = Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewModelDataAdaptorFetchedValueMismatchErrorMessage;
                        }
                        break;

                    // An empty LookUpRange, where no prefix and name are joined, gives a different
                    // message from a name that does not match any range.
                    case "LookUpRange":
                        if (string.IsNullOrEmpty(LookUpRange))
                        {
                            result = Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewModelLookUpRangeEmptyNameAndPrefixErrorMessage;
                        }
                        else if (!_isLookUpRangeValueValid)
                        {
                            result = Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewModelLookUpRangeNotFoundErrorMessage;
                        }
                        break;

                    case "SelectedScope":
                        // A scope is flagged as not valid when it is the label kept from a saved
                        // scope that the connection no longer provides.
                        if (!this.IsConnectionValid)
                        {
                            result = "Please select a valid connection.";
                        }
                        else if (SelectedScope != null && _invalidScope != null && SelectedScope.Label == _invalidScope.Label)
                        {
                            result = "Please select a valid scope.";
                        }
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Runs the follow-up work for each property before calling the base, so listeners are
        /// notified after the dependent state has been recomputed.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedConnection":
                    // ConnectToWorkBook sets IsConnectionValid from the workbook alone; the checks
                    // below then also require a selected connection and a workbook with a file
                    // name.
                    ConnectToWorkBook();
                    this.OnPropertyChanged("EnableRangeNameGroupbox");
                    if (SelectedConnection == null)
                    {
                        IsConnectionValid = false;
                    }
                    else
                    {
                        if (Workbook == null)
                        {
                            IsConnectionValid = false;
                        }
                        else if (Workbook != null && string.IsNullOrEmpty(this.Workbook.ActiveFileName))
                        {
                            IsConnectionValid = false;
                        }
                        else
                        {
                            IsConnectionValid = true;
                        }
                    }
                    // A new connection can make the current LookUpRange match or miss, so the
                    // range is searched again and the result validated.
                    CheckIfRangeNameExits();
                    ValidateResult();
                    break;
                case "DataObject":
                    OnPropertyChanged("LastValidValue");
                    break;
                case "SelectedRangeNamePrefix":
                    // Validity is set to true first, then recomputed when SetLookupRangeValue
                    // assigns LookUpRange and runs CheckIfRangeNameExits.
                    this.IsDataAdaptorFetchedValueValid = true;
                    SetLookupRangeValue();
                    break;
                case "SelectedRangeName":
                    this.IsDataAdaptorFetchedValueValid = true;
                    SetLookupRangeValue();
                    break;
                // A new scope changes which ranges the workbook group lists, so both pick lists
                // are rebuilt.
                case "SelectedScope":
                    GetReadInValues();
                    break;
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// The lookup is the prefix value followed by the name value, for instance "Tot_" and
        /// "Sales" give "Tot_Sales". It is updated only when both are selected, so a lone prefix or
        /// name leaves LookUpRange as it was.
        /// </summary>
        private void SetLookupRangeValue()
        {
            if (_selectedRangeName != null && _selectedRangeNamePrefix != null)
                LookUpRange = _selectedRangeNamePrefix.Value + _selectedRangeName.Value;
        }
    }
}
