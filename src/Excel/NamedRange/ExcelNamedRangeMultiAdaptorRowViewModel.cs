using Common;
using Common.Enums;
using Common.Interfaces;
using EnsureThat;
using Data;
using Data.Enums;
using FlexCel.XlsAdapter;
using CommonServiceLocator;
using Common.ViewModelInfrastructure;
using Services.Contracts.Data;
using Services.Contracts.ReportVariables;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Common.Helpers;
using Excel.Properties;
using Services.ReportVariables;

namespace Excel.NamedRange
{
    /// <summary>
    /// Represents a row in the Excel Named Range Data Adaptor table.
    /// </summary>
    public class ExcelNamedRangeMultiAdaptorRowViewModel : ViewModel, IProcessableRow
    {
        #region Fields

        private readonly ExcelNamedRangeMultiAdaptorConfigurationViewModel _parent;
        private readonly IReportVariablesFactory _reportVariablesFactory;
        private readonly IDataService _dataService;
        private string _containerName;
        private IGenericDataObject _dataObject;
        private string _elementName;
        private DataType _dataType;
        private string _taxonomyId;
        private ExcelDataConnection _connection;
        private NamedRangeScope _selectedScope;
        private string _lastReadRangeName;
        private string _lastReadRangeNamePrefix;
        private string _lastReadEnumValue;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the id of the anchor.
        /// </summary>
        public string AnchorId
        {
            get
            {
                return Anchor.Id;
            }
        }

        /// <summary>
        /// Gets or sets the name of the container.
        /// </summary>
        /// <value>
        /// The name of the container.
        /// </value>
        public string ContainerName
        {
            get
            {
                return _containerName;
            }
            set
            {
                _containerName = value;
                OnPropertyChanged("ContainerName");
            }
        }

        /// <summary>
        /// Gets or sets the data object of the tag.
        /// </summary>
        public IGenericDataObject DataObject
        {
            get
            {
                // The getter always reloads the field from Anchor, so a value set through the
                // setter is only seen while Anchor.Data returns the same object.
                _dataObject = Anchor != null ? Anchor.Data : null;
                return _dataObject;
            }
            set
            {
                _dataObject = value;

                if (_dataObject != null)
                {
                    // Weak event handlers keep SourceValue and LastReadValueFormatted in step with
                    // the data object without the object holding this row alive. Each call to the
                    // setter adds another pair of handlers.
                    PropertyChangedEventManager.AddHandler(_dataObject, OnDataObjectValueChanged, "Value");
                    PropertyChangedEventManager.AddHandler(_dataObject, OnDataObjectAdaptorLastReadValueChanged, "AdaptorLastReadValue");

                }

                OnPropertyChanged("DataObject");
            }
        }

        /// <summary>
        /// Gets or the element name.
        /// </summary>
        public string ElementName
        {
            get { return _elementName; }
            set
            {
                _elementName = value;
                OnPropertyChanged("ElementName");
            }
        }

        /// <summary>
        /// Gets or sets the datatype of the tag.
        /// </summary>
        public DataType DataType
        {
            get
            {
                return _dataType;
            }
            set
            {
                _dataType = value;
                OnPropertyChanged("DataType");
            }
        }

        /// <summary>
        /// Gets or the taxonomy id.
        /// </summary>
        public string TaxonomyId
        {
            get { return _taxonomyId; }
            set
            {
                _taxonomyId = value;
                OnPropertyChanged("TaxonomyId");
            }
        }

        /// <summary>
        /// Gets or sets the the anchor.
        /// </summary>
        public ITagAnchor Anchor { get; set; }

        /// <summary>
        /// Gets the string representation of thepostition.
        /// </summary>
        public string AnchorIndex { get; set; }

        /// <summary>
        /// Gets or sets the position in a table surrounded by TableStart and TableEnd tags.
        /// </summary>
        /// <value>
        /// The position in a table surrounded by TableStart and TableEnd tags.
        /// </value>
        public string TablePosition { get; set; }

        /// <summary>
        /// Gets the position of the tag.
        /// </summary>
        public string Position
        {
            get
            {
                string position;
                // Non-DPM documents show a localized label plus AnchorIndex, while DPM documents
                // and rows without a parent show TablePosition as it is.
                if (_parent != null && !_parent.Document.IsDPMDocument)
                {
                    position = string.Format("{0} {1}",Excel.Properties.Resources.ExcelNamedRangeMultiAdaptorConfigurationViewModelPositionLabel, AnchorIndex);
                }
                else
                {
                    position = TablePosition;
                }
                return position;
            }
        }

