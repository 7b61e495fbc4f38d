/*
 * Login dialog for a SQL connection, offering Windows, SQL Server and Azure AD password
 * authentication and preselecting the last used mode. Connect runs under a busy token. It clears
 * the cached password, sets the chosen method and entered credentials, and opens the connection on
 * a background task. It then saves the method and login to settings, and either confirms the
 * dialog or shows the connection's last error. Cancelling clears the cached password. Changing the
 * mode revalidates login and password.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Input;
using EnsureThat;
using FluentValidation;
using Common.Commands;
using Common.Interaction;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Sql.Models;
using Sql.Properties;

namespace Sql.ViewModels
{
    /// <summary>
    /// Allows for connecting to SQL Server. 
    /// ConnectCommand connects to server.
    /// </summary>
    public sealed class SqlLogInViewModel : ConfirmationDialogViewModelBase
	{
        /// <summary>
        /// The order matters: GetLastAuthenticationMode uses index 0 as Windows and index 1 as SQL
        /// Server.
        /// </summary>
        public IReadOnlyList<AuthenticationModeViewModel> AuthenticationModes { get; } = new[]
        {
            new AuthenticationModeViewModel(AuthenticationMethod.Windows),
            new AuthenticationModeViewModel(AuthenticationMethod.SqlServer),
            new AuthenticationModeViewModel(AuthenticationMethod.AzureAdPassword)
        };

        public string WindowsUserName { get; } = WindowsIdentity.GetCurrent().Name;

        private readonly SqlDataConnection _connection;
		private readonly IBusyService _busyService;
		private readonly IMessageService _messageService;
        private AuthenticationModeViewModel _selectedAuthenticationMode;
        /// <summary>
        /// The last saved login fills the field and also decides the default mode when no method
        /// was saved.
        /// </summary>
        private string _login = Settings.Default.LastLogin;
        private string _password;

		public SqlLogInViewModel(SqlDataConnection connection, IBusyService busyService, IMessageService messageService)
		{
            Ensure.That(connection, nameof(connection)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();

			_busyService = busyService;
            _connection = connection;
            _messageService = messageService;
            Server = _connection.Server;
            Database = _connection.Database;
            _selectedAuthenticationMode = GetLastAuthenticationMode();
            BusyState = _busyService.GetBusyState(nameof(SqlLogInViewModel));
            ConnectCommand = new AsyncRelayCommand(DoConnectAsync, CanConnect);
		}

		public BusyState BusyState { get; }

        public string Server { get; }

        public string Database { get; }

        public AuthenticationModeViewModel SelectedAuthenticationMode
        {
            get => _selectedAuthenticationMode;
            set
            {
                if (SetValue(ref _selectedAuthenticationMode, value, nameof(SelectedAuthenticationMode)))
                {
                    // Login and Password are revalidated so their error state reflects the newly
                    // chosen mode.
                    ValidateAsync(nameof(Login));
                    ValidateAsync(nameof(Password));
                }
            }
        }

		public string Login
		{
			get => _login;
			set => SetAndValidateValue(ref _login, value, nameof(Login));
		}

        public string Password
        {
            get => _password;
            set => SetAndValidateValue(ref _password, value, nameof(Password));
        }

		public ICommand ConnectCommand { get; }

		protected override void DoCancel()
        {
            _connection.ClearCachedPassword();
            base.DoCancel();
        }

        protected override IValidator GetValidator()
		{
			return new SqlLogInViewModelValidator();
		}

		private AuthenticationModeViewModel GetLastAuthenticationMode()
		{
			if (string.IsNullOrWhiteSpace(Settings.Default.LastAuthenticationMethod))
			{
				// With no saved method, an empty saved login selects Windows and any saved login
				// selects SQL Server.
				return string.IsNullOrWhiteSpace(_login) ? AuthenticationModes[0] : AuthenticationModes[1];
			}
			// First throws if the saved text matches none of the three methods.
			return AuthenticationModes.First(m => m.AuthenticationMethod.ToString() == Settings.Default.LastAuthenticationMethod);
		}

		private async Task ConnectToServer()
		{
			using (_busyService.GetBusyStateToken(nameof(SqlLogInViewModel), Resources.SqlLogInDialogBusyMessage))
			{
                SetupLoginInfo();

				// The open runs on a background task so the dialog's thread is not held while
				// connecting.
				await Task.Run(() => _connection.Open(false));

                // The method and login are saved even when the connection fails to open.
                SaveCredentials();

                if (IsConnectionOpen())
                {
                    DoConfirm();
                }
                else
                {
                    _messageService.ShowError(_connection.LastError);
                }
			}
		}

        private void SetupLoginInfo()
        {
            _connection.ClearCachedPassword();

            _connection.AuthenticationMethod = SelectedAuthenticationMode.AuthenticationMethod;

            // The credentials are written into a clone, which is handed back through SetLoginInfo
            // instead of changing LoginInfo in place.
            var loginInfo = _connection.LoginInfo.Clone();
            loginInfo.UserName = Login;
			loginInfo.Password = Password;

            _connection.SetLoginInfo(loginInfo);
        }

        private void SaveCredentials()
        {
            Settings.Default.LastAuthenticationMethod = SelectedAuthenticationMode.AuthenticationMethod.ToString();
            Settings.Default.LastLogin = Login;
            Settings.Default.Save();
        }

        private bool CanConnect()
		{
			// Connecting follows the same rule as the dialog's confirm action.
			return CanConfirm();
		}

		private async Task DoConnectAsync()
		{
			await ConnectToServer();
		}

		private bool IsConnectionOpen() => _connection.State == ConnectionState.Opened;
	}
}
