/*
 * Drives the editor for HFM connections. It checks and keeps three factories that build the view,
 * add and edit form models, each given this editor as its parent, and it loads the view form
 * during construction. Subclasses supply the contracts and decide how new or imported connections
 * are built. To establish a connection it clears the cached password, resets the cancel flag, and
 * then opens the server and the application on a worker thread. A connection counts as
 * established, and as passing a test, only when its state is ApplicationOpen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using HFM.ConnectionEditorForm;
using HFM.DataConnections;
using static HFM.Helpers.Enums;
using HFM.Properties;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Presentation.Contracts;

namespace HFM
{
    public abstract class ConnectionEditorViewModel : CredentialsBasedConnectionEditorViewModelBase<HFMConnectionBase>
    {
        private readonly Func<ConnectionEditorViewModel, ViewHfmConnectionViewModel> _viewFormFactory;
        private readonly Func<ConnectionEditorViewModel, AddHfmConnectionViewModel> _addFormFactory;
        private readonly Func<ConnectionEditorViewModel, EditHfmConnectionViewModel> _editFormFactory;

        public abstract System.Collections.Generic.IReadOnlyCollection<string> Contracts { get; }

        public abstract HFMConnectionBase CreateNewConnection();
        public abstract HFMConnectionBase CreateConnection(IGenericDataConnection connection);

        protected ConnectionEditorViewModel(
            IDataService dataService,
            IMappingService mappingService,
            IMessageService messageService,
            IDocumentEditorState documentEditorState,
            IBusyService busyService,
            Func<ConnectionEditorViewModel, ViewHfmConnectionViewModel> viewFormFactory,
            Func<ConnectionEditorViewModel, AddHfmConnectionViewModel> addFormFactory,
            Func<ConnectionEditorViewModel, EditHfmConnectionViewModel> editFormFactory,
            ILoggerFacade logger)
            : base(busyService, documentEditorState, logger, dataService, mappingService, messageService)
        {
            // Null factories fail here, at construction, rather than later when a form is first
            // created.
            Ensure.That(viewFormFactory, nameof(viewFormFactory)).IsNotNull();
            Ensure.That(addFormFactory, nameof(addFormFactory)).IsNotNull();
            Ensure.That(editFormFactory, nameof(editFormFactory)).IsNotNull();

            _viewFormFactory = viewFormFactory;
            _addFormFactory = addFormFactory;
            _editFormFactory = editFormFactory;

            // LoadViewForm runs before any subclass constructor body, so at this point a
            // subclass's Header, Contracts and Provider are not yet assigned.
            LoadViewForm();
        }

        protected override async Task<Common.UserLoginInfo> EstablishConnectionAsync(HFMConnectionBase connection, BusyState busyState)
        {
            // An application that is already open is returned as is, without clearing the password
            // or reopening.
            if (IsConnectionEstablished(connection))
            {
                return connection.LoginInfo;
            }

            // The cancel flag is reset so that a cancel from an earlier attempt does not stop the
            // application step in OpenConnection.
            connection.ClearCachedPassword();
            connection.LoginInfo.IsCancelledLoggingProcess = false;

            // Opening runs on a thread-pool thread so the caller is not blocked, and any exception
            // it throws surfaces at this await.
            await Task.Run(() =>
                {
                    OpenConnection(connection, connection.LoginInfo, busyState);
                });

            // Only a connection that reached ApplicationOpen marks the editor as changed. A failed
            // or cancelled attempt still returns LoginInfo.
            if (IsConnectionEstablished(connection))
            {
                AreAnyChangesMade = true;
            }

            return connection.LoginInfo;
        }
        protected override void AddConnection(IGenericDataConnection genericDataConnection)
        {
            // A connection that is already an HFMConnectionBase is added as is. Any other is
            // converted through the subclass's CreateConnection.
            var connection = genericDataConnection as HFMConnectionBase ?? CreateConnection(genericDataConnection);

            Connections.Add(connection);
        }

        protected override System.Collections.Generic.IEnumerable<global::Data.MappingIdentifierType> GetMappingTypes()
        {
            return BaseClasses.HFMDataAdaptorBase.MappingTypes;
        }

        protected override object CreateAddForm()
        {
            return _addFormFactory(this);
        }

        protected override object CreateEditForm()
        {
            return _editFormFactory(this);
        }

        protected override object CreateViewForm()
        {
            return _viewFormFactory(this);
        }

        protected override void TestConnections(bool isExternalCall)
        {
            TestConnections(isExternalCall, c => c.EndpointName);
        }

        protected override string GetTestConnectionMessage(HFMConnectionBase connection)
        {
            return string.Format(Resources.TestingConnectionBusyMessage, connection.Name);
        }

        protected sealed override void ShowTestConnectionsMessage()
        {
            // For example, with 5 connections of which 3 reached ApplicationOpen, the message is
            // formatted with 3 and 5.
            var count = Connections.Count(IsTestPassedConnection);

            MessageService.ShowInformation(string.Format(Resources.TestConnectionResultMessage, count, Connections.Count));
        }

        protected sealed override void OpenConnection(HFMConnectionBase connection, Common.UserLoginInfo loginInfo, BusyState busyState)
        {
            connection.OpenConnectionToServer();

            // The application is opened only when the login was not cancelled and the server step
            // did not leave the connection closed. A null loginInfo counts as not cancelled,
            // because null != true.
            if (loginInfo?.IsCancelledLoggingProcess != true && connection.ConnectionState != HFMConnectionState.ConnectionClosed)
            {
                connection.OpenApplication(true);
            }
        }

        protected sealed override void CheckOpenedConnection(HFMConnectionBase connection)
        {
            // No error is shown when the connection is closed, when no fingerprint check applies,
            // or when the fingerprints match. Only an open, checked and mismatched connection is
            // reported.
            if (connection.ConnectionState == HFMConnectionState.ConnectionClosed || !connection.IsCheckFingerPrint() ||
                connection.DoesConfigFingerPrintMatched(connection.FingerPrint)) return;

            MessageService.ShowError(string.Format(Resources.ConnectionEditorViewModelConnFromTemplateAndCustomDimChangedMessage,
                connection.Name));
        }

        protected sealed override bool IsTestPassedConnection(HFMConnectionBase connection)
        {
            return IsConnectionEstablished(connection);
        }

        private static bool IsConnectionEstablished(HFMConnectionBase connection)
        {
            return connection.ConnectionState == HFMConnectionState.ApplicationOpen;
        }
    }
}
