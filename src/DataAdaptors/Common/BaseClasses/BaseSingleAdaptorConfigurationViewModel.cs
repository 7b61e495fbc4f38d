/*
 * Base for a dialog view model that binds one document data object to a data adaptor connection of
 * a single connection type. The constructor checks its services, takes the current document,
 * builds the Save, Cancel and Add-connection commands, and fills Connections with the document's
 * connections of ConnectionType. Assigning DataObject reads the stored ConnectionId to pick
 * SelectedConnection, and every selection change starts validation. Derived classes supply the
 * title, labels, save logic and per-property validation messages, and they close the dialog
 * through RaiseRequestClose.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using EnsureThat.Extensions;
using Kent.Boogaart.HelperTrinity.Extensions;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;

namespace DataAdaptors.Common.BaseClasses
{
    public abstract class BaseSingleAdaptorConfigurationViewModel : ValidatableViewModel, ISingleDataAdaptorConfigurationViewModel
    {
        protected readonly IDataService DataService;
        protected readonly IValidationService ValidationService;

        protected abstract string ConnectionType { get; }
        protected abstract string GetAdaptorType();

        public ObservableCollection<IGenericDataConnection> Connections { get; }
            = new ObservableCollection<IGenericDataConnection>();

        protected BaseSingleAdaptorConfigurationViewModel(
            IDocumentEditorState documentEditorState,
            IDataService dataService,
            IValidationService validationService,
            ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            DocumentEditorState = documentEditorState;
            DataService = dataService;
            ValidationService = validationService;
            Document = currentDocumentService.CurrentDocument;

            CancelCommand = new DelegateCommand(ExecuteCancelCommand, CanExecuteCancelCommand);
            SaveCommand = new DelegateCommand(ExecuteSaveCommand, CanExecuteSaveCommand);
            AddNewConnectionCommand = new DelegateCommand(ExecuteAddNewConnectionCommand);

            // InitializeMembers reads the abstract ConnectionType while the base constructor is
            // still running, so a derived override must not depend on state set in the derived
            // constructor body.
            InitializeMembers();
        }

        private void InitializeMembers()
        {
            Connections.AddRange(DataService.GetAvailableConnections(Document, ConnectionType));
        }

        public IDocumentEditorState DocumentEditorState { get; }
        public bool IsConnectionValid { get; protected set; }
        public bool IsDataAdaptorFetchedValueValid { get; protected set; }

        private IGenericDataConnection _selectedConnection;

        public IGenericDataConnection SelectedConnection
        {
            get { return _selectedConnection; }
            set
            {
                // A null value leaves the previous selection in place and only marks the
                // connection invalid; validation runs in either case.
                if (value != null)
                {
                    _selectedConnection = value;
                    OnPropertyChanged(nameof(SelectedConnection));
                }
                else
                {
                    IsConnectionValid = false;
                }
                ValidateAsync(nameof(SelectedConnection));
            }
        }

        private string _dataAdaptorFetchedValue;

        public string DataAdaptorFetchedValue
        {
            get { return _dataAdaptorFetchedValue; }
            set
            {
                // The fetched value is stored only once a data object is assigned. Both
                // notifications are raised regardless, so the formatted value is recomputed even
                // when the assignment was ignored.
                if (DataObject != null)
                {
                    _dataAdaptorFetchedValue = value;
                }
                OnPropertyChanged(nameof(DataAdaptorFetchedValue));
                OnPropertyChanged(nameof(DataAdaptorFetchedValueFormatted));
                
            }
        }

        private string _dataAdaptorFetchedEnumValue;

        public string DataAdaptorFetchedEnumValue
        {
            get { return _dataAdaptorFetchedEnumValue; }
            set
            {
                _dataAdaptorFetchedEnumValue = value;
                OnPropertyChanged(nameof(DataAdaptorFetchedEnumValue));
            }
        }

        public string DataAdaptorFetchedValueFormatted
        {
            get
            {
                // A valid fetch is formatted for the document's culture. DPM documents with an
                // Enumeration or QName type format the underlying enum value; all other cases
                // format the fetched value. Formatting reads DataObject.Type, so a data object
                // must be assigned.
                if (IsDataAdaptorFetchedValueValid)
                {
                    if (Document.IsDPMDocument)
                    {
                        if (DataType == DataType.Enumeration || DataType == DataType.QName)
                        {
                            // In case it is Enum DP, we have to use the underlying enum value instead of displayValue (value - Label)
                            return DataService.GetFormatCultureBasedValue(Document.FormatCulture, DataObject.Type, DataAdaptorFetchedEnumValue);
                        }
                    }

                    return DataService.GetFormatCultureBasedValue(Document.FormatCulture, DataObject.Type, DataAdaptorFetchedValue);
                }

                // An invalid fetch is shown unformatted, choosing between the enum value and the
                // plain value by the same DPM and type rule.
                return Document.IsDPMDocument && (DataType == DataType.Enumeration || DataType == DataType.QName)
                    ? DataAdaptorFetchedEnumValue
                    : DataAdaptorFetchedValue;
            }
        }

        public string AnchorId { get; set; }
        public bool IsNew { get; set; }
        public IRatDocument Document { get; set;}

        private DataType _dataType;

        public DataType DataType
        {
            get { return _dataType; }
            set
            {
                _dataType = value;
                OnPropertyChanged(nameof(DataType));
            }
        }

        private string _taxonomyId;
        public string TaxonomyId
        {
            get { return _taxonomyId; }
            set
            {
                _taxonomyId = value;
                OnPropertyChanged(nameof(TaxonomyId));
            }
        }
        private string _elementName;
        public string ElementName
        {
            get { return _elementName; }
            set
            {
                _elementName = value;
                OnPropertyChanged(nameof(ElementName));
            }
        }
        private IGenericDataObject _dataObject;
        public IGenericDataObject DataObject
        {
            get { return _dataObject; }
            set
            {
                _dataObject = value;
                // The value must be non-null, because the lookup reads its adaptor type and
                // configuration. It immediately resolves the initial connection, which sets
                // SelectedConnection and triggers validation before DataObject's own change
                // notification.
                GetAndSetInitialValue();
                OnPropertyChanged(nameof(DataObject));
            }
        }
        private string _anchorName;
        public string AnchorName
        {
            get { return _anchorName; }
            set
            {
                _anchorName = value;
                OnPropertyChanged(nameof(AnchorName));
                // DataObjectLabel is announced as well, so a derived label built from AnchorName
                // refreshes with it.
                OnPropertyChanged(nameof(DataObjectLabel));
            }
        }

        /// <summary>
        /// This is off by default, and the setter ignores writes unless overridden.
        /// </summary>
        public virtual bool IsCheckedAutoApplyParameter
        {
            get { return false; }
            set { }
        }

        public virtual bool CanAutoApplyParameter
        {
            get { return false; }
        }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand AddNewConnectionCommand { get; }

        public event EventHandler<RequestCloseEventArgs> RequestClose;
        public event EventHandler<EventArgs> OpenConnectionsDialog;

        public abstract bool CanShowDialog();
        public abstract string GetNoSingleEditAvailableMessage();

        public abstract string Title { get; }
        public abstract string DataObjectLabel { get; }

        public string LastValidValue
        {
            get
            {
                // Unlike the formatted fetched value, the enum case here formats the data object's
                // display value rather than its raw value. Both branches need Document and
                // DataObject to be set.
                if (Document.IsDPMDocument && (DataType == DataType.Enumeration || DataType == DataType.QName))
                {
                    return DataService.GetFormatCultureBasedValue(Document.FormatCulture, DataObject.Type, DataObject.FormattedDisplayValue);
                }

                return DataService.GetFormatCultureBasedValue(Document.FormatCulture, DataObject.Type, DataObject.Value);
            }
        }

        protected void RaiseRequestClose(bool value)
        {
            RequestClose.Raise(this, new RequestCloseEventArgs { Value = value });
        }

        protected virtual void GetAndSetInitialValue()
        {
            string connectionId;
            // The stored connection is used only when the data object already belongs to this
            // adaptor type and its configuration holds a non-empty ConnectionId; otherwise no
            // connection is selected.
            if (DataObject.AdaptorType == GetAdaptorType()
                && DataObject.Configuration.TryGetValue("ConnectionId", out connectionId)
                && !string.IsNullOrEmpty(connectionId))
            {
                // Example: with three connections and no id match, the first connection is chosen;
                // with one connection and no match, the fallback is null. Single throws if two
                // connections share the stored id.
                SelectedConnection = Connections
                    .Where(conn => conn.UniqueId == connectionId)
                    .DefaultIfEmpty(Connections.Count > 1 ? Connections[0] : null)
                    .Single();
            }
            else
            {
                // Through the setter, this keeps any earlier selection and marks the connection
                // invalid.
                SelectedConnection = null;
            }
        }

        private bool CanExecuteCancelCommand(object parameter)
        {
            return true;
        }

        private void ExecuteCancelCommand(object parameter)
        {
            RaiseRequestClose(false);
        }

        protected abstract void ExecuteSaveCommand(object parameter);

        protected virtual bool CanExecuteSaveCommand(object _)
        {
            // With no document, or no tag anchor for AnchorId, saving is allowed. Only a tagged
            // anchor ties saving to whether the current segment is editable.
            var tag = Document?.TagAnchors.TryFind(AnchorId);
            if (tag != null)
            {
                return DocumentEditorState.IsCurrentSegmentEditable;
            }
            return true;
        }

        private void ExecuteAddNewConnectionCommand(object obj)
        {
            // The save command runs first, and only then is the connections dialog requested.
            SaveCommand.Execute(null);
            OpenConnectionsDialog.Raise(this, new EventArgs());
        }

        public string Error
        {
            // The object-level error is always null; per-property messages come from the derived
            // indexer.
            get { return null; }
        }

        public abstract string this[string columnName] { get; }
    }
}
