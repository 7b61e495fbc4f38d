/*
 * Shared form state and commands for creating or editing a SQL connection. The fields start from
 * the server, database and schema last saved in settings, and Initialize then overwrites them from
 * a connection and validates everything. Connect toggles: while disconnected, it copies the form
 * onto the connection and shows the login dialog. Otherwise it closes the connection. Derived
 * classes supply the connect, save and disconnect-change behaviour. Save helpers write name,
 * schema and the all-tables flag and persist the last used server, database and schema.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using EnsureThat;
using FluentValidation;
using Common.ViewModelInfrastructure;
using Common.Commands;
using Sql.Models;
using Sql.Properties;
using Services.Application.Contracts;

namespace Sql.ViewModels
{
	/// <summary>
	/// Exposes Server, Database, IsDisconnected properties, as well as Connect, Cancel, Save commands.
	/// </summary>
	internal abstract class SqlDataConnectionViewModelBase : ValidatableViewModel
	{
		private readonly IBusyService _busyService;
        /// <summary>
        /// Defaults come from the last saved settings, or an empty string when nothing was saved.
        /// </summary>
        private string _database = Settings.Default.LastDatabase ?? string.Empty;
        private bool _isDisconnected;
        private string _name = string.Empty;
        private string _schema = Settings.Default.LastSchema ?? string.Empty;
        private bool _shouldUseForAllTables;
        private string _server = Settings.Default.LastServer ?? string.Empty;

		protected SqlDataConnectionViewModelBase(
			SqlDataConnectionEditorViewModel parent,
			IBusyService busyService,
			Func<SqlDataConnection, SqlLogInViewModel> sqlLogInViewModelFactory)
		{
            Ensure.That(parent, nameof(parent)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            Ensure.That(sqlLogInViewModelFactory, nameof(sqlLogInViewModelFactory)).IsNotNull();

            Parent = parent;
			_busyService = busyService;
			ConnectCommand = new AsyncRelayCommand(DoConnectAsync, CanConnect);
			CancelCommand = new AsyncRelayCommand(DoCancel);
			SaveCommand = new AsyncRelayCommand(DoSaveAsync, CanSave);
		}

		protected SqlDataConnectionEditorViewModel Parent { get; }

        public abstract string SaveButtonText { get; }

		public ICommand ConnectCommand { get; }

		public ICommand CancelCommand { get; }

		public ICommand SaveCommand { get; }

		public string Name
        {
            get => _name;
            set => SetAndValidateValue(ref _name, value, nameof(Name));
        }

        public string Server
		{
			get => _server;
			set => SetAndValidateValue(ref _server, value, nameof(Server));
		}

		public string Database
		{
			get => _database;
			set => SetAndValidateValue(ref _database, value, nameof(Database));
		}

        public string Schema
        {
            get => _schema;
            set => SetAndValidateValue(ref _schema, value, nameof(Schema));
        }

		public bool IsDisconnected
		{
			get => _isDisconnected;
			set
			{
				// The derived-class hook runs only when SetAndValidateValue returns true.
				if (SetAndValidateValue(ref _isDisconnected, value, nameof(IsDisconnected)))
				{
					OnIsDisconnectedChanged();
				}
			}
		}

        public bool ShouldUseForAllTables
        {
            get => _shouldUseForAllTables;
            // Set without validation, because no rule covers this flag.
            set => SetValue(ref _shouldUseForAllTables, value, nameof(ShouldUseForAllTables));
        }

		private bool CanSave()
		{
			// Any validation error blocks saving, including being disconnected, since the form
			// validator requires IsDisconnected to be false.
			return !HasErrors;
		}

		protected virtual Task DoSaveAsync()
		{
            return Task.CompletedTask;
		}

		private void DoCancel()
		{
			Parent.FinishEditing();
		}

		private bool CanConnect()
		{
			// Connecting depends only on Database being valid, not on the whole form.
			return IsValid(nameof(Database));
		}

		protected virtual Task DoConnectAsync()
		{
            return Task.CompletedTask;
		}

		protected virtual void OnIsDisconnectedChanged()
		{
        }

		protected void Initialize(SqlDataConnection connection)
		{
			// A null connection yields null text fields, IsDisconnected true (null is not Opened)
			// and the all-tables flag false.
			Name = connection?.Name;
            Server = connection?.Server;
			Database = connection?.Database;
            Schema = connection?.Schema;
			IsDisconnected = connection?.State != ConnectionState.Opened;
            ShouldUseForAllTables = connection?.ShouldUseForAllTables != null && (bool) connection?.ShouldUseForAllTables;
			// All rules are checked once, after every value has been loaded, so rules involving
			// several fields see the final state.
			ValidateAllAsync();
		}

		protected Task ConnectInternal(SqlDataConnection connection)
		{
			// Connect acts as a toggle: log in while disconnected, close otherwise.
			if (IsDisconnected)
			{
                connection.Name = Name;
				connection.Server = Server;
				connection.Database = Database;
				connection.Schema = Schema;
				// The cancellation flag is cleared before the dialog so an earlier cancelled login
				// does not carry over.
				connection.LoginInfo.IsCancelledLoggingProcess = false;
				using (GetBusyStateToken(Resources.SqlLogInDialogBusyMessage))
				{
					connection.ShowLogInDialog();
					// Only the Closed state counts as disconnected after the dialog, which also
					// triggers OnIsDisconnectedChanged when the value changes.
					IsDisconnected = connection.State == ConnectionState.Closed;
				}
			}
            else
            {
                Disconnect(connection);
            }
			return Task.CompletedTask;
		}

		protected IDisposable GetBusyStateToken(string message)
		{
			return _busyService.GetBusyStateToken("DataConnectionManagerBusyState", message);
		}

		protected async Task SavePropertiesToConnectionAsync(SqlDataConnection connection)
		{
            connection.Name = Name;
			connection.Schema = Schema;
            // Applying to all tables runs only when the flag goes from false to true, not on every
            // save.
            var changedFromFalseToTrue = !connection.ShouldUseForAllTables && ShouldUseForAllTables;
            connection.ShouldUseForAllTables = ShouldUseForAllTables;
		    if (changedFromFalseToTrue)
		    {
		        using (GetBusyStateToken(Resources.SqlSavingConnectionBusyMessage))
		        {
                    // The apply step runs on the thread pool while the busy token is held.
                    await Task.Run(() => connection.ApplyToAllTablesAsync());
                }		        
		    }
		}

        protected void SaveLastDatabase()
        {
            // These values become the field defaults the next time a form is created.
            Settings.Default.LastServer = Server;
            Settings.Default.LastDatabase = Database;
            Settings.Default.LastSchema = Schema;
            Settings.Default.Save();
        }

		private void Disconnect(SqlDataConnection connection)
		{
			connection.Close();
			IsDisconnected = true;
		}
	}
}