        /// <summary>
        /// Gets or sets the connection id.
        /// </summary>
        public string ConnectionId
        {
            get
            {
                return DataObject.Configuration["ConnectionId"];
            }
            set
            {
                // Only a real change marks the row Unvalidated and the document dirty; the value
                // is stored and announced either way.
                if (DataObject.Configuration["ConnectionId"] != value)
                {
                    Status = DataAdaptorStatus.Unvalidated;
                    _parent.RaiseSetIsDirtyDocumentEvent();
                }
                DataObject.Configuration["ConnectionId"] = value;
                OnPropertyChanged("ConnectionId");
            }
        }

        /// <summary>
        /// Gets or sets an Excel connection.
        /// </summary>
        public ExcelDataConnection Connection
        {
            get
            {
                if (!string.IsNullOrEmpty(ConnectionId))
                {
                    // The connection is looked up by id on every read, against a fresh copy of the
                    // parent's list. If the id is empty, the last cached connection is returned.
                    _connection = Connections.Where(conn => conn.UniqueId == ConnectionId).FirstOrDefault();
                }

                return _connection;
            }
            set
            {
                _connection = value;
                // Value must not be null here, because its UniqueId is read straight away.
                ConnectionId = value.UniqueId;

                OnPropertyChanged("Connection");
                OnPropertyChanged("Scopes");

                // The first available scope is picked when the row has none, so a newly chosen
                // connection starts with a usable scope.
                if (SelectedScope == null && Scopes.Count > 0)
                    SelectedScope = Scopes[0];
            }
        }

        /// <summary>
        /// Gets a collection of Excel connections.
        /// </summary>
        public ObservableCollection<ExcelDataConnection> Connections
        {
            get
            {
                return new ObservableCollection<ExcelDataConnection>(_parent.GetConnections());
            }
        }

        /// <summary>
        /// Gets scopes.
        /// </summary>
        public ObservableCollection<NamedRangeScope> Scopes
        {
            get
            {
                var scopes = new ObservableCollection<NamedRangeScope>();
                {
                    // Scopes are rebuilt on every read from the current connection, and
                    // InvalidScope is appended last so a stored scope that no longer exists can
                    // still be shown and selected.
                    scopes =  new ObservableCollection<NamedRangeScope>(_parent.GetScopes(this.Connection));

                    if (InvalidScope != null)
                    {
                        scopes.Add(InvalidScope);
                    }
                }

                return scopes;
            }
        }

        internal NamedRangeScope InvalidScope { get; set; }

        /// <summary>
        /// Gets or sets the selected named rank scopr.
        /// </summary>
        public NamedRangeScope SelectedScope
        {
            get
            {
                return _selectedScope;
            }
            set
            {
                // Setting the same scope again still raises PropertyChanged, which reloads the
                // read-in values through OnPropertyChanged.
                if (_selectedScope != value)
                {
                    Status = DataAdaptorStatus.Unvalidated;
                    _parent.RaiseSetIsDirtyDocumentEvent();

                    _selectedScope = value;
                    // The scope is persisted in its string form in the data object's
                    // configuration, next to ConnectionId, Name and Prefix.
                    DataObject.Configuration["Scope"] = NamedRangeScope.ConvertFromScope(value);
                }

                OnPropertyChanged("SelectedScope");
            }
        }

        /// <summary>
        /// Gets or sets the range name.
        /// </summary>
        public IReportVariable RangeName
        {
            get
            {
                // The range name is stored as XML in the configuration under "Name" and is parsed
                // again against the parent's report variables on each read.
                if (_lastReadRangeName != DataObject.Configuration["Name"])
                {
                    _lastReadRangeName = DataObject.Configuration["Name"];
                }

                var reportVariable = _reportVariablesFactory.FromXml(DataObject.Configuration["Name"], _parent.GetReportVariables(true));
                return ConvertToManualReportVariable(reportVariable);
            }
            set
            {
                // The stored XML is parsed and compared with the new value. If they differ, the
                // row is marked Unvalidated, the document dirty, and both the configuration and
                // the cache get the new XML.
                if ((_reportVariablesFactory.FromXml(DataObject.Configuration["Name"], _parent.GetReportVariables(true))) != value)
                {
                    Status = DataAdaptorStatus.Unvalidated;
                    _parent.RaiseSetIsDirtyDocumentEvent();

                    _lastReadRangeName = DataObject.Configuration["Name"] = _reportVariablesFactory.ToXml(value);
                }

                OnPropertyChanged("RangeName");
                // LookUpRange is built from both name parts, so it must be refreshed whenever
                // either part changes.
                OnPropertyChanged("LookUpRange");
            }
        }

