/*
 * Lets the user pick which report variable supplies a data object's value. Setting DataObject
 * turns the "Variable" XML stored in its Configuration into SelectedVariable through the factory.
 * Selecting a variable pushes its value into AdaptorLastReadValue, which formats it for display
 * or, for DPM enumeration and QName types, maps it to an enum member. The IDataErrorInfo indexer
 * checks that value and records the outcome in _isValidDataObjectValue, which Save relies on. Save
 * always stores the variable XML, changes DataObject.Value only when validation passed, and then
 * closes the dialog with true.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using EnsureThat;
using Services.Contracts.Data;
using Services.Contracts.ReportVariables;
using Services.Contracts.Validation;
using Services.Interfaces;
using Services.Presentation.Contracts;
using Services.Properties;
using TaxonomyData;

namespace Services.ReportVariables
{
	public class ReportVariableDataAdaptorConfigurationViewModel : ViewModel, ISingleDataAdaptorConfigurationViewModel, IDataErrorInfo, IDocumentEditorStateAware
	{
		private readonly IValidationService _validationService;
		private readonly IDataService _dataService;
		private readonly IReportVariableService _reportVariableService;
		private readonly IReportVariablesFactory _reportVariablesFactory;

		public event EventHandler<EventArgs> OpenConnectionsDialog;
		public event EventHandler<RequestCloseEventArgs> RequestClose;

		/// <summary>
		/// Written only by the indexer when AdaptorLastReadValue is validated, so Save updates the
		/// value only after a binding has asked for that column's error.
		/// </summary>
		private bool _isValidDataObjectValue = false;
		public bool IsNew { get ; set; }
		public IRatDocument Document { get ; set; }

		/// <summary>
		/// Auto-apply is always off here, and assignments are discarded.
		/// </summary>
		public bool IsCheckedAutoApplyParameter { get => false;
			set => _ = value; }
		public bool CanAutoApplyParameter => false;


		private string _anchorName;

		private DataType _dataType;

		private string _taxonomyId;
		private string _elementName;
		private IGenericDataObject _dataObject;
		private ObservableCollection<object> _reportVariables;
		private IReportVariable _selectedVariable;
		private string _enumValue;

		public ReportVariableDataAdaptorConfigurationViewModel(
			IValidationService validationService,
			IDataService dataService,
			IReportVariableService reportVariableService,
			IReportVariablesFactory reportVariablesFactory,
			IDocumentEditorState documentEditorState)
		{
			Ensure.That(validationService, nameof(validationService)).IsNotNull();
			Ensure.That(dataService, nameof(dataService)).IsNotNull();
			Ensure.That(reportVariableService, nameof(reportVariableService)).IsNotNull();
			Ensure.That(reportVariablesFactory, nameof(reportVariablesFactory)).IsNotNull();
			Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();

			_validationService = validationService;
			_dataService = dataService;
			_reportVariableService = reportVariableService;
			_reportVariablesFactory = reportVariablesFactory;
			DocumentEditorState = documentEditorState;
			SaveCommand = new DelegateCommand(ExecuteSaveCommand);
			// Cancel (and the dialog's Close) closes without saving.
			CancelCommand = new DelegateCommand(_ => RequestClose?.Invoke(this, new RequestCloseEventArgs { Value = false }));
		}

		public string AnchorName
		{
			get => _anchorName;
			set
			{
				_anchorName = value;
				OnPropertyChanged(nameof(AnchorName));
			}
		}

		public DataType DataType
		{
			get => _dataType;
			set
			{
				_dataType = value;
				OnPropertyChanged(nameof(DataType));
			}
		}

		public string AnchorId { get; set; }

		public string TaxonomyId
		{
			get => _taxonomyId;
			set
			{
				_taxonomyId = value;
				OnPropertyChanged(nameof(TaxonomyId));
			}
		}

		public string ElementName
		{
			get => _elementName;
			set
			{
				_elementName = value;
				OnPropertyChanged(nameof(ElementName));
			}
		}

		public IGenericDataObject DataObject
		{
			get => _dataObject;
			set
			{
				_dataObject = value;
				OnPropertyChanged(nameof(DataObject));
			}
		}

		public ICommand SaveCommand { get; }
		public ICommand CancelCommand { get; }

		public ObservableCollection<object> ReportVariables
		{
			get => _reportVariables;
			set
			{
				_reportVariables = value;
				OnPropertyChanged(nameof(ReportVariables));
			}
		}

		public IReportVariable SelectedVariable
		{
			get => _selectedVariable;
			set
			{
				// Unhooking the previous variable stops its value changes from re-raising
				// SelectedVariable after it is no longer selected.
				if (_selectedVariable != null)
				{
					_selectedVariable.PropertyChanged -= _selectedVariable_PropertyChanged;
				}
				_selectedVariable = value;
				if (_selectedVariable != null)
				{
					_selectedVariable.PropertyChanged += _selectedVariable_PropertyChanged;
				}
				OnPropertyChanged(nameof(SelectedVariable));
			}
		}

		public string EnumValue
		{
			get => _enumValue;
			set
			{
				_enumValue = value;
				OnPropertyChanged(nameof(EnumValue));
			}
		}

		public string Title => Resources.ReportVariableDataAdaptorConfigurationViewModelCaption;

		public string AdaptorLastReadValue
		{
			// DataObject must be set before this getter is read.
			get => DataObject.AdaptorLastReadValue;
			set
			{
				if (this.DataObject is object)
				{
					if (!string.IsNullOrEmpty(value))
					{
						// For DPM enumeration and QName fields the text must match an enum member,
						// and the display shows that member's Label, formatted for the document
						// culture.
						if (this.Document.IsDPMDocument && (this.DataType == DataType.Enumeration || this.DataType == DataType.QName))
						{
							var enumMember = GetEnumMember(value);

							if (enumMember is object)
							{
								// The member's Value is kept separately because Save stores it,
								// not the text that was matched.
								this.EnumValue = enumMember.Value;
								this.DataObject.AdaptorLastReadValue = _dataService.GetFormatCultureBasedValue(this.Document.FormatCulture, this.DataObject.Type, enumMember.Label);
							}
							else
							{
								// No matching member clears the displayed value instead of showing
								// text that is not allowed.
								this.DataObject.AdaptorLastReadValue = null;
							}
						}
						else
						{
							this.DataObject.AdaptorLastReadValue = _dataService.GetFormatCultureBasedValue(this.Document.FormatCulture, this.DataObject.Type, value);
						}
					}
					else
					{
						// Null or empty input is stored as given, without culture formatting.
						this.DataObject.AdaptorLastReadValue = value;
					}
				}

				OnPropertyChanged(nameof(AdaptorLastReadValue));
			}
		}

		private EnumMember GetEnumMember(string enumValueFetchedFromExcel)
		{
			if (this.DataObject is null || string.IsNullOrEmpty(enumValueFetchedFromExcel))
			{
				return EnumMember.Empty;
			}

			// The input is trimmed and compared with both Label and Value, so " A " matches a
			// member labelled "A" or valued "A". It gives null when nothing matches.
			return _validationService.GetEnumerationMembers(this.DataObject.Type, this.TaxonomyId, this.ElementName, this.Document.IsDPMDocument)
                .FirstOrDefault(mem => mem.Label == enumValueFetchedFromExcel.Trim() || mem.Value == enumValueFetchedFromExcel.Trim());
		}

		public string LastValidValue
		{
			get
			{
				// DPM enumeration and QName fields show the formatted display value; other types
				// give the raw Value, or empty when there is no data object.
				if (this.Document.IsDPMDocument && (this.DataType == DataType.Enumeration || this.DataType == DataType.QName))
				{
					return _dataService.GetFormatCultureBasedValue(this.Document.FormatCulture, this.DataObject.Type, this.DataObject.FormattedDisplayValue);
				}
				else
				{
					return this.DataObject is null ? string.Empty : this.DataObject.Value;
				}
			}
		}

		private void ExecuteSaveCommand(object parameter)
		{
			// The chosen variable is saved even when its value fails validation, so the selection
			// persists.
			this.DataObject.Configuration["Variable"] = _reportVariablesFactory.ToXml(this.SelectedVariable);
			// The value is validated again at save time, on top of the flag set by the indexer.
			if (_isValidDataObjectValue && _validationService.ValidateValue(this.Document.FormatCulture, this.SelectedVariable.Value, this.DataObject.Type, string.Empty, string.Empty, this.Document.IsDPMDocument).IsValid)
			{
				// In DPM documents enum and member fields save the member's Value found during
				// display, not the variable text itself.
				var newValue = this.Document.IsDPMDocument && (this.DataType == DataType.Enumeration || this.DataType == DataType.QName) ? this.EnumValue : this.SelectedVariable.Value;
				// RoundingAdjustment is reset only when the stored value actually changes.
				if (this.DataObject.Value != newValue)
				{
					this.DataObject.Value = newValue;
					this.DataObject.RoundingAdjustment = 0;
				}
			}

			RequestClose?.Invoke(this, new RequestCloseEventArgs { Value = true });
		}

		public string Error => null;
		public string this[string columnName]
		{
			get
			{
				// Only AdaptorLastReadValue is checked; every other column reports no error. The
				// flag is cleared first, so an earlier success cannot outlive a later failure.
				if (columnName == nameof(AdaptorLastReadValue))
				{
					this._isValidDataObjectValue = false;

					// With nothing selected there is no error message, but the flag stays false,
					// so Save keeps the existing value.
					if (this.SelectedVariable is null)
					{
						return string.Empty;
					}
						

					if (this.Document.IsDPMDocument && (DataType == DataType.Enumeration || DataType == DataType.QName))
					{
						var enumMember = GetEnumMember(this.SelectedVariable.Value);

						// A member lacking either a Label or a Value counts as invalid.
						if (enumMember?.Label is null || enumMember.Value is null)
						{
							return "Invalid Value";
						}

						this._isValidDataObjectValue = true;
					}
					else
					{
						// Other types are checked against the data object's type and the document
						// culture, and the service's message becomes the error text.
						var validationResult = _validationService.ValidateValue(this.Document.FormatCulture, this.SelectedVariable.Value, this.DataObject.Type, string.Empty, string.Empty, this.Document.IsDPMDocument);
						if (!validationResult.IsValid)
						{
							return validationResult.ValidationMessage;
						}

						this._isValidDataObjectValue = true;
					}
				}
				
				return string.Empty;
			}
		}

		public IDocumentEditorState DocumentEditorState { get; }

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// Re-selecting a variable copies its value into AdaptorLastReadValue. That setter
			// raises its own change, so bindings re-query the indexer and validation runs again.
			if (e.PropertyName == nameof(SelectedVariable))
			{
				if (SelectedVariable != null)
				{
					AdaptorLastReadValue = SelectedVariable.Value;
				}
			}
			else if (e.PropertyName == nameof(DataObject))
			{
				// Save writes this same key, so a reopened dialog shows the variable saved before.
				var variableXml = this.DataObject.Configuration["Variable"];
				var reportVariables = _reportVariableService.GetReportVariables(false);
				// Without stored XML the first flat variable is chosen. Otherwise the factory
				// resolves the XML against that list and can return null for an unknown type.
				SelectedVariable = string.IsNullOrWhiteSpace(variableXml)
					? reportVariables.FirstOrDefault()
					: _reportVariablesFactory.FromXml(variableXml, reportVariables);
			}
			// The base notification is raised only after SelectedVariable and AdaptorLastReadValue
			// have been updated.
			base.OnPropertyChanged(e);
		}

		public bool CanShowDialog()
		{
			return true;
		}

		public string GetNoSingleEditAvailableMessage()
		{
			return string.Empty;
		}

		internal void Initialise()
		{
			// The hierarchy holds both groups and variables, hence the object element type.
			this.ReportVariables = new ObservableCollection<object>(_reportVariableService.GetReportVariablesHierarchy(false));
			if (ReportVariables.Any() && SelectedVariable == null)
			{
				// Runs only when DataObject has not already chosen a variable, and the cast
				// requires the first hierarchy item to be a ReportVariable.
				SelectedVariable = (ReportVariable)ReportVariables.First();
			}
			OnPropertyChanged(nameof(ReportVariables));
			// Raising SelectedVariable again goes through the override, which reapplies its value
			// to AdaptorLastReadValue and so refreshes validation.
			OnPropertyChanged(nameof(SelectedVariable));
		}

		/// <summary>
		/// Subscribed only to the currently selected variable, through the SelectedVariable setter.
		/// </summary>
		private void _selectedVariable_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(IReportVariable.Value))
			{
				// force this property to be reevaluated because some report variables change errors depending on their values
				OnPropertyChanged(nameof(SelectedVariable));
			}
		}
	}
}
