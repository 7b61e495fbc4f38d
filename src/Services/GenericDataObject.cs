using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Common.Collections;
using Common.Enums;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using Services;

namespace Services
{
    /// <summary>
    /// Class that represents a generic data object from any data adaptor.
    /// </summary>
    public class GenericDataObject : ColdChangeTrackingViewModel, IGenericDataObject
    {
        private string _textValue = string.Empty;
        private string _type;
        private string _formattedDisplayValue = string.Empty;
        private IScale _sourceScale;
        private IScale _destinationScale;
        private int _roundingAdjustment;
        private IValueFormatSettings _displayFormat;
        private string _adaptorType;
        private bool _reverseValueSignage;
        private bool _isValueEnabled;
        private bool _isSourceScaleEnabled;
        private bool _isDestinationScaleEnabled;
        private bool _isSignificantDecimalsEnabled;
        private bool _isRoundingAdjustmentEnabled;
        private bool _isTransformationRuleEnabled;
        private bool _supportsConfiguration;
        private string _adaptorLastReadValue;
        private DataAdaptorStatus _adaptorStatus;
        private TaggingContext _taggingContext;
        private bool _doNotPrint;
        private CaseType _caseType;
        private bool _isNotificationEnabled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericDataObject"/> class
        /// </summary>
        /// <param name="propertyChangeTracker">The strategy for determining if the contents of a <see cref="GenericDataObject"/> has been modified.</param>
        public GenericDataObject(IPropertyChangeTracker<GenericDataObject> propertyChangeTracker)
            : base(propertyChangeTracker)
        {
            //Initialize the default adaptor to be the Manual Adaptor
            _adaptorType = typeof(ManualDataAdaptor).FullName;

            //Initialize the controls to be enabled
            _isValueEnabled = true;
            _isSourceScaleEnabled = true;
            _isDestinationScaleEnabled = true;
            _isSignificantDecimalsEnabled = true;
            _isRoundingAdjustmentEnabled = true;
            _isTransformationRuleEnabled = true;
            // The setter only raises a change notification; the getter always returns false, so
            // the scales are never linked.
            LinkSourceAndDestinationScale = true;

            //Do not support configuration until an adaptor is selected
            _supportsConfiguration = false;

            //Initialize the last read values to empty string
            _adaptorLastReadValue = string.Empty;

            //Initial status is ready for use
            _adaptorStatus = DataAdaptorStatus.Unvalidated;

            //By default, an item should print
            _doNotPrint = false;
        }

        /// <summary>
        /// Gets or sets the value property to the calculated value
        /// </summary>
        public string Value
        { 
            // Starts as an empty string rather than null, so bindings see text from the first
            // read.
            get { return _textValue; } 
            set { SetValue(ref _textValue, value); }
        }

        /// <summary>
        /// Gets a key-value pair of the adaptor's configuration
        /// </summary>
        public IObservableDictionary<string, string> Configuration { get; set; } = new ObservableDictionary<string, string>();

        /// <summary>
        /// Gets or sets the type of item
        /// </summary>
        public string Type 
        { 
            get { return _type; } 
            set { SetValue(ref _type, value); } 
        }

        /// <summary>
        /// Gets or sets the formatted string to be displayed in the instance document
        /// </summary>
        public string FormattedDisplayValue
        {
            get { return _formattedDisplayValue; }
            set { SetValue(ref _formattedDisplayValue, value); }
        }
        
        /// <summary>
        /// Gets or sets the display format applied to values (used for reporting variables)
        /// </summary>
        public IValueFormatSettings XbrlExportFormat { get; set; }

        /// <summary>
        /// Gets or sets the formatted string to be exported in the XBRL instance
        /// </summary>
        public string FormattedXbrlValue { get; set; }

        /// <summary>
        /// The scale of the value as it appears in the source document
        /// </summary>
        public IScale SourceScale 
        { 
            get { return _sourceScale; } 
            set { SetValue(ref _sourceScale, value); } 
        }

        /// <summary>
        /// The scale of the value as it should appear in the rendered report
        /// </summary>
        public IScale DestinationScale 
        { 
            get { return _destinationScale; } 
            set { SetValue(ref _destinationScale, value); } 
        }
        
        /// <summary>
        /// Adjust the displayed value
        /// </summary>
        public int RoundingAdjustment 
        { 
            get { return _roundingAdjustment; } 
            set { SetValue(ref _roundingAdjustment, value); } 
        }