        /// <summary>
        /// Gets or sets all range names.
        /// </summary>
        public ObservableCollection<object> RangeNames { get; set; }

        /// <summary>
        /// Gets or sets the range name prefix.
        /// </summary>
        public IReportVariable RangeNamePrefix
        {
            get
            {
                if (_lastReadRangeNamePrefix != DataObject.Configuration["Prefix"])
                {
                    _lastReadRangeNamePrefix = DataObject.Configuration["Prefix"];
                }

                var reportVariable = _reportVariablesFactory.FromXml(DataObject.Configuration["Prefix"], _parent.GetReportVariables(true));
                return ConvertToManualReportVariable(reportVariable);
            }
            set
            {
                if ((_reportVariablesFactory.FromXml(DataObject.Configuration["Prefix"], _parent.GetReportVariables(true))) != value)
                {
                    Status = DataAdaptorStatus.Unvalidated;
                    _parent.RaiseSetIsDirtyDocumentEvent();

                    _lastReadRangeNamePrefix = DataObject.Configuration["Prefix"] = _reportVariablesFactory.ToXml(value);
                }

                OnPropertyChanged("RangeNamePrefix");
                OnPropertyChanged("LookUpRange");

            }
        }

        /// <summary>
        /// Variables read from the workbook are shown as the parent's manual entry carrying the same
        /// value, so a name typed by hand or one whose source has gone still shows its text.
        /// </summary>
        private IReportVariable ConvertToManualReportVariable(IReportVariable reportVariable)
        {
            var manualReportVariable = _parent.GetManualReportVariable();

            // When deleting a report variable, a scope, or moving an element to a location after the element is deleted, the variable/scope
            // is converted to a manual entry
            if (reportVariable.VariableType == ReportVariableType.DataAdaptorConfigValue || reportVariable.VariableType == ReportVariableType.DataAdaptorConfigValue)
            {
                manualReportVariable.Value = reportVariable.Value;
                return manualReportVariable;
            }
            return reportVariable;
        }

        /// <summary>
        /// Gets or sets all range name values.
        /// </summary>
        public ObservableCollection<object> RangeNamePrefixes { get; set; }

        /// <summary>
        /// Gets lookup range name.
        /// </summary>
        public string LookUpRange
        {
            get
            {
                // The prefix and the name are joined with no separator, and a null part counts as
                // empty. For example, prefix "Rev_" and name "2020" give the range "Rev_2020".
                return (RangeNamePrefix != null ? RangeNamePrefix.Value : string.Empty) + (RangeName != null ? RangeName.Value : string.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the last read value.
        /// </summary>
        public string LastReadValue
        {
            get
            {
                return DataObject.AdaptorLastReadValue;
            }
            set
            {
                if (DataObject != null && DataObject.AdaptorLastReadValue != value)
                {
                    DataObject.AdaptorLastReadValue = value;
                }

                OnPropertyChanged("LastReadValue");
                OnPropertyChanged("LastReadValueFormatted");
            }
        }

        public string LastReadEnumValue
        {
            get { return _lastReadEnumValue; }
            set
            {
                _lastReadEnumValue = value;
                OnPropertyChanged("LastReadEnumValue");
            }
        }

        /// <summary>
        /// Gets or sets the last read value formatted against the Format Culture.
        /// </summary>
        public string LastReadValueFormatted
        {
            get
            {
                // Only a valid last read value is formatted for the culture. Otherwise the raw
                // text is shown as it is, using the enum value for Member and Domain types in DPM
                // documents.
                if (LastReadValueValid)
                {
                    if (_parent.Document.IsDPMDocument)
                    {
                        if (DataType == DataType.Enumeration || DataType == DataType.QName)
                        {
                            return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadEnumValue);
                        }
                    }

                    return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadValue);
                }

                var lastReadValueFormatted = string.Empty;
                if (_parent.Document.IsDPMDocument)
                {
                    if (DataType == DataType.Enumeration || DataType == DataType.QName)
                    {
                        lastReadValueFormatted = LastReadEnumValue;
                    }
                    else
                    {
                        lastReadValueFormatted = LastReadValue;
                    }
                }
                else
                {
                    lastReadValueFormatted = LastReadValue;
                }
                return lastReadValueFormatted;

            }
        }

        /// <summary>
        /// Gets the source value formatted against the Format Culture.
        /// </summary>
        public string SourceValue
        {
            get
            {
                if (_parent.Document.IsDPMDocument)
                {
                    // For Member and Domain types in DPM documents the display value is formatted,
                    // not the raw Value.
                    if (DataType == DataType.QName || DataType == DataType.Enumeration)
                    {
                        return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.FormattedDisplayValue);
                    }
                }

                return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.Value);
            }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public DataAdaptorStatus Status
        {
            get
            {
                return DataObject != null ? DataObject.AdaptorStatus : DataAdaptorStatus.Unvalidated;
            }
            set
            {
                if (DataObject != null)
                {
                    DataObject.AdaptorStatus = value;
                }

                OnPropertyChanged("Status");
            }
        }

