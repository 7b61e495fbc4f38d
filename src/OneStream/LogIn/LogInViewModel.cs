/*
 * Drives the OneStream log-in dialog for one connection: it holds the user name, the password and
 * the choice of whether typed credentials are used, and checks them through
 * LogInViewModelValidator. On confirm it writes those credentials into the connection, generates a
 * token, pings the application and then opens the connection on a worker thread. The user name is
 * kept in the settings' LastUser and prefilled the next time the dialog opens. Cancelling clears
 * any cached password on the connection before the base cancel runs.
 */
using System;
using System.Threading.Tasks;
using FluentValidation;
using DataAdaptors.Common.Properties;
using EnsureThat;
using Prism.Logging;
using OneStream.Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Common.Extensions;
using Common.Interaction;
using OneStream.Models;

namespace OneStream.LogIn
{
    public sealed class LogInViewModel : ConfirmationDialogViewModelBase
    {
        private readonly OneStreamDataConnection _connection;
        private readonly IBusyService _busyService;
        private readonly IMessageService _messageService;
        private readonly IOneStreamApiService _oneStreamApiService;
        private readonly ILoggerFacade _logger;
        private string _userName;
        private string _password;
        /// <summary>
        /// Starts true, so typed credentials are expected unless the user switches this off; while
        /// it is false, the validator does not require a user name or password.
        /// </summary>
        private bool _useUserNameAndPassword = true;

        public LogInViewModel(OneStreamDataConnection connection, IBusyService busyService, IMessageService messageService, IAzureAdService azureAdService, IOneStreamApiService oneStreamApiService, ILoggerFacade logger)
        {
            EnsureArg.IsNotNull(connection, nameof(connection));
            EnsureArg.IsNotNull(busyService, nameof(busyService));
            EnsureArg.IsNotNull(messageService, nameof(messageService));
            EnsureArg.IsNotNull(azureAdService, nameof(azureAdService));
            EnsureArg.IsNotNull(logger, nameof(logger));

            _busyService = busyService;
            _connection = connection;
            _messageService = messageService;
            _oneStreamApiService = oneStreamApiService;
            _logger = logger;

            // Busy state is looked up under the same key that DoConfirmAsync uses for its busy
            // token, so this state follows the log-in work.
            BusyState = _busyService.GetBusyState(nameof(LogInViewModel));

            // A saved LastUser prefills the user name. An empty value, which SaveCredentials
            // writes when credentials were not typed, leaves the field unset.
            if (!string.IsNullOrWhiteSpace(Properties.Settings.Default.LastUser))
            {
                _useUserNameAndPassword = true;
                _userName = Properties.Settings.Default.LastUser;
            }

            // Runs every rule up front, so a missing user name or password or an invalid binding
            // shows before the user edits anything.
            ValidateAllAsync();
        }

        public BusyState BusyState { get; }

        public string Name => _connection.Name;

        /// <summary>
        /// For example, a binding named Sales of type Cube shows as "Sales (Cube)".
        /// </summary>
        public string Binding => $"{_connection.Binding.Name} ({_connection.Binding.Type})";

        public bool HasValidBinding => _connection.Binding.IsValid;

        public string Application => _connection.Application;

        public bool AllowCommonUserLogin => OneStreamAppSettings.Current.AllowCommonUserLogin;

        public bool UseUserNameAndPassword
        {
            get => _useUserNameAndPassword;
            set
            {
                // SetValue returns false when the value did not change, so there is nothing to
                // revalidate.
                if (!SetValue(ref _useUserNameAndPassword, value))
                {
                    return;
                }

                // The user name and password rules both depend on this flag, so they are rerun
                // whenever it flips; otherwise errors from the old setting would remain.
                ValidateAsync(nameof(UserName));
                ValidateAsync(nameof(Password));
            }
        }

        public string UserName
        {
            get => _userName;
            set => SetAndValidateValue(ref _userName, value);
        }

        public string Password
        {
            get => _password;
            set => SetAndValidateValue(ref _password, value);
        }

        protected override void DoCancel()
        {
            // Drops any cached password so that a cancelled dialog leaves no credentials on the
            // connection.
            _connection.ClearCachedPassword();
            base.DoCancel();
        }

        protected override IValidator GetValidator() => new LogInViewModelValidator();

        protected override async Task DoConfirmAsync()
        {
            // The busy token is disposed when the block exits, including after a caught exception.
            using (_busyService.GetBusyStateToken(nameof(LogInViewModel), Resources.LogInDialogBusyMessage))
            {
                try
                {
                    // Credentials are placed on the connection before token generation and open.
                    // Each later step awaits the one before it, and a throw at any step skips the
                    // rest and goes to the catch.
                    SetCredentials();
                    await _connection.GenerateTokenAsync();
                    await PingApplicationAsync();
                    await Task.Run(() => _connection.Open(shouldForceLogin: false));
                    // Runs before the state check, so the user name is stored whenever Open
                    // returns without throwing, even if the state is not Opened.
                    SaveCredentials();

                    if (IsConnectionOpened())
                    {
                        DoConfirm();
                    }
                    else
                    {
                        // Open can return without an exception yet leave the connection unopened;
                        // in that case its LastError is shown and the dialog stays up.
                        _messageService.ShowError(_connection.LastError);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex.ToString());
                    _messageService.ShowError(ex.Message);
                }
            }
        }

        private void SetCredentials()
        {
            // Both are cleared on every attempt, including attempts that do not use typed
            // credentials.
            _connection.ClearCachedPassword();
            _connection.ClearLoggingCancelInfo();

            // Without typed credentials, LoginInfo keeps whatever it already held.
            if (!UseUserNameAndPassword)
                return;

            _connection.LoginInfo.UserName = UserName;
            _connection.LoginInfo.Password = Password;
        }

        private async Task PingApplicationAsync()
        {
            await _oneStreamApiService.PingApplicationAsync(_connection);
        }

        private void SaveCredentials()
        {
            Properties.Settings.Default.LastUser = UseUserNameAndPassword ? UserName : string.Empty;
            Properties.Settings.Default.Save();
        }

        private bool IsConnectionOpened() => _connection.State == ConnectionState.Opened;
    }
}
