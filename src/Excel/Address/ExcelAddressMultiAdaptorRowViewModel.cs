/*
 * Backs one row of a multi-cell Excel address grid, linking one data object to an Excel
 * connection, sheet and cell, and showing the last value read from there next to the source value.
 * The connection ID, sheet name and cell address live in the data object's Configuration
 * dictionary rather than in fields. Changing any of them resets the adaptor status to Unvalidated
 * and asks the parent to mark the document dirty. Displayed values are formatted by the data
 * service with the parent document's format culture. Every change notification is raised through
 * the Dispatcher.
 */
using EnsureThat;
using CommonServiceLocator;
using Unity;
using Prism.Events;
using Common;
using Common.Enums;
using Common.Interfaces;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Excel.Properties;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Excel.Address
{
	public class ExcelAddressMultiAdaptorRowViewModel : ViewModel, IProcessableRow
	{
		#region Private Members
		/// <summary>
		/// Supplies the document, the connection list and the dirty-document event. It is stored
		/// without a null check, but most members dereference it.
		/// </summary>
		private readonly ExcelAddressMultiAdaptorConfigurationViewModel _parent;
		private readonly IDataService _dataService;

		private string _elementName;
		/// <summary>
		/// Reads Anchor.Id directly, so Anchor must be set before this is read.
		/// </summary>
		public string AnchorId { get { return Anchor.Id; } }
		private DataType _dataType;
		private string _taxonomyId;
		private string _containerName;

		private IGenericDataObject _dataObject;
		private ExcelDataConnection _connection;
		/// <summary>
		/// For DPM documents with Enumeration or QName types, this value is shown instead of
		/// LastReadValue.
		/// </summary>
		private string _lastReadEnumValue;

		/// <summary>
		/// These flags are set from outside the row. Of the four, only LastReadValueValid is read
		/// here, by LastReadValueFormatted.
		/// </summary>
		private bool _sheetNameValid = false;
		private bool _cellRefValid = false;
		private bool _lastReadValueValid = false;
		private bool _connectionValid = false;
		#endregion
		#region Properties
		public string ElementName
		{
			get { return _elementName; }
			set
			{
				_elementName = value;
				OnPropertyChanged("ElementName");
			}
		}

		public DataType DataType
		{
			get { return _dataType; }
			set
			{
				_dataType = value;
				OnPropertyChanged("DataType");
			}
		}

		public string TaxonomyId
		{
			get { return _taxonomyId; }
			set
			{
				_taxonomyId = value;
				OnPropertyChanged("TaxonomyId");
			}
		}

		public string ContainerName
		{
			get { return _containerName; }
			set
			{
				_containerName = value;
				OnPropertyChanged("ContainerName");
			}
		}

		public IGenericDataObject DataObject
		{
			get { return _dataObject; }
			set
			{
				_dataObject = value;
				if (_dataObject != null)
				{
					// PropertyChangedEventManager holds the object weakly and filters by property
					// name. Only changes to Value and AdaptorLastReadValue reach these handlers.
					PropertyChangedEventManager.AddHandler(_dataObject, DataObjectValueChanged, "Value");
					PropertyChangedEventManager.AddHandler(_dataObject, DataObjectAdaptorLastReadValueChanged, "AdaptorLastReadValue");
				}
				OnPropertyChanged("DataObject");
			}
		}

		public ITagAnchor Anchor { get; set; }
		public string AnchorIndex { get; set; }

		public string TablePosition { get; set; }
		/// <summary>
		/// With no parent, or in a DPM document, the table position is shown. Otherwise the text is
		/// the localized label, a space and AnchorIndex; for example, an index of "3" gives
		/// "&lt;label&gt; 3".
		/// </summary>
		public string Position
		{
			get
			{
				// For table taggings
				if (_parent == null || _parent.Document.IsDPMDocument)
				{
					return TablePosition;
				}
				return String.Format("{0} {1}", Resources.ExcelAddressMultiAdaptorRowViewModelPositonLabel, AnchorIndex);
			}
		}

		public string ConnectionId
		{
			get
			{
				// Configuration-backed, so DataObject must be assigned before this is read or
				// written.
				return DataObject.Configuration["ConnectionId"];
			}
			set
			{
				// A changed connection invalidates the last read, so the status goes back to
				// Unvalidated and the document is marked dirty. Setting the same value again
				// leaves both the status and the dirty flag untouched.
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
				// Get the connection by the unique connection ID from
				// the adaptor configuration
				if (!string.IsNullOrEmpty(ConnectionId))
				{
					// The connection is looked up again on every read while an ID is set, and an
					// unknown ID caches null. With an empty ID, whatever was cached before is
					// returned.
					_connection = Connections.Where(conn => conn.UniqueId == ConnectionId).FirstOrDefault();
				}
				// Return the connection found. This could be null if no connection was
				// selected or configured
				return _connection;
			}
			set
			{
				_connection = value;
				// Goes through the ConnectionId setter, so the status reset and the dirty flag
				// apply here too.
				ConnectionId = value.UniqueId;
				OnPropertyChanged("Connection");
			}
		}

		public ObservableCollection<ExcelDataConnection> Connections
		{
			// A new collection is built from the parent on every read, so each refresh of a
			// binding gets a fresh list.
			get { return new ObservableCollection<ExcelDataConnection>(_parent.GetConnections()); }
		}

		public string SheetName
		{
			get
			{
				return DataObject.Configuration["SheetName"];
			}
			set
			{
				// Same rule as ConnectionId: a real change resets the status and dirties the
				// document, while an equal value changes nothing.
				if (DataObject.Configuration["SheetName"] != value)
				{
					Status = DataAdaptorStatus.Unvalidated;
					_parent.RaiseSetIsDirtyDocumentEvent();
				}
				DataObject.Configuration["SheetName"] = value;
				OnPropertyChanged("SheetName");
			}
		}

		public string CellAddress
		{
			get
			{
				return DataObject.Configuration["CellAddress"];
			}
			set
			{
				if (DataObject.Configuration["CellAddress"] != value)
				{
					Status = DataAdaptorStatus.Unvalidated;
					_parent.RaiseSetIsDirtyDocumentEvent();
				}
				DataObject.Configuration["CellAddress"] = value;
				OnPropertyChanged("CellAddress");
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

		public string LastReadValue
		{
			get { return DataObject.AdaptorLastReadValue; }
			set
			{
				// Without a DataObject the value is dropped, but both notifications are still
				// raised.
				if (DataObject != null)
				{
					DataObject.AdaptorLastReadValue = value;
				}
				OnPropertyChanged("LastReadValue");
				// The formatted text is derived from this value, so bindings to it must refresh as
				// well.
				OnPropertyChanged(() => LastReadValueFormatted);
			}
		}

		public string LastReadValueFormatted
		{
			get
			{
				// Once the last read is marked valid, it is formatted for the document culture.
				// Before that, the raw text is shown. Either way, DPM Enumeration or QName rows
				// use LastReadEnumValue.
				if (LastReadValueValid)
				{

					if (_parent.Document.IsDPMDocument && (DataType == DataType.Enumeration || DataType == DataType.QName))
					{
						return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture,
						   DataObject.Type, LastReadEnumValue);
					}
					return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture,
						DataObject.Type, LastReadValue);
				}
				return _parent.Document.IsDPMDocument && (DataType == DataType.Enumeration || DataType == DataType.QName) ? LastReadEnumValue : LastReadValue;
			}
		}

		public string SourceValue
		{
			get
			{
				// For DPM Enumeration or QName rows, the data object's formatted display value is
				// shown instead of its raw Value.
				if (_parent.Document.IsDPMDocument && (DataType == DataType.Enumeration || DataType == DataType.QName))
				{

					return _dataService.GetFormatCultureBasedValue(
								_parent.Document.FormatCulture,
								DataObject.Type,
								DataObject.FormattedDisplayValue);
				}
				return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture,
					DataObject.Type, DataObject.Value);
			}
		}

		public DataAdaptorStatus Status
		{
			get
			{
				// The status is stored on the data object. Without one, it reads as Unvalidated,
				// and a set only raises the notification.
				if (DataObject != null)
				{
					return DataObject.AdaptorStatus;
				}
				return DataAdaptorStatus.Unvalidated;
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

		public bool SheetNameValid
		{
			get { return _sheetNameValid; }
			set
			{
				_sheetNameValid = value;
				OnPropertyChanged("SheetNameValid");
			}
		}

		public bool CellAddressValid
		{
			get { return _cellRefValid; }
			set
			{
				_cellRefValid = value;
				OnPropertyChanged("CellAddressValid");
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
		#endregion
		#region Constructor
		public ExcelAddressMultiAdaptorRowViewModel(ExcelAddressMultiAdaptorConfigurationViewModel parent)
		{
			// Dependencies come from the Unity container held by the service locator.
			var unityContainer = ServiceLocator.Current.GetInstance<IUnityContainer>();
			_parent = parent;
			var validationService = unityContainer.Resolve<IValidationService>();
			_dataService = unityContainer.Resolve<IDataService>();

			// Status of the binding 
			Status = DataAdaptorStatus.Unvalidated;
		}
		#endregion
		#region Overrides
		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// Invoke runs synchronously on the UI thread, so notifications raised from other
			// threads reach bindings there. The calling thread waits until they finish.
			Dispatcher.Invoke(new Action(() =>
			{
				base.OnPropertyChanged(e);

				// A new container can change which connection, sheet and cell apply, so these
				// dependent properties are re-raised. Each one passes through this override again
				// and runs directly, because it is already on the dispatcher thread.
				if (e.PropertyName == "ContainerName")
				{
					OnPropertyChanged(() => ConnectionId);
					OnPropertyChanged(() => Connections);
					OnPropertyChanged(() => Connection);
					OnPropertyChanged(() => SheetName);
					OnPropertyChanged(() => CellAddress);
				}
			}));
		}
		#endregion
		#region Event Handlers

		void DataObjectValueChanged(object sender, PropertyChangedEventArgs e)
		{
			// SourceValue is computed from the data object's Value, so its bindings refresh here.
			OnPropertyChanged(() => SourceValue);
		}

		void DataObjectAdaptorLastReadValueChanged(object sender, PropertyChangedEventArgs e)
		{
			// LastReadValueFormatted reads AdaptorLastReadValue, so a read made directly on the
			// data object still updates the display.
			OnPropertyChanged(() => LastReadValueFormatted);
		}

		#endregion
	}
}