        #region Validtion

        private bool _lookupRangeValid;
        /// <summary>
        /// Gets or sets a value indicating whether the lookup range is valid.
        /// </summary>
        public bool LookupRangeValid
        {
            get
            {
                return _lookupRangeValid;
            }
            set
            {
                _lookupRangeValid = value;
                OnPropertyChanged("LookupRangeValid");
            }
        }

        private bool _lastReadValueValid;
        /// <summary>
        /// Gets or sets a value indicating whether the LastReadValueValid is valid.
        /// </summary>
        public bool LastReadValueValid
        {
            get
            {
                return _lastReadValueValid;
            }
            set
            {
                _lastReadValueValid = value;
                OnPropertyChanged("LastReadValueValid");
            }
        }

        private bool _connectionValid;
        /// <summary>
        /// Gets or sets a value indicating whether the connection is valid.
        /// </summary>
        public bool ConnectionValid
        {
            get
            {
                return _connectionValid;
            }
            set
            {
                _connectionValid = value;
                OnPropertyChanged("ConnectionValid");
            }
        }

        private bool _scopeValid;
        /// <summary>
        /// Gets or sets a value indicating whether the scope is valid.
        /// </summary>
        public bool ScopeValid
        {
            get
            {
                return _scopeValid;
            }
            set
            {
                _scopeValid = value;
                OnPropertyChanged("ScopeValid");
            }
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelNamedRangeMultiAdaptorRowViewModel" /> class.
        /// </summary>
        /// <param name="parent">The parent view model.</param>
        /// <param name="dataService">The data service.</param>
        /// <param name="reportVariablesFactory">The report variables factory.</param>
        /// <exception cref="System.ArgumentNullException">
        /// parent
        /// or
        /// dataService
        /// or
        /// reportVariablesFactory
        /// </exception>
        public ExcelNamedRangeMultiAdaptorRowViewModel(ExcelNamedRangeMultiAdaptorConfigurationViewModel parent,
            IDataService dataService, IReportVariablesFactory reportVariablesFactory)
        {
            Ensure.That(parent, "parent").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(reportVariablesFactory, "reportVariablesFactory").IsNotNull();


            this._parent = parent;
            this._dataService = dataService;
            this._reportVariablesFactory = reportVariablesFactory;

            // This runs before any DataObject is set, so at this point it only raises a change
            // notice.
            Status = DataAdaptorStatus.Unvalidated;
        }

        /// <summary>
        /// Raises <see cref="M:System.ComponentModel.INotifyPropertyChanged.PropertyChanged" /> event with the supplied <see cref="T:System.ComponentModel.PropertyChangedEventArgs" />.
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // All notifications are marshalled to the UI dispatcher, since they may be raised from
            // the data object's handlers on other threads. The switch also cascades dependent
            // refreshes.
            this.Dispatcher.Invoke(() =>
            {
                base.OnPropertyChanged(e);

                switch (e.PropertyName)
                {
                    case "SelectedScope":
                        // A scope change reloads the range names read from the workbook for that
                        // scope.
                        LoadReadInValues(_selectedScope);
                        break;
                    case "ContainerName":
                        OnPropertyChanged("ConnectionId");
                        OnPropertyChanged("Connections");
                        OnPropertyChanged("Connection");
                        OnPropertyChanged("RangeName");
                        OnPropertyChanged("RangeNamePrefix");
                        break;
                    default:
                        break;
                }
            });
            
        }

