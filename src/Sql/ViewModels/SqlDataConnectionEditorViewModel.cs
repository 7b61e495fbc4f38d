/*
 * Editor view model for SQL Server data connections, built on a credentials-based editor base
 * class. The constructor checks and stores the injected generators and form factories, sets the
 * header, wires the help and script commands, and then loads the view form. Its overrides limit
 * the list to one connection, open a connection with Open(true), and count a test as passed when
 * the connection's state is Opened. A separate command writes the database script, and the
 * dimension script when one is produced, into a folder the user picks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using Common.Commands;
using Common.Enums;
using Common.Extensions;
using Data;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using Ookii.Dialogs.Wpf;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Presentation.Contracts;
using Sql.Models;
using Sql.Services;
using IDataService = Services.Contracts.Data.IDataService;
using Path = System.IO.Path;
using Resources = Sql.Properties.Resources;

namespace Sql.ViewModels
{
    internal sealed class SqlDataConnectionEditorViewModel :
        CredentialsBasedConnectionEditorViewModelBase<SqlDataConnection>
    {
        private readonly IMessageService _messageService;
        private readonly ISqlDataConnectionFactory _sqlDataConnectionFactory;
        private readonly IDatabaseScriptGenerator _databaseScriptGenerator;
        private readonly IDimensionScriptGenerator _dimensionScriptGenerator;

        /// <summary>
        /// Each factory receives this editor as the parent of the form it builds; the view form
        /// reads the parent's SelectedConnection.
        /// </summary>
        private readonly Func<SqlDataConnectionEditorViewModel, AddSqlDataConnectionViewModel> _addFormFactory;
        private readonly Func<SqlDataConnectionEditorViewModel, EditSqlDataConnectionViewModel> _editFormFactory;
        private readonly Func<SqlDataConnectionEditorViewModel, ViewSqlDataConnectionViewModel> _viewFormFactory;

        public SqlDataConnectionEditorViewModel(
            IBusyService busyService,
            IDocumentEditorState documentEditorState,
            ILoggerFacade logger,
            IDataService dataService,
            IMessageService messageService,
            IMappingService mappingService,
            ISqlDataConnectionFactory sqlDataConnectionFactory,
            IDatabaseScriptGenerator databaseScriptGenerator,
            IDimensionScriptGenerator dimensionScriptGenerator,
            Func<SqlDataConnectionEditorViewModel, AddSqlDataConnectionViewModel> addFormFactory,
            Func<SqlDataConnectionEditorViewModel, EditSqlDataConnectionViewModel> editFormFactory,
            Func<SqlDataConnectionEditorViewModel, ViewSqlDataConnectionViewModel> viewFormFactory)
            : base(
                busyService,
                documentEditorState,
                logger,
                dataService,
                mappingService,
                messageService)
        {
            // Header is a get-only override, so this constructor is the only place it can be set.
            Header = new ConnectionEditorHeaderInfo()
            {
                Icon = "pack://application:,,,/GalveRia.Sql;component/Images/Sql16.png",
                Text = Resources.SqlDataConnectionEditorViewModelHeaderText
            };

            // Null factories or generators fail here, during construction, instead of later when a
            // form or script is requested.
            Ensure.That(addFormFactory, nameof(addFormFactory)).IsNotNull();
            Ensure.That(editFormFactory, nameof(editFormFactory)).IsNotNull();
            Ensure.That(viewFormFactory, nameof(viewFormFactory)).IsNotNull();
            Ensure.That(sqlDataConnectionFactory, nameof(sqlDataConnectionFactory)).IsNotNull();
            Ensure.That(databaseScriptGenerator, nameof(databaseScriptGenerator)).IsNotNull();
            Ensure.That(dimensionScriptGenerator, nameof(dimensionScriptGenerator)).IsNotNull();

            _messageService = messageService;
            _sqlDataConnectionFactory = sqlDataConnectionFactory;
            _databaseScriptGenerator = databaseScriptGenerator;
            _dimensionScriptGenerator = dimensionScriptGenerator;

            _addFormFactory = addFormFactory;
            _editFormFactory = editFormFactory;
            _viewFormFactory = viewFormFactory;

            GetHelpCommand = new AsyncRelayCommand(DoGetHelp);
            CreateScriptsCommand = new AsyncRelayCommand(DoCreateScripts);

            // Runs after every factory field is assigned; CreateViewForm depends on
            // _viewFormFactory.
            LoadViewForm();
        }

        public ICommand GetHelpCommand { get; }

        public ICommand CreateScriptsCommand { get; }

        /// <summary>
        /// Adding is allowed only while the list is empty, which keeps the editor at one
        /// connection.
        /// </summary>
        protected override bool CanAdd()
            => Connections.Count < 1;

        /// <summary>
        /// The generic connection is converted to a SqlDataConnection through the factory before it
        /// joins Connections.
        /// </summary>
        protected override void AddConnection(IGenericDataConnection genericDataConnection)
        {
            var sqlDataConnection = _sqlDataConnectionFactory.FromGenericConnection(genericDataConnection);
            Connections.Add(sqlDataConnection);
        }

        /// <summary>
        /// Bound to GetHelpCommand; passes the support article address to Process.Start.
        /// </summary>
        private static void DoGetHelp()
            => System.Diagnostics.Process.Start(
                "https://support.example/article/101-sql-server---introduction");

        /// <summary>
        /// A cancelled or closed dialog gives false or null, and the method then returns without
        /// writing anything.
        /// </summary>
        void DoCreateScripts()
        {
            var dialog = new VistaFolderBrowserDialog();
            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult != true)
                return;

            try
            {
                // The database script is written first, under the file name from settings, in the
                // chosen folder.
                var dataTableScript = _databaseScriptGenerator.Generate();
                File.WriteAllText(Path.Combine(dialog.SelectedPath, SqlAppSettings.Current.DataTableScriptFileName),
                    dataTableScript);
                // When Match succeeds, the script it outputs goes to the dimension file name and
                // the plural success message is shown; otherwise the singular message reports only
                // the database script.
                if (_dimensionScriptGenerator.TryGenerate().Match(out var dimensionTableScript))
                {
                    File.WriteAllText(Path.Combine(dialog.SelectedPath, SqlAppSettings.Current.DimensionTableScriptFileName),
                        dimensionTableScript);
                    _messageService.ShowInformation(Resources.SqlScriptsGeneratedMessage);
                    return;
                }

                _messageService.ShowInformation(Resources.SqlScriptGeneratedMessage);
            }
            catch (Exception e)
            {
                // Any failure in generation or writing is logged with the full exception but shown
                // to the user with only its message; a file written before the failure stays on
                // disk.
                Logger.Error(Resources.SqlScriptGenerationErrorMessage + e);
                _messageService.ShowError(Resources.SqlScriptGenerationErrorMessage + Environment.NewLine + e.Message);
            }
        }

        public override ConnectionEditorHeaderInfo Header { get; }

        /// <summary>
        /// Matches GetMappingTypes, which returns an empty sequence.
        /// </summary>
        public override bool DoesUseMappings => false;

        /// <summary>
        /// Example: server SRV and database Db give "SRV/Db" in the busy message.
        /// </summary>
        protected override string GetTestConnectionMessage(SqlDataConnection connection)
            => string.Format(Resources.SqlTestConnectionBusyMessage, connection.Server + "/" + connection.Database);

        /// <summary>
        /// loginInfo and busyState are not used; the connection is simply opened with Open(true).
        /// </summary>
        protected override void OpenConnection(
            SqlDataConnection connection,
            UserLoginInfo loginInfo,
            BusyState busyState)
            => connection.Open(true);

        /// <summary>
        /// Nothing is checked after opening; IsTestPassedConnection decides the result from the
        /// state alone.
        /// </summary>
        protected override void CheckOpenedConnection(SqlDataConnection connection)
        {
        }

        protected override bool IsTestPassedConnection(SqlDataConnection connection)
            => connection.State == Models.ConnectionState.Opened;

        protected override void ShowTestConnectionsMessage()
        {
            // A single connection that did not pass switches the message to the failed text; with
            // no connections, All returns true and the passed text is shown.
            var isAllPassed = Connections.All(c => c.Status == DataAdaptorStatus.Pass);
            MessageService.ShowInformation(
                isAllPassed ? Sql.Properties.Resources.SqlTestConnectionResultPassed : Sql.Properties.Resources.SqlTestConnectionResultFailed);
        }

        /// <summary>
        /// Supplies Server as the selector to the base TestConnections overload.
        /// </summary>
        protected override void TestConnections(bool isExternalCall)
            => TestConnections(isExternalCall, c => c.Server);

        protected override async Task<UserLoginInfo> EstablishConnectionAsync(
            SqlDataConnection connection,
            BusyState busyState)
        {
            // A connection that is already open returns its login info at once, with no new
            // attempt.
            if (IsConnectionEstablished(connection))
            {
                return connection.LoginInfo;
            }

            // The cached password and the cancel flag are reset before opening, so a new attempt
            // does not reuse stale values; Open runs on a worker thread to keep the caller's
            // thread free.
            connection.ClearCachedPassword();
            connection.LoginInfo.IsCancelledLoggingProcess = false;
            await Task.Run(() => { connection.Open(true); });
            if (IsConnectionEstablished(connection))
            {
                // Only an open that succeeds here marks the editor as changed.
                AreAnyChangesMade = true;
            }

            return connection.LoginInfo;
        }

        private static bool IsConnectionEstablished(SqlDataConnection connection)
            => connection.State == Models.ConnectionState.Opened;

        protected override object CreateViewForm()
            => _viewFormFactory(this);

        protected override object CreateEditForm()
            => _editFormFactory(this);

        protected override object CreateAddForm()
            => _addFormFactory(this);

        protected override IEnumerable<MappingIdentifierType> GetMappingTypes()
            => Enumerable.Empty<MappingIdentifierType>();
    }
}
