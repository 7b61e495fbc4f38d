/*
 * Hosts the list of OneStream connections and supplies the OneStream-specific hooks that its
 * credentials-based base class calls. These hooks convert stored generic connections, open and
 * test connections, build the test summary and create the view, edit and add forms through
 * injected factories. A connection counts as tested only when its state is Opened. Establishing a
 * connection clears cached credentials and forces a fresh login on a worker thread, and a
 * successful login marks the editor as changed.
 */
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using EnsureThat;
using OneStream.Models;
using OneStream.Services;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Presentation.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Data;
using Common;
using Common.Enums;

namespace OneStream.DataConnectionEditor
{
    internal sealed class DataConnectionEditorViewModel : CredentialsBasedConnectionEditorViewModelBase<OneStreamDataConnection>
    {
        public DataConnectionEditorViewModel(IBusyService busyService,
                                             IDocumentEditorState documentEditorState,
                                             ILoggerFacade logger,
                                             IDataService dataService,
                                             global::Services.Application.Contracts.MessageService.IMessageService messageService,
                                             IMappingService mappingService,
                                             IDataConnectionFactory<OneStreamDataConnection> dataConnectionFactory,
                                             Func<DataConnectionEditorViewModel, AddDataConnectionViewModel> addFormFactory,
                                             Func<DataConnectionEditorViewModel, EditDataConnectionViewModel> editFormFactory,
                                             Func<DataConnectionEditorViewModel, ViewDataConnectionViewModel> viewFormFactory)
            : base(busyService, documentEditorState, logger, dataService, mappingService, messageService)
        {
            // Set before the null checks because it uses none of the injected factories.
            Header = new ConnectionEditorHeaderInfo
            {
                Icon = "pack://application:,,,/GalveRia.OneStream;component/Images/OneStream16.png",
                Text = Properties.Resources.DataAdaptorDisplayName
            };

            // Each factory is checked here so that a missing registration fails at construction
            // rather than when a form is first opened.
            Ensure.That(addFormFactory).IsNotNull();
            Ensure.That(editFormFactory).IsNotNull();
            Ensure.That(viewFormFactory).IsNotNull();
            Ensure.That(dataConnectionFactory).IsNotNull();

            _dataConnectionFactory = dataConnectionFactory;
            _addFormFactory = addFormFactory;
            _editFormFactory = editFormFactory;
            _viewFormFactory = viewFormFactory;

            // Runs after all fields are assigned; CreateViewForm reads _viewFormFactory, which
            // would still be null if a form were built earlier.
            LoadViewForm();
        }

        protected override void AddConnection(IGenericDataConnection genericDataConnection)
        {
            // Stored generic connections are converted through the factory so that each list entry
            // is a typed OneStreamDataConnection.
            OneStreamDataConnection connection = _dataConnectionFactory.FromGenericConnection(genericDataConnection);
            Connections.Add(connection);
        }

        public override ConnectionEditorHeaderInfo Header { get; }

        #region Overrides of FormBasedConnectionEditorViewModelBase<OneStreamDataConnection>

        protected override IEnumerable<MappingIdentifierType> GetMappingTypes()
        {
            return OneStreamDataAdaptor.MappingTypes;
        }

        protected override string GetTestConnectionMessage(OneStreamDataConnection connection)
        {
            return string.Format(DataAdaptors.Common.Properties.Resources.TestConnectionBusyMessage, connection.Name);
        }

        protected override void OpenConnection(OneStreamDataConnection connection, UserLoginInfo loginInfo, BusyState busyState)
        {
            // Only an explicit cancel skips opening; a null loginInfo is treated as not cancelled,
            // and the connection is opened.
            if (loginInfo?.IsCancelledLoggingProcess == true)
            {
                return;
            }

            connection.Open(shouldForceLogin: true);
        }

        /// <summary>
        /// Left empty; the pass/fail decision is made solely by IsTestPassedConnection from the
        /// connection state.
        /// </summary>
        protected override void CheckOpenedConnection(OneStreamDataConnection connection)
        {
        }

        protected override bool IsTestPassedConnection(OneStreamDataConnection connection)
        {
            return connection.State == ConnectionState.Opened;
        }

        protected override void ShowTestConnectionsMessage()
        {
            // Counts entries with Pass status against the whole list. For example, 3 connections
            // with 2 passing format the message with 2 and 3.
            int validConnections = Connections.Count(c => c.Status == DataAdaptorStatus.Pass);
            MessageService.ShowInformation(string.Format(DataAdaptors.Common.Properties.Resources.TestConnectionResultMessage, validConnections, Connections.Count));
        }

        protected override void TestConnections(bool isExternalCall)
        {
            TestConnections(isExternalCall, c => c.EndpointKey);
        }

        protected override async Task<UserLoginInfo> EstablishConnectionAsync(OneStreamDataConnection connection, BusyState busyState)
        {
            // An already open connection returns its current login info without forcing another
            // login or marking changes.
            if (IsConnectionEstablished(connection))
            {
                return connection.LoginInfo;
            }

            // Establishment of the connection can fail in two cases:
            // - login info contains previous credentials stored from previous attempt of establishing of the connection;
            // - user is not logged in or the session is expired.
            // In both cases we should clear login info first.
            connection.ClearCachedPassword();
            // Clears a cancel left from an earlier attempt; otherwise OpenConnection, which
            // returns early on that flag, would skip the next open.
            connection.LoginInfo.IsCancelledLoggingProcess = false;

            // Runs the blocking open with its login prompt off the calling thread, and the method
            // resumes once it finishes.
            await Task.Run(() =>
            {
                connection.Open(shouldForceLogin: true);
            });

            // Only a successful open sets AreAnyChangesMade; a failed or cancelled login returns
            // the login info and leaves the flag unchanged.
            if (IsConnectionEstablished(connection))
            {
                AreAnyChangesMade = true; // Auto login info always changes
            }

            return connection.LoginInfo;
        }

        private static bool IsConnectionEstablished(OneStreamDataConnection connection)
        {
            return connection.State == ConnectionState.Opened;
        }
        #endregion

        #region Form Creation

        /// <summary>
        /// Each call builds a new form from its factory and passes this editor as the form's
        /// parent.
        /// </summary>
        protected override object CreateViewForm()
        {
            return _viewFormFactory(this);
        }

        protected override object CreateEditForm()
        {
            return _editFormFactory(this);
        }

        protected override object CreateAddForm()
        {
            return _addFormFactory(this);
        }

        #endregion

        #region Private Fields

        private readonly IDataConnectionFactory<OneStreamDataConnection> _dataConnectionFactory;
        private readonly Func<DataConnectionEditorViewModel, AddDataConnectionViewModel> _addFormFactory;
        private readonly Func<DataConnectionEditorViewModel, EditDataConnectionViewModel> _editFormFactory;
        private readonly Func<DataConnectionEditorViewModel, ViewDataConnectionViewModel> _viewFormFactory;

        #endregion
    }
}