        private void OnDataObjectValueChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(() => SourceValue);
        }


        private void OnDataObjectAdaptorLastReadValueChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(() => LastReadValueFormatted);
        }

        internal void OnPropertyChangedd(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        internal void SetScopeInternal()
        {
            // A stored scope that cannot be resolved, or is missing, falls back to the last entry
            // in Scopes, which is InvalidScope when one is set. The backing field is set directly
            // so the row is not marked Unvalidated or the document dirty.
            var scope = NamedRangeScope.ConvertToScope(DataObject.Configuration.ContainsKey("Scope") ? DataObject.Configuration["Scope"] : string.Empty, Scopes);
            if (scope == null && Scopes.Count > 0)
            {
                _selectedScope = Scopes.Last();
            }
            else
            {
                _selectedScope = scope;
            }

            OnPropertyChanged("SelectedScope");
        }

        /// <summary>
        /// This builds the choices for both name parts: the parent's variables, plus a group of the
        /// workbook's named ranges in the selected scope placed first. The lists are replaced only
        /// when there is no connection or when the workbook returns names.
        /// </summary>
        private void LoadReadInValues(NamedRangeScope selectedScope)
        {
            List<CustomNamedRange> rangeNames = new List<CustomNamedRange>();
            ObservableCollection<object> newRangeNames = new ObservableCollection<object>(); ;
            ObservableCollection<object> newRangeNamePrefixes = new ObservableCollection<object>(); ;

            if ((RangeName != null) && RangeName.VariableType == ReportVariableType.DataAdaptorConfigValue)
            {
                newRangeNames = new ObservableCollection<object>(_parent.GetVariables(true));
                if (Connection == null)
                {
                    RangeNames = newRangeNames;
                    // A constant name is added to the list as well, so the current value stays
                    // selectable.
                    RangeNames.Add(RangeName);
                }
            }
            else
            {
                newRangeNames = new ObservableCollection<object>(_parent.GetVariables(true));
                if (Connection == null)
                {
                    RangeNames = newRangeNames;
                }

                if (RangeName == null)
                {
                    // This relies on RangeNames already being filled. Without a connection it was
                    // assigned just above, and with a connection it holds the list from an earlier
                    // load.
                    RangeName = (ReportVariable)RangeNames[0];
                }

            }

            if ((RangeNamePrefix != null) && RangeNamePrefix.VariableType == ReportVariableType.DataAdaptorConfigValue)
            {
                newRangeNamePrefixes = new ObservableCollection<object>(_parent.GetVariables(true));
                if (Connection == null)
                {
                    RangeNamePrefixes = newRangeNamePrefixes;
                    RangeNamePrefixes.Add(RangeNamePrefix);
                }
            }
            else
            {
                newRangeNamePrefixes = new ObservableCollection<object>(_parent.GetVariables(true));

                if (Connection == null)
                {
                    RangeNamePrefixes = newRangeNamePrefixes;
                }

                if (RangeNamePrefix == null)
                {
                    RangeNamePrefix = (ReportVariable)RangeNamePrefixes[0];
                }
            }

            if (this.Connection != null)
            {
                var wb = Connection.ExcelWorkbook;
                if (wb != null)
                {
                    try
                    {
                        rangeNames = FlexCelHelper.GetNameRangesInWorkbook(wb, Connection.GetAllNamedRanges(), SelectedScope).ToList();
                    }
                    catch
                    {
                        rangeNames = new List<CustomNamedRange>();
                    }

                    if (rangeNames.Count > 0)
                    {
                        var group = new ReportVariableGroup("pack://application:,,,/GalveRia.Excel;component/Images/Excel.png", Excel.Properties.Resources.ExcelNamedRangeDataAdaptorConfigurationViewModelReadInValues);
                        rangeNames.ForEach(name =>
                        {
                            var reportVariable = new ReportVariable
                            {
                                DisplayName = name.Name,
                                Value = name.Name,
                                RootItemID = name.Name,
                                Icon = "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png",
                                VariableType = ReportVariableType.DataAdaptorConfigValue
                            };
                            group.Children.Add(reportVariable);
                        });

                        newRangeNames.Insert(0, group);

                        RangeNames = newRangeNames;

                        newRangeNamePrefixes.Insert(0, group);

                        RangeNamePrefixes = newRangeNamePrefixes;
                    }
                }
            }
        }
        #endregion
    }
}
