/*
 * Exposes one data object's workbook lookup settings to a grid: connection, sheet, row and column
 * lookup text, and lookup row and column, plus the source and last read values for display.
 * Setters compare the incoming value with the stored configuration string; on a change they set
 * Status to Unvalidated and ask the parent to flag the document dirty. Report-variable settings
 * are kept as XML produced by the factory, and their getters also reset Status when the stored XML
 * differs from what they last saw. Every change notification runs on the dispatcher, and a change
 * to the connection, sheet or lookup row/column with exactly one selected grid row makes the
 * parent reload sheets, rows or columns. DataObject must be set before the configuration
 * properties are read, because their getters dereference it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Prism.Events;

using EnsureThat;
using Telerik.Windows.Controls;
using Common;
using Common.Interfaces;
using Common.ViewModelInfrastructure;
using Common.Helpers;
using Common.Enums;

using Services.Contracts.Data;
using Services.Contracts.ReportVariables;
using Services.Helpers;

using Data;
using Data.Enums;
using System.Collections.ObjectModel;
using Excel.Properties;

namespace Excel.Lookup
{
	/// <summary>
	/// One grid row binding a document data object to a workbook lookup. Its settings live as
	/// strings in DataObject.Configuration, so every edit that changes a value marks the status
	/// Unvalidated and the document dirty.
	/// </summary>
	public class ExcelLookupMultiAdaptorRowViewModel : ViewModel, IProcessableRow, ICanMultiEditProperty
	{
		#region Private Fields

		/// <summary>
		/// The parent supplies connections, report variables, document settings, the grid selection
		/// and the dirty-document event.
		/// </summary>
		private readonly ExcelLookupMultiAdaptorConfigurationViewModel _parent;
		private readonly IDataService _dataService;
		private readonly IReportVariablesFactory _reportVariablesFactory;

		private string _containerName;
		private string _elementName;
		private DataType _dataType;
		private string _taxonomyId;
		private IGenericDataObject _dataObject;

		/// <summary>
		/// Cached connection; the Connection getter replaces it from Connections whenever
		/// ConnectionId is non-empty, and otherwise returns the last value set.
		/// </summary>
		private ExcelDataConnection _connection;
		/// <summary>
		/// These hold the raw configuration string that the matching getter last saw, so the getter
		/// can detect Configuration edits made elsewhere and reset Status.
		/// </summary>
		private string _lastReadSheetName;
		private string _lastReadEnumValue;
		private string _lastReadRowLookupText;
		private string _lastReadColumnLookupText;

		/// <summary>
		/// Validation flags are only stored and notified in this class; their values come from
		/// outside and drive the error cell styles.
		/// </summary>
		private bool _sheetNameValid;
		private bool _numericColumnLookUpTextValid;
		private bool _numericRowLookUpTextValid;
		private bool _numericColumnLookupRowValid;
		private bool _numericRowLookupColumnValid;
		private bool _lastReadValueValid;
		private bool _connectionValid;
		/// <summary>
		/// Built once per type, so every row shares the same list of column names.
		/// </summary>
		private static readonly IList<string> _numericColumns = GetNumericColumns();
		private ObservableCollection<Object> _sheets;
		#endregion

		#region Public Properties

		public bool SuspendAnchorEvents { get; set; }

		public string AnchorId { get { return Anchor.Id; } }

		public string ContainerName { get { return _containerName; } set { _containerName = value; OnPropertyChanged("ContainerName"); } }

		public string ElementName { get { return _elementName; } set { _elementName = value; OnPropertyChanged("ElementName"); } }

		public DataType DataType { get { return _dataType; } set { _dataType = value; OnPropertyChanged("DataType"); } }

		public string TaxonomyId { get { return _taxonomyId; } set { _taxonomyId = value; OnPropertyChanged("TaxonomyId"); } }

		public IGenericDataObject DataObject
		{
			get { return _dataObject; }
			set
			{
				_dataObject = value;

				if (_dataObject != null)
				{
					// PropertyChangedEventManager subscribes weakly, so the data object does not
					// keep this row alive.
					PropertyChangedEventManager.AddHandler(_dataObject, OnDataObjectValueChanged, "Value");
					PropertyChangedEventManager.AddHandler(_dataObject, OnDataObjectAdaptorLastReadValueChanged, "AdaptorLastReadValue");
				}

				OnPropertyChanged("DataObject");
			}
		}

		public ITagAnchor Anchor { get; set; }

		public string AnchorIndex { get; set; }

		public string TablePosition { get; set; }

		public string Position
		{
			get
			{
				string val = string.Empty;

				// Non-DPM documents show the label followed by AnchorIndex; DPM documents, or a
				// null parent, fall back to TablePosition.
				if (_parent != null && !_parent.Document.IsDPMDocument)
				{
					val = string.Format("{0} {1}", Resources.ExcelLookupMultiAdaptorRowViewModelPositionLabel, AnchorIndex);
				}
				else
				{
					val = TablePosition;
				}

				return val;
			}
		}

		#region Excel Specific Configuration Properties

		public string ConnectionId
		{
			get { return DataObject.Configuration["ConnectionId"]; }
			set
			{
				// An identical value leaves Status and the dirty flag untouched, but the value is
				// still written and notified.
				if (DataObject.Configuration["ConnectionId"] != value)
				{
					Status = DataAdaptorStatus.Unvalidated;
					_parent.RaiseSetIsDirtyDocumentEvent();
				}

				DataObject.Configuration["ConnectionId"] = value;
				OnPropertyChanged("ConnectionId");
			}
		}

		public ExcelDataConnection Connection
		{
			get
			{
				if (!string.IsNullOrEmpty(ConnectionId))
				{
					// The match is on UniqueId; if no connection matches, FirstOrDefault yields
					// null, and that null overwrites the cached connection.
					_connection = Connections.Where(conn => conn.UniqueId == ConnectionId).FirstOrDefault();
				}

				return _connection;
			}

			set
			{
				_connection = value;
				// Value must not be null, because UniqueId is read from it; going through
				// ConnectionId applies the Unvalidated and dirty rules.
				ConnectionId = value.UniqueId;
				OnPropertyChanged("Connection");
			}
		}

		public ObservableCollection<ExcelDataConnection> Connections
		{
			get
			{
				// A new collection is built from the parent's list on every read, so each
				// notification hands bindings a fresh list.
				return new ObservableCollection<ExcelDataConnection>(_parent.GetConnections());
			}
		}

		public IReportVariable SheetName
		{
			get
			{
				// The getter has a side effect: on the first read, _lastReadSheetName is null, so
				// any stored sheet XML differs from it and Status becomes Unvalidated.
				if (_lastReadSheetName != DataObject.Configuration["SheetName"])
				{
					Status = DataAdaptorStatus.Unvalidated;
					_lastReadSheetName = DataObject.Configuration["SheetName"];
				}
				return CreateReportVariableBasedOnConfigurationPropertyValue("SheetName");
			}
			set
			{
				// Null from the factory counts as different from any value that is not null.
				if (!object.Equals(CreateReportVariableBasedOnConfigurationPropertyValue("SheetName"), value))
				{
					Status = DataAdaptorStatus.Unvalidated;
					_parent.RaiseSetIsDirtyDocumentEvent();
				}

				// The chained assignment stores the XML and also records it as last seen, so the
				// next getter read does not reset Status again.
				_lastReadSheetName = DataObject.Configuration["SheetName"] = _reportVariablesFactory.ToXml(value);
				OnPropertyChanged("SheetName");
			}
		}

		#region Hidden

		public string LastReadValue
		{
			// Unlike the setter, the getter does not check DataObject for null.
			get { return DataObject.AdaptorLastReadValue; }
			set
			{
				if (DataObject != null)
				{
					DataObject.AdaptorLastReadValue = value;
				}

				OnPropertyChanged("LastReadValue");
				OnPropertyChanged("LastReadValueFormatted");
			}
		}

		public string LastReadValueFormatted
		{
			get
			{
				// A valid value is formatted with the document's culture. A DPM document with an
				// AbsolutePercent or Enumeration type shows LastReadEnumValue instead, and both
				// the valid and the invalid branches make the same choice.
				if (LastReadValueValid)
				{
					if (_parent.Document.IsDPMDocument)
					{
						if (DataType == DataType.AbsolutePercent || DataType == DataType.Enumeration)
						{
							return (_dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadEnumValue));
						}
					}
					return (_dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadValue));
				}
				// An invalid read is returned raw, without culture formatting.
				string val = string.Empty;
				if (_parent.Document.IsDPMDocument && (DataType == DataType.AbsolutePercent || DataType == DataType.Enumeration))
				{
					val = LastReadEnumValue;
				}
				else
				{
					val = LastReadValue;
				}

				return val;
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

		public string SourceValue
		{
			get
			{
				// Percent and enumeration types format FormattedDisplayValue, while all other
				// types format the raw Value.
				if (DataType == DataType.AbsolutePercent || DataType == DataType.Enumeration)
				{
					return (_dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.FormattedDisplayValue));
				}

				return (_dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.Value));
			}
		}
		#endregion

		public DataAdaptorStatus Status
		{
			// Status lives on the data object; without one, reads report Unvalidated and writes
			// only raise the notification.
			get { return DataObject != null ? DataObject.AdaptorStatus : DataAdaptorStatus.Unvalidated; }
			set
			{
				if (DataObject != null)
				{
					DataObject.AdaptorStatus = value;
				}

				OnPropertyChanged("Status");
			}
		}
		public string NumericRowLookupColumn
		{
			get
			{
				int col;
				// Configuration stores the column as a number, and the getter converts it to a
				// name with ExcelHelper.GetExcelColumnName.
				if (int.TryParse(DataObject.Configuration["RowLookupColumn"], out col))
				{
					return ExcelHelper.GetExcelColumnName(col);
				}

				// A missing or unparsable number is replaced by "1" in Configuration without
				// marking the row Unvalidated, so reading can change the stored settings.
				DataObject.Configuration["RowLookupColumn"] = "1";
				return ExcelHelper.GetExcelColumnName(1);
			}
			set
			{
				// The incoming value is a column name, but it is compared with the stored number
				// string before GetExcelColumnNumber converts it for storage.
				if (DataObject.Configuration["RowLookupColumn"] != value)
				{
					Status = DataAdaptorStatus.Unvalidated;
					_parent.RaiseSetIsDirtyDocumentEvent();
				}

				DataObject.Configuration["RowLookupColumn"] = (ExcelHelper.GetExcelColumnNumber(value).ToString());
				OnPropertyChanged("NumericRowLookupColumn");
			}
		}
		public int NumericColumnLookupRow
		{
			get
			{
				int val;
				// A missing or unparsable row reads as 0, and unlike NumericRowLookupColumn
				// nothing is written back.
				if (!int.TryParse(DataObject.Configuration["ColumnLookupRow"], out val))
				{
					return 0;
				}
				return val;
			}
			set
			{
				// The comparison uses the int's string form, so setting 5 when "5" is stored
				// counts as unchanged.
				if (DataObject.Configuration["ColumnLookupRow"] != value.ToString())
				{
					Status = DataAdaptorStatus.Unvalidated;
					_parent.RaiseSetIsDirtyDocumentEvent();
				}

				DataObject.Configuration["ColumnLookupRow"] = (value.ToString());
				OnPropertyChanged("NumericColumnLookupRow");
			}
		}

		public IReportVariable RowLookupText
		{
			get
			{
				// This follows the same pattern as SheetName: an outside change to the stored XML
				// resets Status on the next read.
				if (_lastReadRowLookupText != DataObject.Configuration["RowLookupText"])
				{
					Status = DataAdaptorStatus.Unvalidated;
					_lastReadRowLookupText = DataObject.Configuration["RowLookupText"];
				}
				return CreateReportVariableBasedOnConfigurationPropertyValue("RowLookupText");
			}
			set
			{
				if (!object.Equals(CreateReportVariableBasedOnConfigurationPropertyValue("RowLookupText"), value))
				{
					Status = DataAdaptorStatus.Unvalidated;
					_parent.RaiseSetIsDirtyDocumentEvent();
				}

				// Recording the XML as last seen keeps the getter from resetting Status right
				// after this write.
				_lastReadRowLookupText = DataObject.Configuration["RowLookupText"] = _reportVariablesFactory.ToXml(value);
				OnPropertyChanged("RowLookupText");
			}
		}
		public IReportVariable ColumnLookupText
		{
			get
			{
				// An outside edit to the stored column lookup XML resets Status on the next read.
				if (_lastReadColumnLookupText != DataObject.Configuration["ColumnLookupText"])
				{
					Status = DataAdaptorStatus.Unvalidated;
					_lastReadColumnLookupText = DataObject.Configuration["ColumnLookupText"];
				}
				return CreateReportVariableBasedOnConfigurationPropertyValue("ColumnLookupText");
			}
			set
			{
				if (!object.Equals(CreateReportVariableBasedOnConfigurationPropertyValue("ColumnLookupText"), value))
				{
					Status = DataAdaptorStatus.Unvalidated;
					_parent.RaiseSetIsDirtyDocumentEvent();
				}

				// The value is stored and recorded as last seen in one step, as with
				// RowLookupText.
				_lastReadColumnLookupText = DataObject.Configuration["ColumnLookupText"] = _reportVariablesFactory.ToXml(value);
				OnPropertyChanged("ColumnLookupText");
			}
		}
		public bool SheetNameValid
		{
			get { return _sheetNameValid; }
			set
			{
				_sheetNameValid = value;
				OnPropertyChanged("SheetNameValid");
			}
		}
		public bool NumericColumnLookUpTextValid
		{
			get { return _numericColumnLookUpTextValid; }
			set
			{
				_numericColumnLookUpTextValid = value;
				OnPropertyChanged("NumericColumnLookUpTextValid");
			}
		}
		public bool NumericRowLookUpTextValid
		{
			get { return _numericRowLookUpTextValid; }
			set
			{
				_numericRowLookUpTextValid = value;
				OnPropertyChanged("NumericRowLookUpTextValid");
			}
		}
		public bool NumericColumnLookupRowValid
		{
			get { return _numericColumnLookupRowValid; }
			set
			{
				_numericColumnLookupRowValid = value;
				OnPropertyChanged("NumericColumnLookupRowValid");
			}
		}
		public bool NumericRowLookupColumnValid
		{
			get { return _numericRowLookupColumnValid; }
			set
			{
				_numericRowLookupColumnValid = value;
				OnPropertyChanged("NumericRowLookupColumnValid");
			}
		}
		public bool LastReadValueValid
		{
			get { return _lastReadValueValid; }
			set
			{
				_lastReadValueValid = value;
				OnPropertyChanged("LastReadValueValid");
			}
		}
		public bool ConnectionValid
		{
			get { return _connectionValid; }
			set
			{
				_connectionValid = value;
				OnPropertyChanged("ConnectionValid");
			}
		}
		public ObservableCollection<Object> Sheets
		{
			get { return _sheets; }
			set
			{
				_sheets = value; OnPropertyChanged("Sheets");
			}
		}

		/// <summary>
		/// Columns and Rows raise no change notification, so replacing either collection is not
		/// announced to bindings.
		/// </summary>
		public ObservableCollection<Object> Columns { get; set; }

		public ObservableCollection<Object> Rows { get; set; }

		public static IList<string> NumericColumns { get { return _numericColumns; } }

		#endregion
		#endregion

		public ExcelLookupMultiAdaptorRowViewModel(ExcelLookupMultiAdaptorConfigurationViewModel parent, IDataService dataService, IReportVariablesFactory reportVariablesFactory)
		{

			// Each guard throws on a null argument before any field is assigned.
			Ensure.That(parent, "parent").IsNotNull();
			Ensure.That(dataService, "dataService").IsNotNull();
			Ensure.That(reportVariablesFactory, "reportVariablesFactory").IsNotNull();

			_parent = parent;
			_dataService = dataService;
			_reportVariablesFactory = reportVariablesFactory;

			// DataObject is still null at this point, so this only raises the Status notification
			// and stores nothing.
			Status = DataAdaptorStatus.Unvalidated;
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// Dispatcher.Invoke runs the handler on the UI thread and blocks the caller until it
			// finishes; the cascaded OnPropertyChanged calls below re-enter this method.
			Dispatcher.Invoke(() =>
			{
				base.OnPropertyChanged(e);

				switch (e.PropertyName)
				{
					// A ContainerName change re-announces every configuration-backed property.
					// Bindings then re-read them, and the report-variable getters may reset Status
					// as they do.
					case "ContainerName":
						{
							OnPropertyChanged("ConnectionId");
							OnPropertyChanged("Connections");
							OnPropertyChanged("Connection");
							OnPropertyChanged("SheetName");
							OnPropertyChanged("NumericColumnLookupRow");
							OnPropertyChanged("ColumnLookupText");
							OnPropertyChanged("NumericRowLookupColumn");
							OnPropertyChanged("RowLookupText");
							break;
						}
					case "NumericColumnLookupRow":
					case "NumericRowLookupColumn":
					case "Connection":
					case "SheetName":
						{
							// Only a single selected row triggers a reload here; with no rows or
							// several rows selected, this path reloads nothing.
							if (_parent.Grid != null && _parent.Grid.SelectedItems != null && _parent.Grid.SelectedItems.Count == 1)
							{
								this.PostMultiEditProcessing(e.PropertyName, new List<object> { this });
							}
							break;
						}
				}
			});

		}

		// Internal helper method to raise the OnPropertyChanged event
		// This is available so we have the ability to call OnPropertyChanged for other Models from a ViewModel, most specifically
		// the Row model from the RowViewModel.
		internal void OnPropertyChangedd(string propertyName)
		{
			// Forwards to the override, so a notification raised from elsewhere in the assembly
			// still goes through the dispatcher and its cascades.
			OnPropertyChanged(propertyName);
		}

		/// <summary>
		/// Code to be executed after there is a change in the Grid and after all selected rows have already been updated.
		/// </summary>
		public void PostMultiEditProcessing(string bindingPath, IEnumerable<object> selectedItems)
		{
			// Each matched path passes every selected row to PopulateReadInValues with its own
			// LookUpType. For example, "Connection" requests sheets, rows and columns, while
			// "SheetName" requests both rows and columns. A path that matches none of the names
			// does nothing.
			if (bindingPath.Contains("SheetName"))
			{
				// Cast throws if any selected item is not a row of this type.
				List<ExcelLookupMultiAdaptorRowViewModel> items = selectedItems.Cast<ExcelLookupMultiAdaptorRowViewModel>().ToList();
				this._parent.PopulateReadInValues(items, ExcelLookupMultiAdaptorConfigurationViewModel.LookUpType.BothRowAndColumns);

			}
			else if (bindingPath.Contains("Connection"))
			{
				List<ExcelLookupMultiAdaptorRowViewModel> items = selectedItems.Cast<ExcelLookupMultiAdaptorRowViewModel>().ToList();
				this._parent.PopulateReadInValues(items, ExcelLookupMultiAdaptorConfigurationViewModel.LookUpType.SheetsAndRowsAndColumns);
			}
			else if (bindingPath.Contains("NumericColumnLookupRow"))
			{
				List<ExcelLookupMultiAdaptorRowViewModel> items = selectedItems.Cast<ExcelLookupMultiAdaptorRowViewModel>().ToList();
				this._parent.PopulateReadInValues(items, ExcelLookupMultiAdaptorConfigurationViewModel.LookUpType.OnlyRow);

			}
			else if (bindingPath.Contains("NumericRowLookupColumn"))
			{
				List<ExcelLookupMultiAdaptorRowViewModel> items = selectedItems.Cast<ExcelLookupMultiAdaptorRowViewModel>().ToList();
				this._parent.PopulateReadInValues(items, ExcelLookupMultiAdaptorConfigurationViewModel.LookUpType.OnlyColumn);
			}
		}

		/// <summary>Method to provide Access (Read,Write,ReadWrite) rules for the Commands and the Properties.</summary>
		/// <returns>A Dictionary with the Key as the Name of the Command/Property and the Value as a lamda expression
		/// returning a bool to indicate if its hidden.</returns>
		public Dictionary<string, Func<bool>> PropertyAccessDescriptors()
		{
			// The empty dictionary means this row hides no command or property.
			return new Dictionary<string, Func<bool>>
			{
			};
		}

		#region Private Methods

		private static IList<string> GetNumericColumns()
		{
			// Enumerable.Range starts at 1, so with a count of 3 the list holds the names for
			// columns 1, 2 and 3.
			return Enumerable.Range(1, ExcelLookupDataAdaptorConstants.DefaultNumberOfUsedColumns).Select(ExcelHelper.GetExcelColumnName).ToList();
		}

		private void OnDataObjectValueChanged(object sender, PropertyChangedEventArgs e)
		{
			// A change to the data object's Value only affects the SourceValue display.
			OnPropertyChanged("SourceValue");
		}

		private void OnDataObjectAdaptorLastReadValueChanged(object sender, PropertyChangedEventArgs e)
		{
			// A change to AdaptorLastReadValue only refreshes the formatted display.
			OnPropertyChanged("LastReadValueFormatted");
		}

		private IReportVariable CreateReportVariableBasedOnConfigurationPropertyValue(string configurationPropertyName)
		{
			// Each call rebuilds a variable from the stored XML, resolving it against the parent's
			// report variables, so two calls return separate objects that are compared with
			// object.Equals.
			return _reportVariablesFactory.FromXml(DataObject.Configuration[configurationPropertyName], _parent.GetReportVariables(false));
		}

		#endregion
	}
}
