/*
 * Holds the settings for a SQL Server data connection as string entries in the inherited
 * Configuration dictionary and opens a live SqlConnection from them. The connection string is
 * built from Server, Database, AuthenticationMethod and the user name and password in LoginInfo.
 * Open connects and then checks that the context and data tables from the app settings exist in
 * the expected schema; any failure leaves State Closed, Status Fail and a message in LastError.
 * GetCellsData reads values only while State is Opened, passing through the import service, the
 * table mapper and the fixed table service in that order. Copies made with the factory and
 * InjectFrom share one SqlConnection object, while DeepCopy opens its own.
 */
using System.Data.SqlClient;
using Common.Enums;
using Prism.Interactivity.InteractionRequest;
using Prism.Logging;

namespace Sql.Models
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Common;
    using Common.Extensions;
    using Common.Helpers;
    using Common.Interaction;
    using Common.ViewModelInfrastructure;
    using DataAdaptors.Common.BaseClasses;
    using DataAdaptors.Common.Contracts;
    using DataAdaptors.Common.GenericDataConnection;
    using Data;
    using Data.Interfaces;
    using EnsureThat;
    using Services;
    using global::Services.Contracts;
    using global::Services.Contracts.CurrentDocument;
    using global::Services.Contracts.Versioning;
    using global::Services.Application.Contracts;
    using Sql.Properties;
    using Sql.ViewModels;
    using SuccincT.Options;
    using TaxonomyData;
    using TaxonomyData.Enums;

    /// <summary>
    ///     Represents SQL database server data connection data.
    /// </summary>
    public sealed class SqlDataConnection : CredentialsBasedDataConnection, IConvertToTaxonomyNodeSlim
    {
        /// <summary>
        /// Configuration key holding "True" or "False"; the AuthenticationMethod getter reads it
        /// only when no "AuthenticationMethod" entry exists.
        /// </summary>
        private static string ShouldUseWindowsAuthentication = "ShouldUseWindowsAuthentication";
        /// <summary>
        /// Returned once per anchor by GetCellsData when the import service throws
        /// SqlContextNotFoundException, so callers can tell this case apart from None.
        /// </summary>
        private static string ContextNotFoundFallbackValue = "CONTEXT_NOT_FOUND";
        private readonly ILoggerFacade _logger;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITablesDocumentEditor _tablesDocumentEditor;
        private readonly ISqlDataConnectionFactory _sqlDataConnectionFactory;
        private readonly ISqlImportService _sqlImportService;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly IContext _context;
        private readonly ISqlTableMapper _sqlTableMapper;
        private readonly ISqlFixedTableService _sqlFixedTableService;
        private readonly Func<SqlDataConnection, SqlLogInViewModel> _sqlLogInViewModelFactory;
        private readonly ISqlRowReader _sqlRowReader;
        private readonly ISqlLinkManager _sqlLinkManager;
        /// <summary>
        /// Set by Open and cleared by Close; InjectFrom copies the reference, so a shallow copy and
        /// its source hold the same SqlConnection object.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>Initializes a new instance of the <see cref="SqlDataConnection" /> class.</summary>
        /// <param name="logger">Logger.</param>
        /// <param name="currentDocumentService">Document service.</param>
        /// <param name="tablesDocumentEditor">Table document editor.</param>
        /// <param name="timeStampGenerator">Timestamp generator.</param>
        /// <param name="genericDataConnectionFactory">Generic connection adaptor factory.</param>
        /// <param name="sqlDataConnectionFactory">SQL connection factory.</param>
        /// <param name="sqlImportService">SQL import service.</param>
        /// <param name="interactionDialogService">Interaction dialog service.</param>
        /// <param name="context">Application context.</param>
        /// <param name="sqlTableMapper">SQL table mapper.</param>
        /// <param name="sqlFixedTableService">SQL fixed table service.</param>
        /// <param name="sqlLogInViewModelFactory">Factory to create <see cref="SqlLogInViewModel"/> for the connection.</param>
        /// <param name="propertyChangeTracker">Property change tracker.</param>
        /// <param name="sqlRowReader">Sql row reader.</param>
        /// <param name="sqlLinkManager">SQL link manager</param>
        /// <exception cref="ArgumentNullException">Thrown if one of arguments is null.</exception>
        public SqlDataConnection(
            ILoggerFacade logger,
            ICurrentDocumentService currentDocumentService,
            ITablesDocumentEditor tablesDocumentEditor,
            ITimeStampGenerator timeStampGenerator,
            IGenericDataConnectionFactory genericDataConnectionFactory,
            ISqlDataConnectionFactory sqlDataConnectionFactory,
            ISqlImportService sqlImportService,
            IInteractionDialogService interactionDialogService,
            IContext context,
            ISqlTableMapper sqlTableMapper,
            ISqlFixedTableService sqlFixedTableService,
            Func<SqlDataConnection, SqlLogInViewModel> sqlLogInViewModelFactory,
            IPropertyChangeTracker<GenericDataConnection> propertyChangeTracker,
            ISqlRowReader sqlRowReader,
            ISqlLinkManager sqlLinkManager)
            : base(
                Guid.NewGuid(),
                currentDocumentService,
                timeStampGenerator,
                genericDataConnectionFactory,
                propertyChangeTracker)
        {
            // Only the dependencies used by this class are checked here; the document service,
            // timestamp generator, generic factory and change tracker go straight to the base
            // constructor.
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(tablesDocumentEditor, nameof(tablesDocumentEditor)).IsNotNull();
            Ensure.That(sqlDataConnectionFactory, nameof(sqlDataConnectionFactory)).IsNotNull();
            Ensure.That(sqlImportService, nameof(sqlImportService)).IsNotNull();
            Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();
            Ensure.That(sqlRowReader, nameof(sqlRowReader)).IsNotNull();
            Ensure.That(sqlLinkManager, nameof(sqlLinkManager)).IsNotNull();
            Ensure.That(sqlLogInViewModelFactory, nameof(sqlLogInViewModelFactory)).IsNotNull();

            _logger = logger;
            _currentDocumentService = currentDocumentService;
            _tablesDocumentEditor = tablesDocumentEditor;
            _sqlDataConnectionFactory = sqlDataConnectionFactory;
            _sqlImportService = sqlImportService;
            _interactionDialogService = interactionDialogService;
            _context = context;
            _sqlTableMapper = sqlTableMapper;
            _sqlFixedTableService = sqlFixedTableService;
            _sqlLogInViewModelFactory = sqlLogInViewModelFactory;
            _sqlRowReader = sqlRowReader;
            _sqlLinkManager = sqlLinkManager;
            // The base receives Guid.NewGuid(), so each instance starts with a fresh identifier;
            // the connection type comes from the provider.
            ConnectionType = SqlConnectionProvider.ConnectionType;
        }

        /// <summary>
        /// Gets SQL connection.
        /// </summary>
        /// <returns>Sql connection item.</returns>
        public SqlConnection GetInnerConnection()
        {
            return _connection;
        }

        /// <summary>
        /// Gets or sets SQL connection state.
        /// </summary>
        public ConnectionState State { get; set; }

        /// <summary>
        ///     Gets or sets authentication method.
        /// </summary>
        public AuthenticationMethod AuthenticationMethod
        {
            get
            {
                // An explicit "AuthenticationMethod" entry takes precedence; the setter below
                // writes only this key, so once it has been set, the boolean key is ignored.
                if (Configuration.TryGetValue("AuthenticationMethod", out string authenticationMethodString))
                {
                    return EnumHelper.ToEnum<AuthenticationMethod>(authenticationMethodString);
                }

                // Fallback for configurations without the explicit key: "True" maps to Windows and
                // "False" to SqlServer; bool.Parse throws if the stored value is null or not a
                // boolean string.
                return bool.Parse(Configuration[ShouldUseWindowsAuthentication])
                           ? AuthenticationMethod.Windows
                           : AuthenticationMethod.SqlServer;
            }

            // Stores the enum name, for example "AzureAdPassword", which the getter turns back
            // into the enum.
            set => Configuration["AuthenticationMethod"] = value.ToString();
        }

        /// <summary>
        ///     Gets or sets server name.
        /// </summary>
        public string Server
        {
            get => Configuration["Server"];
            set => Configuration["Server"] = value;
        }

        /// <summary>
        ///     Gets or sets database name.
        /// </summary>
        public string Database
        {
            get => Configuration["Database"];
            set => Configuration["Database"] = value;
        }

        /// <summary>
        /// Gets or sets SQL schema.
        /// </summary>
        public string Schema
        {
            // Trimmed both on read and on write; a missing key gives an empty string, which
            // CheckTable treats as "use the login's default schema".
            get => Configuration.TryGetValue("Schema", out var schema) ? schema?.Trim() : string.Empty;
            set => Configuration["Schema"] = value?.Trim();
        }

        /// <summary>
        /// Gets or sets information about using (or do not using) connection for all tables.
        /// </summary>
        public bool ShouldUseForAllTables
        {
            // A missing key means false; the setter stores bool.ToString() ("True"/"False"), which
            // bool.Parse reads back.
            get => Configuration.TryGetValue("ShouldUseForAllTables", out var useForAllTablesString) &&
                   bool.Parse(useForAllTablesString);
            set => Configuration["ShouldUseForAllTables"] = value.ToString();
        }

        /// <summary>
        /// Gets or sets last occured error.
        /// </summary>
        public string LastError { get; private set; }

        /// <summary>Injects information from generic connection.</summary>
        /// <param name="connection">Connection to retrieve information from.</param>
        public override void InjectFrom(IGenericDataConnection connection)
        {
            base.InjectFrom(connection);

            // For a connection of another type, only the base data is copied and the SQL-specific
            // settings stay as they are.
            if (!(connection is SqlDataConnection castConnection))
            {
                return;
            }

            SetLoginInfo(castConnection.LoginInfo);
            Server = castConnection.Server;
            Database = castConnection.Database;
            AuthenticationMethod = castConnection.AuthenticationMethod;
            ShouldUseForAllTables = castConnection.ShouldUseForAllTables;
            // Shares the live connection object rather than opening a new one; DeepCopy clears
            // this afterwards to get its own connection.
            _connection = castConnection._connection;
            Status = castConnection.Status;
            State = castConnection.State;
        }

        /// <summary>
        ///     Shows SQL log in dialog.
        /// </summary>
        public void ShowLogInDialog()
        {
            // The dialog is built and raised through the application context's Invoke rather than
            // directly on the calling thread.
            _context.Invoke(() =>
                {
                    var interactionRequest =
                        _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation<SqlLogInViewModel>>>(
                            "SqlLogInDialog");
                    var notification =
                        new Confirmation<SqlLogInViewModel>
                        {
                            Title = Resources.SqlLogInDialogTitle,
                            Content = _sqlLogInViewModelFactory(this)
                        };

                    // The callback records the outcome on LoginInfo; a declined dialog sets
                    // IsCancelledLoggingProcess, which makes the next Open fail at once.
                    interactionRequest.Raise(
                        notification,
                        confirmation =>
                            {
                                LoginInfo.AreCredentialsValid = confirmation.Confirmed;
                                LoginInfo.IsCancelledLoggingProcess = !LoginInfo.AreCredentialsValid;
                            });
                });
        }

        /// <summary>
        ///     Opens SQL data connection.
        /// </summary>
        public void Open(bool shouldForceLogin)
        {
            // A cancelled login short-circuits every later Open with Fail until the flag on
            // LoginInfo is cleared.
            if (this.LoginInfo.IsCancelledLoggingProcess)
            {
                this.Status = DataAdaptorStatus.Fail;
                return;
            }

            // The dialog appears only when all three hold: not yet opened, no password stored, and
            // a forced login requested. This applies even with Windows authentication. In that
            // case the method returns without connecting.
            if ((this.State != ConnectionState.Opened && string.IsNullOrEmpty(this.LoginInfo.Password)) &&
                shouldForceLogin)
            {
                this.ShowLogInDialog();
                return;
            }

            try
            {
                // A new provider instance is made on each call; its argument checks throw into the
                // catch below, so a missing server or user name also ends as Fail with LastError
                // set.
                var connectionString = GetConnectionStringProvider().CreateConnectionString(
                    this.Server,
                    this.Database,
                    this.AuthenticationMethod,
                    this.LoginInfo.UserName,
                    this.LoginInfo.Password);
                // Replaces any previous reference without closing it.
                _connection = new SqlConnection(connectionString);
                _connection.Open();
                // State and Status are set before the table checks, so a failed check is reset to
                // Closed and Fail by the catch block.
                this.State = ConnectionState.Opened;
                this.Status = DataAdaptorStatus.Pass;
                this.LastError = null;
                // Throws InvalidOperationException if a required table is missing or sits in the
                // wrong schema; that message becomes LastError.
                this.CheckTables();
            }
            catch (Exception e)
            {
                // Unwraps nested AggregateExceptions by following the first inner exception at
                // each level until a plain exception remains.
                while (e is AggregateException ae)
                {
                    e = ae.InnerExceptions.First();
                }

                _logger.Error(e.ToString());

                var sqlException = e as SqlException;

                // Only for a SqlException is a second connection to master tried; the "database
                // not found" text is used only when that check returns false, not when it returns
                // null.
                if (sqlException != null &&
                    TryCheckIfDatabaseExists() == false)
                {
                    this.LastError = string.Format(
                        Resources.SqlDatabaseNotFoundMessage,
                        this.Database);
                }
                else
                {
                    // Covers table-check failures, argument errors and SQL errors where the
                    // database exists or its existence could not be determined.
                    this.LastError = e.Message;
                }

                // The _connection field is left as assigned; only State and Status record the
                // failure.
                this.State = ConnectionState.Closed;
                this.Status = DataAdaptorStatus.Fail;
            }
        }

        /// <summary>
        ///     Closes SQL data connection.
        /// </summary>
        public void Close()
        {
            // Closing nulls only this instance's field; any shallow copy still holds the same, now
            // closed, SqlConnection.
            if (this._connection != null)
            {
                this._connection.Close();
                this._connection = null;
            }

            this.State = ConnectionState.Closed;
        }

        /// <summary>Returns shallow copy of the <see cref="SqlDataConnection" />.</summary>
        /// <returns>Shallow copy of the <see cref="SqlDataConnection" />.</returns>
        public SqlDataConnection ShallowCopy()
        {
            // The copy comes from the factory, so it gets its own services and identifier, then
            // takes this instance's settings and live connection through InjectFrom.
            var connCopy = _sqlDataConnectionFactory.Create();
            connCopy.InjectFrom(this);
            return connCopy;
        }

        /// <summary>Returns deep copy of the <see cref="SqlDataConnection" />.</summary>
        /// <returns>Deep copy of the <see cref="SqlDataConnection" />.</returns>
        public SqlDataConnection DeepCopy()
        {
            var connCopy = this.ShallowCopy();
            // Dropping the shared reference and marking the copy Closed means the Open call below
            // creates a separate SqlConnection instead of reusing this one.
            connCopy._connection = null;
            connCopy.State = ConnectionState.Closed;
            // false prevents the login dialog; if no password is stored, Open still tries to
            // connect, and a failure leaves the copy with Status Fail.
            connCopy.Open(false);
            return connCopy;
        }

        /// <summary>Converts <see cref="SqlDataConnection" /> to lightweight version of <see cref="TaxonomyNode" />.</summary>
        /// <param name="prefixInfo">Information about prefixes form taxonomy package.</param>
        /// <param name="extraInfo">Additional info that can be excepted by specific converters.</param>
        /// <returns>Lightweight version of <see cref="TaxonomyNode" /> instance.</returns>
        public TaxonomyNodeSlim ToTaxonomyNodeSlim(
            KeyValuePair<string, string> prefixInfo,
            string extraInfo = null)
        {
            // Both identifiers are derived from UniqueId; for UniqueId "42", Id is "sql_42" and
            // Type is "sql:42".
            return new TaxonomyNodeSlim
            {
                DisplayLabel = this.Name,
                Id = "sql_" + this.UniqueId,
                IsAbstract = false,
                IsUsable = true,
                Type = "sql:" + this.UniqueId,
                PeriodType = PeriodType.Duration,
                SubstitutionGroup = SubstitutionGroupType.Item
            };
        }

        /// <summary>
        /// Gets cells data based on identifiers of anchors.
        /// </summary>
        /// <param name="anchorIds">Anchor IDs list.</param>
        /// <returns>List of cells, where each position stores extracted cell data.</returns>
        public IReadOnlyList<Option<string>> GetCellsData(IReadOnlyList<string> anchorIds)
        {
            // A closed connection yields None for every anchor, keeping the result the same length
            // as anchorIds.
            if (this.State != ConnectionState.Opened)
            {
                return Enumerable
                    .Repeat(Option<string>.None(), anchorIds.Count)
                    .ToList();
            }

            // Each slot starts as Some(""), so an anchor not found in any table, or in a table
            // without a SQL mapping, returns an empty string rather than None.
            var cells = Enumerable
                .Repeat(string.Empty.Some(), anchorIds.Count)
                .ToList();
            try
            {
                var context = this._sqlImportService.FindContext(this);
                var tables = this._sqlImportService.FindTables(this, context);

                // For every anchor, the document's tables are scanned in order and the first table
                // that has a cell with that anchor and a SQL mapping supplies the value. For
                // example, with anchors [a, b, c] and only b matched, the result is [Some(""),
                // Some(value of b), Some("")].
                for (var i = 0; i < anchorIds.Count; i++)
                {
                    var anchorId = anchorIds[i];
                    foreach (var table in this._tablesDocumentEditor.Tables)
                    {
                        // The table is skipped when none of its cells carries this anchor.
                        var dataCell = table.Cells.FirstOrDefault(c => c.Anchor.Id == anchorId);
                        if (dataCell == null)
                        {
                            continue;
                        }

                        // Only the table holding the cell is mapped against the SQL tables found
                        // for the context; the first mapping is used.
                        var tableMapping = this._sqlTableMapper.Map(table.Yield(), tables)
                                               .FirstOrDefault();
                        if (tableMapping == null)
                        {
                            continue;
                        }

                        // Exactly one anchor is passed in, so Single expects one value back; any
                        // other count throws and falls into the general catch, discarding all
                        // results.
                        cells[i] = this._sqlFixedTableService.GetValues(
                                             new SqlFixedTableImportContext(this, context, tableMapping),
                                             new[] { dataCell.Anchor })
                                         .Single();

                        // Stops at the first table that produced a value, so later tables with the
                        // same anchor are not read.
                        break;
                    }
                }
            }
            catch (SqlContextNotFoundException)
            {
                // A missing context replaces every slot, including any already filled, with the
                // fallback marker.
                return Enumerable
                    .Repeat(ContextNotFoundFallbackValue.Some(), anchorIds.Count)
                    .ToList();
            }
            catch (Exception e)
            {
                // Any other failure is logged, and every slot becomes None.
                this._logger.Error($"Unknown error occurred while getting cell data. {e}");

                return Enumerable
                    .Repeat(Option<string>.None(), anchorIds.Count)
                    .ToList();
            }

            return cells;
        }

        /// <summary>
        /// Applies connection to all tables in document.
        /// </summary>
        public async void ApplyToAllTablesAsync()
        {
            // Passes every table of the current document together with this connection to the link
            // manager.
            await this._sqlLinkManager.ApplySqlAdaptorToTablesAsync(this._tablesDocumentEditor.Tables, this);
        }

        private static SqlConnectionStringProvider GetConnectionStringProvider()
        {
            return new SqlConnectionStringProvider();
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a T-SQL string literal; for example, a'b
        /// becomes a''b. Null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value) => value?.Replace("'", "''");

        /// <summary>
        /// Returns true or false from the server's answer, or null when the check itself could not
        /// be completed; Open treats only false as "database not found".
        /// </summary>
        private bool? TryCheckIfDatabaseExists()
        {
            try
            {
                // Uses the same server and credentials but targets master, so the query works even
                // when the configured database cannot be opened.
                var connectionString = GetConnectionStringProvider().CreateConnectionString(
                    this.Server,
                    "master",
                    this.AuthenticationMethod,
                    this.LoginInfo.UserName,
                    this.LoginInfo.Password);
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    // The query returns one row with one column holding 'True' or 'False'; Single
                    // throws if the shape differs, and that exception is caught and logged,
                    // leading to null.
                    if (bool.TryParse(
                            this._sqlRowReader.ReadRows(
                                    "IF EXISTS(SELECT * FROM sys.sysdatabases WHERE Name='" + EscapeSqlLiteral(this.Database) +
                                    "') SELECT 'True' ELSE SELECT 'False'",
                                    connection
                                )
                                .Single()
                                .Single()
                                .ToString(),
                            out var exists))
                    {
                        return exists;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error($"Can't check if database {Database} exists. Reason: {e}");
            }

            // Reached after a logged exception or when the returned text is not a boolean.
            return null;
        }

        private void CheckTables()
        {
            // Both the context table and the data table named in the app settings must pass; the
            // first failure throws and ends Open in its catch.
            CheckTable(CustomAppSettingsSectionBase<SqlAppSettings>.Current.ContextTableName);
            CheckTable(CustomAppSettingsSectionBase<SqlAppSettings>.Current.DataTableName);
        }

        private void CheckTable(string tableName)
        {
            // Lists every schema holding a table with this name; each row is (table_name,
            // table_schema), which GetSchemaName relies on.
            var tablesData = this._sqlRowReader
                                 .ReadRows(
                                     $"SELECT table_name, table_schema FROM information_schema.tables WHERE table_name = '{EscapeSqlLiteral(tableName)}'",
                                     this._connection)
                                 .ToReadOnly();

            // No table of this name in any schema is reported as "table not found".
            if (tablesData.Count == 0)
            {
                throw new InvalidOperationException(
                    string.Format(Resources.SqlTableNotFoundErrorMessage, tableName));
            }

            // Without a configured schema, the login's default schema from SCHEMA_NAME() is the
            // one expected.
            var currentSchema = string.IsNullOrWhiteSpace(Schema)
                                    ? this._sqlRowReader
                                          .ReadRows("SELECT SCHEMA_NAME()", this._connection)
                                          .Single()
                                          .Single()
                                          .ToString()
                                    : Schema;

            // The schema match ignores case, so "DBO" matches "dbo".
            if (tablesData.Any(t => string.Equals(GetSchemaName(t), currentSchema, StringComparison.InvariantCultureIgnoreCase)))
            {
                return;
            }

            // With one match, the message names the schema the table was actually found in. For
            // example, a table only in dbo with Schema "rpt" reports rpt, the table name and dbo.
            // With several matches, none in the expected schema, the message names only the
            // expected schema and the table.
            throw tablesData.Count == 1
                      ? new InvalidOperationException(
                          string.Format(
                              Resources.SqlWrongSchemaErrorMessage,
                              currentSchema,
                              tableName,
                              tablesData.Single()[1]))
                      : new InvalidOperationException(string.Format(Resources.SqlSchemaNotFoundErrorMessage, currentSchema, tableName));
        }

        /// <summary>
        /// Index 1 is table_schema because of the column order in the SELECT in CheckTable.
        /// </summary>
        private static string GetSchemaName(IReadOnlyList<object> row) => row[1].ToString();
    }
}
