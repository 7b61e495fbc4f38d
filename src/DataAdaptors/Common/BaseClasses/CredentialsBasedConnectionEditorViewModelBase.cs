/*
 * A base view model for the connection editor dialog of data adaptors whose connections need
 * credentials: it tests the dialog's connections and keeps mapping table columns in step with
 * saved and deleted connections. A test starts either from the dialog command, on a background
 * task under a busy token, or from an external caller, and both reach the abstract
 * TestConnections(bool). The protected overload that takes an endpoint-key selector does the
 * shared work in a fixed order: it opens each connection and hands a login from one connection to
 * the next when they share a key, then clears logging cancel info, sets Pass or Fail on every
 * connection, and shows the summary only for dialog-started tests.
 */
using Common;
using Common.Commands;
using Common.Enums;
using Common.Extensions;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.Properties;
using EnsureThat;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Presentation.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DataAdaptors.Common.BaseClasses
{
    /// <summary>
    /// View model responsible for containing common logic for Dialog used to 
    /// edit connections for DataAdaptors that uses credentials
    /// </summary>
    /// <typeparam name="T">Generic Type of connection, which is editable in dialog</typeparam>
    public abstract class CredentialsBasedConnectionEditorViewModelBase<T>
        : FormBasedConnectionEditorViewModelBase<T> where T : DataAdaptors.Common.GenericDataConnection.CredentialsBasedDataConnection
    {
        /// <summary>
        /// Adds or removes one mapping column per mapping type when a connection is saved or
        /// deleted.
        /// </summary>
        private readonly IMappingService _mappingService;

        protected CredentialsBasedConnectionEditorViewModelBase(
            IBusyService busyService,
            IDocumentEditorState documentEditorState,
            ILoggerFacade logger,
            IDataService dataService,
            IMappingService mappingService,
            Services.Application.Contracts.MessageService.IMessageService messageService)
            : base(busyService, documentEditorState, logger, dataService, messageService)
        {
            Ensure.That(mappingService, "mappingService").IsNotNull();
            _mappingService = mappingService;
            // The command is enabled only while the dialog holds at least one connection.
            TestConnectionsCommand = new AsyncRelayCommand(DoTestConnectionsAsync, CanTestConnections);
        }

        protected abstract string GetTestConnectionMessage(T connection);

        /// <summary>
        /// loginInfo is the login stored for the same endpoint key earlier in the current pass, or
        /// null when none was stored.
        /// </summary>
        protected abstract void OpenConnection(T connection,
            UserLoginInfo loginInfo,
            BusyState busyState);

        protected abstract void CheckOpenedConnection(T connection);

        protected abstract bool IsTestPassedConnection(T connection);

        protected abstract void ShowTestConnectionsMessage();

        protected abstract void TestConnections(bool isExternalCall);

        #region Properties

        public override bool DoesUseMappings
        {
            // Mappings count as used as soon as any connection exists, because each saved
            // connection registers its own mapping columns.
            get { return Connections.Any(); }
        }

        public ICommand TestConnectionsCommand { get; }

        #endregion

        #region Commands

        private bool CanTestConnections()
        {
            return Connections.Any();
        }

        private async Task DoTestConnectionsAsync()
        {
            Logger.Debug("Testing " + Provider.ConnectionTypeName + " Connections...");
            // The token is disposed only after the awaited task ends, so the busy message stays up
            // until every connection has been tried.
            using (GetBusyStateToken(Resources.TestConnectionsBusyMessage))
            {
                await Task.Run(() => TestConnections(false));
            }
        }

        #endregion

        public sealed override void TestConnections()
        {            
            Logger.Debug("Testing Connections - External Call (e.g. Review Report)");

            // With no connections it returns at once, so no status changes and AreAnyChangesMade
            // is left untouched.
            if (!Connections.Any())
            {
                return;
            }

            TestConnections(isExternalCall: true);
        }

        protected override void OnConnectionDeleted(T connection)
        {
            UnregisterMappings(connection);
        }

        protected sealed override void OnConnectionSaved(T connection)
        {
            // Sealed, so saving a connection always registers its mapping columns.
            RegisterMappings(connection);
        }

        protected void TestConnections(bool isExternalCall, Func<T, string>  getEndpointKey)
        {
            // Statuses are set only after every open has been attempted, so each connection's
            // status reflects this pass.
            OpenConnections(isExternalCall, getEndpointKey);
            ClearConnectionLoggingCancelInfos();
            UpdateConnectionStatuses();

            // Requirement for this feature is that
            // as soon as a connection is tested the save button should be set
            // and force user to save settings
            // despite the result of the test:
            if (Connections.Any(IsTestPassedConnection))
            {
                AreAnyChangesMade = true;
            }

            if (!isExternalCall)
            {
                ShowTestConnectionsMessage();
            }
        }

        #region Private Methods

        private void UnregisterMappings(IGenericDataConnection connection)
        {
            foreach (var mappingType in GetMappingTypes())
            {
                _mappingService.RemoveMappingTableColumn(mappingType, connection.UniqueId);
            }
        }

        private void RegisterMappings(IGenericDataConnection connection)
        {
            // Example: a prefix of "SQL" and a connection named "Prod" give the column "SQL Prod".
            // Columns are keyed by UniqueId, so deleting removes them by id and not by name.
            var columnName = Provider.GetInfo().MappingColumnHeaderPrefix + " " + connection.Name;

            foreach (var mappingType in GetMappingTypes())
            {
                _mappingService.AddMappingTableColumn(mappingType, connection.UniqueId, columnName);
            }
        }

        private void OpenConnections(bool isExternalCall, Func<T, string> getEndpointKey)
        {
            // The dictionary lives for one pass only. Logins are shared only between connections
            // with the same endpoint key in the same test, and the next test starts empty.
            var endpointKeysToLoginInfo = new Dictionary<string, UserLoginInfo>();
            
            foreach (var connection in Connections)
            {
                BusyState.Message = GetTestConnectionMessage(connection);

                UserLoginInfo loginInfo = endpointKeysToLoginInfo.TryGetValue(getEndpointKey(connection));
                // When it is null, nothing is set on the connection before it is opened.
                if (loginInfo != null)
                {
                    connection.SetLoginInfo(loginInfo);
                }

                try
                {
                    OpenConnection(connection, loginInfo, BusyState);
                    // This runs only if OpenConnection did not throw. It overwrites any earlier
                    // entry for the key, so later connections on that endpoint receive the most
                    // recent login.
                    endpointKeysToLoginInfo[getEndpointKey(connection)] = connection.LoginInfo;

                    if (!isExternalCall)
                    {
                        CheckOpenedConnection(connection);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error($"{Provider.ConnectionTypeName} - Exception thrown while testing connection {connection.Name}\n {ex}");
                }
            }
        }

        private void ClearConnectionLoggingCancelInfos()
        {
            foreach (var connection in Connections)
            {
                connection.ClearLoggingCancelInfo();
            }
        }

        private void UpdateConnectionStatuses()
        {
            foreach (var connection in Connections)
            {
                // Every connection gets Pass or Fail, including those whose open threw.
                connection.Status = IsTestPassedConnection(connection)
                    ? DataAdaptorStatus.Pass
                    : DataAdaptorStatus.Fail;
            }
        }
        #endregion
    }
}