        /// <summary>
        /// A format applied to the value
        /// </summary>
        public IValueFormatSettings DisplayFormat
        {
            // The handler is moved from the old format to the new one so a replaced format stops
            // raising events through this object and nested changes keep bubbling up.
            get { return _displayFormat; }
            set
            {
                //remove the old handler, if it existed
                if (_displayFormat != null)
                {
                    _displayFormat.PropertyChanged -= DisplayFormat_PropertyChanged;
                }
                _displayFormat = value;

                //set the new handler
                if (_displayFormat != null)
                {
                    _displayFormat.PropertyChanged += DisplayFormat_PropertyChanged;
                }

                // Raised even when the same instance is assigned again, unlike the SetValue-based
                // properties.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Data adaptor that defines how values are read
        /// </summary>
        public string AdaptorType 
        { 
            get { return _adaptorType; } 
            set { SetValue(ref _adaptorType, value); } 
        }
        
        /// <summary>
        /// Indicates if the signage of the calculation is the reverse of the taxonomy. For example, Balance Sheet - Liabilities - Total Long-Term Liabilities is a reverse signing where Filer's Report typically uses XBRL taxonomy.
        /// </summary>
        public bool ReverseValueSignage
        {
            get { return _reverseValueSignage; }
            set { SetValue(ref _reverseValueSignage, value); }
        }

        /// <summary>
        /// Indicates if the 'Value' control is to be enabled
        /// </summary>
        public bool IsValueEnabled 
        { 
            get { return _isValueEnabled; } 
            set { SetValue(ref _isValueEnabled, value); } 
        }

        /// <summary>
        /// Indicates if the 'Source Scale' control is to be enabled
        /// </summary>
        public bool IsSourceScaleEnabled 
        { 
            get { return _isSourceScaleEnabled; } 
            set { SetValue(ref _isSourceScaleEnabled, value); } 
        }

        /// <summary>
        /// Indicates if the 'Display Scale' control is to be enabled
        /// </summary>
        public bool IsDestinationScaleEnabled 
        { 
            get { return _isDestinationScaleEnabled; } 
            set { SetValue(ref _isDestinationScaleEnabled, value); } 
        }

        /// <summary>
        /// Indicates if the 'Significant Decimals' control is to be enabled
        /// </summary>
        public bool IsSignificantDecimalsEnabled 
        { 
            get { return _isSignificantDecimalsEnabled; } 
            set { SetValue(ref _isSignificantDecimalsEnabled, value); } 
        }

        /// <summary>
        /// Indicates if the 'Rounding Adjustment' control is to be enabled
        /// </summary>
        public bool IsRoundingAdjustmentEnabled 
        { 
            get { return _isRoundingAdjustmentEnabled; } 
            set { SetValue(ref _isRoundingAdjustmentEnabled, value); } 
        }

        /// <summary>
        /// Indicates if the 'Transformation Rule' control is to be enabled
        /// </summary>
        public bool IsTransformationRuleEnabled 
        { 
            get { return _isTransformationRuleEnabled; } 
            set { SetValue(ref _isTransformationRuleEnabled, value); } 
        }
        
        /// <summary>
        /// Temporary setting until source scale is supported
        /// </summary>
        public bool LinkSourceAndDestinationScale 
        { 
            // Always false, which leaves the scale-linking branch in OnPropertyChanged
            // unreachable.
            get { return false; } 
            set { OnPropertyChanged(); } 
        }

        /// <summary>
        /// Indicates if the data adaptor supports additional configuration
        /// </summary>
        public bool SupportsConfiguration 
        { 
            get { return _supportsConfiguration; } 
            set { SetValue(ref _supportsConfiguration, value); } 
        }

        /// <summary>
        /// Prior value read from adaptor
        /// </summary>
        public string AdaptorLastReadValue 
        { 
            get { return _adaptorLastReadValue; } 
            set { SetValue(ref _adaptorLastReadValue, value); } 
        }
        
        /// <summary>
        /// Status of the adaptor state. Not Ready indicates there is a problem with the underlying data source.
        /// </summary>
        public DataAdaptorStatus AdaptorStatus 
        { 
            get { return _adaptorStatus; } 
            set { SetValue(ref _adaptorStatus, value); } 
        }

        public TaggingContext TaggingContext
        {
            get { return _taggingContext; }
            // The listener is swapped like DisplayFormat's, so any change inside the context is
            // reported as a change of TaggingContext itself.
            set
            {
                if (_taggingContext != null)
                {
                    RemoveListener();
                }

                _taggingContext = value;

                if (_taggingContext != null)
                {
                    AddListener();
                }

                OnPropertyChanged();
            }
        }

        private void AddListener()
        {
            _taggingContext.PropertyChanged += TaggingContextPropertyChanged;
        }

        private void RemoveListener()
        {
            _taggingContext.PropertyChanged -= TaggingContextPropertyChanged;
        }

        private void TaggingContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(TaggingContext));
        }

        /// <summary>
        /// Gets or sets if the item should not be printed
        /// </summary>
        public bool DoNotPrint
        {
            get { return _doNotPrint; }
            set { SetValue(ref _doNotPrint, value); }
        }

