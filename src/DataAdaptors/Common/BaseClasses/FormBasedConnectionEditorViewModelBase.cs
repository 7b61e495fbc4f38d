/*
 * Base for connection editors that show one form at a time: a view form for the selected
 * connection, an add form or an edit form. Add, Edit and Delete are enabled only when the document
 * is editable and no edit is in progress. Adding and editing set IsInEditingMode, which stops
 * selection changes from replacing the form until SaveConnection or FinishEditing returns to the
 * view form. Deleting and saving update both the document's connection list and Connections, mark
 * changes made and call overridable hooks. Derived classes create the forms and establish
 * connections.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using Common.Commands;
using Common.Extensions;
using Data;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using DataAdaptors.Common.Properties;
using EnsureThat;
using EnsureThat.Extensions;
using GalaSoft.MvvmLight.CommandWpf;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Data;

namespace DataAdaptors.Common.BaseClasses
{
    /// <typeparam name="T"> The type of the contained connections </typeparam>
    public abstract class FormBasedConnectionEditorViewModelBase<T>
        : BaseConnectionEditorViewModel<T> where T : GenericDataConnection.GenericDataConnection
    {
        private readonly IBusyService _busyService;
        private readonly Services.Presentation.Contracts.IDocumentEditorState _documentEditorState;
        protected readonly ILoggerFacade Logger;
        private object _form;
        private T _selectedConnection;
        private readonly IDataService _dataService;
        protected readonly IMessageService MessageService;

        protected FormBasedConnectionEditorViewModelBase(IBusyService busyService, Services.Presentation.Contracts.IDocumentEditorState documentEditorState, ILoggerFacade logger, IDataService dataService, IMessageService messageService)
        {
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();

            _busyService = busyService;
            // The busy state is fetched under the fixed BusyStateKey, the same key
            // GetBusyStateToken uses, so tokens taken later drive this state.
            BusyState = _busyService.GetBusyState(BusyStateKey);

            _documentEditorState = documentEditorState;

            Logger = logger;
            _dataService = dataService;
            MessageService = messageService;

            DeleteCommand = new RelayCommand(DoDelete, CanDelete);
            AddCommand = new RelayCommand(DoAdd, CanAdd);
            EditCommand = new AsyncRelayCommand(DoEditAsync, CanEdit);
        }

        public string BusyStateKey
        {
            get { return "DataConnectionManagerBusyState"; }
        }

        public BusyState BusyState { get; }

        /// <summary>
        /// The selected connection.
        /// </summary>
        public T SelectedConnection
        {
            get { return _selectedConnection; }
            set
            {
                // SetValue returns false when the value is unchanged, so reselecting the same
                // connection does not rebuild the form.
                if (!SetValue(ref _selectedConnection, value, "SelectedConnection"))
                {
                    return;
                }

                // While an add or edit form is open, the form stays in place even though the
                // selection changed.
                if (IsInEditingMode)
                {
                    return;
                }

                LoadViewForm();
            }
        }

        public object Form
        {
            get { return _form; }
            private set { SetValue(ref _form, value, "Form"); }
        }

        public ICommand DeleteCommand { get; }
        public ICommand AddCommand { get; }
        public ICommand EditCommand { get; }

        /// <summary>
        /// The editor mode is read each time a command checks whether it can run.
        /// </summary>
        private bool IsDocumentEditable
        {
            get
            {
                return _documentEditorState.EditorMode == Services.Presentation.Contracts.DocumentEditorMode.Editable;
            }
        }

        #region DeleteConnection

        private bool CanDelete()
        {
            return SelectedConnection != null && !IsInEditingMode && IsDocumentEditable;
        }

        private void DoDelete()
        {
            // A connection still in use by the document is kept, and only a warning is shown.
            if (!IsUnusedConnection(SelectedConnection))
            {
                MessageService.ShowWarning(Resources.ConnectionEditorConnectionInUseMessage);
                return;
            }

            Logger.Debug(Provider.ConnectionTypeName + " - Delete connection");

            // The name is captured here because the selection is cleared before the final log
            // line.
            var deletedConnectionName = SelectedConnection.Name;

            // The hook runs while the connection is still in both lists.
            OnConnectionDeleted(SelectedConnection);

            Document.Connections.Remove(SelectedConnection);
            Connections.Remove(SelectedConnection);
            AreAnyChangesMade = true;

            // CanDelete rules out editing mode, so clearing the selection here reloads the view
            // form.
            SelectedConnection = null;

            Logger.Debug(Provider.ConnectionTypeName + " - Deleted connection : " + deletedConnectionName);
        }

        #endregion

        #region AddConnection

        protected virtual bool CanAdd()
        {
            return !IsInEditingMode && IsDocumentEditable;
        }

        private void DoAdd()
        {
            Logger.Debug(Provider.ConnectionTypeName + " - Add connection");
            LoadAddForm();
        }

        #endregion

        #region EditConnection

        private bool CanEdit()
        {
            return SelectedConnection != null && !IsInEditingMode && IsDocumentEditable;
        }

        private async Task DoEditAsync()
        {
            Logger.Debug(Provider.ConnectionTypeName + " - Edit connection " + SelectedConnection.Name);

            // The busy token is disposed once the connection attempt finishes, before the edit
            // form is built.
            using (var busyStateToken = GetBusyStateToken(Resources.ConnectionEstablishingBusyMessage))
            {
                await EstablishConnectionAsync(SelectedConnection, busyStateToken.State);
            }

            LoadEditForm();
        }

        #endregion

        public void SaveConnection(T savedConnection, bool showMappingPanel)
        {
            Ensure.That(savedConnection, nameof(savedConnection)).IsNotNull();

            // Only a connection not yet listed is added to both lists and passed to the saved
            // hook; an edited existing connection is just reselected.
            if (!Connections.Contains(savedConnection))
            {
                Connections.Add(savedConnection);
                Document.Connections.Add(savedConnection);

                OnConnectionSaved(savedConnection);
            }

            // Editing mode is still on here, so the setter does not load the view form;
            // FinishEditing does that right after.
            SelectedConnection = savedConnection;
            FinishEditing();
            AreAnyChangesMade = true;

            // The event's Value carries showMappingPanel to listeners.
            RaiseSavedConnection(new RequestCloseEventArgs() { Value = showMappingPanel });
        }

        public void FinishEditing()
        {
            IsInEditingMode = false;
            LoadViewForm();
        }

        protected abstract Task<UserLoginInfo> EstablishConnectionAsync(T connection, BusyState busyState);

        /// <summary>
        /// Creates the form that is displayed when the connection is not being edited or added.
        /// </summary>
        /// <returns>The form</returns>
        protected abstract object CreateViewForm();

        /// <summary>
        /// Creates the form that is displayed when the connection is being edited.
        /// The form will be loaded with the details of <see cref="SelectedConnection"/>
        /// </summary>
        /// <returns>The form</returns>
        protected abstract object CreateEditForm();

        /// <summary>
        /// Creates the form that is displayed when the connection is being added.
        /// </summary>
        /// <returns>The form</returns>
        protected abstract object CreateAddForm();

        protected abstract IEnumerable<MappingIdentifierType> GetMappingTypes();

        protected BusyStateToken GetBusyStateToken(string busyMessage)
        {
            return _busyService.GetBusyStateToken(BusyStateKey, busyMessage);
        }

        protected virtual void OnConnectionDeleted(T connection)
        {
        }

        protected virtual void OnConnectionSaved(T connection)
        {
        }

        private bool IsUnusedConnection(IGenericDataConnection connection)
        {           
            return _dataService.CheckConnectionNotInUse(Document, connection);
        }

        protected void LoadViewForm()
        {
            Form = CreateViewForm();
            IsInEditingMode = false;
        }

        private void LoadAddForm()
        {
            try
            {
                // The selection is cleared while editing mode is still off, so a view form for no
                // selection is built first and then replaced by the add form.
                SelectedConnection = null;
                Form = CreateAddForm();
                IsInEditingMode = true;
            }
            catch(Exception ex)
            {
                // If the add form cannot be created, editing mode stays off. The inner exception's
                // message, when present, is shown with a request to correct and retry.
                MessageService.ShowError((ex.InnerException ?? ex).Message + Resources.CorrectAndTryAgain);
            }
        }

        private void LoadEditForm()
        {
            Form = CreateEditForm();
            IsInEditingMode = true;
        }
    }
}
