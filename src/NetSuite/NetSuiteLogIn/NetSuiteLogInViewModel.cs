/*
 * Backs the login dialog: it holds the user name and password, validates them, and on confirm
 * pushes them into the connection and tries to open it. JustTriedConnecting and IsConnectionValid
 * feed the validator's connection-error rule. Editing either credential resets
 * JustTriedConnecting, so a stale error clears. The outcome decides whether the dialog confirms or
 * shows the connection's last error, and the user name is saved to settings after every attempt.
 */
using System.Threading.Tasks;
using Common;
using Common.Interaction;
using DataAdaptors.Common;
using DataAdaptors.Common.Exceptions;
using EnsureThat;
using FluentValidation;
using NetSuite.DataConnections;
using NetSuite.Properties;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;

namespace NetSuite.NetSuiteLogIn
{
    public class NetSuiteLogInViewModel : ConfirmationDialogViewModelBase
    {
        private const string BusyStateKey = "NetSuiteLogInViewModel";
        private readonly IBusyService _busyService;
        private readonly IMessageService _messageService;
        private bool _justTriedConnecting;
        private string _userName;
        private string _password;
        private ConnectionDetails _connectionDetails;

        public NetSuiteLogInViewModel(IBusyService busyService, IMessageService messageService,
            NetSuiteDataConnection connection) :
            base()
        {
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            _busyService = busyService;
            _messageService = messageService;

            BusyState = busyService.GetBusyState(BusyStateKey);
            Connection = connection;
            // connection is not checked but is read at once, so a null connection throws here.
            ConnectionDetails = new ConnectionDetails(connection.Name, connection.LoginAccount);
            // Assigning through the property validates the saved name and sets JustTriedConnecting
            // to false.
            UserName = Settings.Default.NetSuiteUserName;
        }

        public BusyState BusyState { get; }

        public NetSuiteDataConnection Connection { get; set; }
        public bool IsConnectionValid { get; private set; }

        public bool JustTriedConnecting
        {
            get => _justTriedConnecting;
            private set
            {
                // Revalidation runs only on a real change. It is needed because the UserName and
                // Password rules read this flag, and changing it does not otherwise re-run them.
                // The call is not awaited.
                if (!SetValue(ref _justTriedConnecting, value)) return;
                // trigger validation of the whole model to force re-evaluation of rules like CauseNoConnectionError.
                ValidateAllAsync();
            }
        }

        public ConnectionDetails ConnectionDetails
        {
            get => _connectionDetails;
            set => SetValue(ref _connectionDetails, value);
        }

        public string UserName
        {
            get => _userName;
            set
            {
                // Any edit clears the post-attempt state, so an error shown after a failed login
                // disappears once the name changes.
                if (!SetAndValidateValue(ref _userName, value)) return;
                JustTriedConnecting = false;
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                if (!SetAndValidateValue(ref _password, value)) return;
                JustTriedConnecting = false;
            }
        }

        protected override bool CanConfirm()
        {
            // Checks only for non-blank values; the connection result plays no part in this gate.
            return !string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password);
        }

        protected override async Task DoConfirmAsync()
        {
            await DoConnectAsync();
        }

        private async Task DoConnectAsync()
        {
            // The busy token is disposed before confirming or showing an error, so the busy
            // message ends first.
            using (var token = _busyService.GetBusyStateToken(BusyStateKey))
            {
                token.State.Message = Resources.NetSuiteLogInViewModelBusyMessage;
                SetupLoginInfo();
                // IsConnectionValid is set before JustTriedConnecting because setting the flag
                // triggers revalidation, which must read the new result. In the reverse order, the
                // rules would judge by the previous outcome.
                IsConnectionValid = await TryLoginAsync();
                JustTriedConnecting = true;
                // Runs whether or not the login succeeded.
                SaveUserName();
            }
            if (IsConnectionValid)
                DoConfirm();
            else
                _messageService.ShowError(Connection.LastOpenConnectionError);
        }

        protected override void DoCancel()
        {
            // Clears the connection's cached password before closing, just as SetupLoginInfo does
            // before each attempt.
            Connection.ClearCachedPassword();
            base.DoCancel();
        }

        protected override IValidator GetValidator()
        {
            return new NetSuiteLogInViewModelValidator();
        }

        private void SetupLoginInfo()
        {
            Connection.ClearCachedPassword();
            // Edits the object returned by Clone and hands it back through SetLoginInfo instead of
            // changing Connection.LoginInfo in place.
            var loginInfo = Connection.LoginInfo.Clone();
            loginInfo.UserName = UserName;
            loginInfo.Password = Password;

            Connection.SetLoginInfo(loginInfo);
        }

        private async Task<bool> TryLoginAsync()
        {
            return await Connection.OpenApplicationAsync(Password, true);
        }

        private void SaveUserName()
        {
            Settings.Default.NetSuiteUserName = UserName;
            Settings.Default.Save();
        }
    }
}