        /// <summary>
        /// Gets if the value is a detail or one of the three totals
        /// </summary>
        public CaseType CaseType
        {
            get { return _caseType; }
            set { SetValue(ref _caseType, value); }
        }

        /// <summary>
        /// Copies the sources of a <see cref="IGenericDataObject"/> to this instance
        /// </summary>
        /// <param name="copyObj">The source of the copy operation</param>
        public void CopyDataFrom(IGenericDataObject copyObj)
        {
            // Scales, format and tagging context are cloned so the two objects never share mutable
            // instances; null sources stay null.
            DestinationScale = (IScale)copyObj.DestinationScale?.Clone();
            DisplayFormat = (IValueFormatSettings)copyObj.DisplayFormat?.Clone();
            FormattedDisplayValue = copyObj.FormattedDisplayValue;
            FormattedXbrlValue = copyObj.FormattedXbrlValue;
            RoundingAdjustment = copyObj.RoundingAdjustment;
            SourceScale = (IScale)copyObj.SourceScale?.Clone();
            CaseType = copyObj.CaseType;
            Type = copyObj.Type;
            Value = copyObj.Value;
            AdaptorLastReadValue = copyObj.AdaptorLastReadValue;
            AdaptorStatus = copyObj.AdaptorStatus;
            ReverseValueSignage = copyObj.ReverseValueSignage;
            DoNotPrint = copyObj.DoNotPrint;

            // An existing tagging context is kept; one is only copied over when this object has
            // none.
            if (TaggingContext == null)
            {
                TaggingContext = (TaggingContext)copyObj.TaggingContext?.Clone();
            }
        }

        /// <summary>
        /// Copies the data adaptor properties to this instance
        /// </summary>
        /// <param name="copyObject">The source of the copy operation</param>
        public void CopyAdaptorDataFrom(IGenericDataObject copyObject)
        {
            //Remove all configurations
            Configuration.Clear();

            // Fields are written directly, so no property-change notifications or change tracking
            // fire for the adaptor settings; only Configuration changes are reported.
            _adaptorType = copyObject.AdaptorType;
            // Status is reset to Unvalidated rather than copied from the source.
            _adaptorStatus = DataAdaptorStatus.Unvalidated;
            _supportsConfiguration = copyObject.SupportsConfiguration;
            _isValueEnabled = copyObject.IsValueEnabled;
            _isSourceScaleEnabled = copyObject.IsSourceScaleEnabled;
            _isDestinationScaleEnabled = copyObject.IsDestinationScaleEnabled;
            _isSignificantDecimalsEnabled = copyObject.IsSignificantDecimalsEnabled;
            _isRoundingAdjustmentEnabled = copyObject.IsRoundingAdjustmentEnabled;
            _isTransformationRuleEnabled = copyObject.IsTransformationRuleEnabled;

            //Load the new configuration
            foreach (var key in copyObject.Configuration.Keys)
            {
                //Add a new setting
                Configuration.Add(key, copyObject.Configuration[key]);
            }
        }

        /// <summary>
        /// Returns a new list on each call, so callers may change it freely.
        /// </summary>
        public static List<DataType> GetDataTypesAllowedForSuppressingValuesWhenPrinting()
        {
            return new List<DataType>{ DataType.Text, DataType.Date };
        }

        /// <summary>
        /// Enables notifications of property changes. This allows for setting
        /// the value of a computation without remapping it.
        /// </summary>
        public void EnableNotifications()
        {
            // While disabled, OnPropertyChanged still runs its own logic but nothing reaches the
            // base notification.
            _isNotificationEnabled = true;
        }

        /// <summary>
        /// Disables notifications of property changes. This allows for setting
        /// the value of a computation without remapping it.
        /// </summary>
        public void DisableNotifications()
        {
            _isNotificationEnabled = false;
        }

        /// <summary>
        /// Overridden to propagate the destination scale to the source scale when changed
        /// </summary>
        /// <param name="propertyName">The name of the changed property</param>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // This connects both scales
            if (propertyName == nameof(DestinationScale) && LinkSourceAndDestinationScale)
            {
                // Assigning SourceScale re-enters OnPropertyChanged with a different name, so it
                // cannot recurse.
                SourceScale = DestinationScale;
            }

            if (_isNotificationEnabled)
            {
                base.OnPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// An event handler for the PropertyChanged event of the <see cref="_displayFormat"/>
        /// </summary>
        /// <param name="sender">object that published the event</param>
        /// <param name="e">the data for the event</param>
        void DisplayFormat_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is prefixed, e.g. a nested "Pattern" change is raised as
            // "DisplayFormat.Pattern".
            OnPropertyChanged("DisplayFormat." + e.PropertyName);
        }
    }
}
