/*
 * Backs a confirmation dialog that logs in to an Essbase server for one given connection. The user
 * name starts from the saved application setting and the password starts empty; both are validated
 * as they change, and confirmation is allowed only while no validation errors remain. Confirming
 * sets the credentials on the connection and opens it on a background task under a busy token. On
 * success the user name, never the password, is saved back to settings and the base confirmation
 * runs; otherwise the connection's last open error is shown.
 */
using System.Threading.Tasks;
using FluentValidation;
using Common.Interaction;
using Services.Application.Contracts;
using Essbase.Properties;
using DataAdaptors.Common.GenericDataConnection;
using Common.Enums;
using static Essbase.Enums;

namespace Essbase.EssbaseLogInDialog
{
    public sealed class EssbaseLogInViewModel : ConfirmationDialogViewModelBase
    {
        private readonly IBusyService _busyService;
        private readonly EssbaseDataConnection _connection;
        private string _userName = Settings.Default.EssbaseUserName;
        private string _password = string.Empty;

        public EssbaseLogInViewModel(EssbaseDataConnection connection, IBusyService busyService)
        {
            _busyService = busyService;
            _connection = connection;
            this.ConnectionDetails = new EssbaseConnectionDetails(connection);

            BusyState = busyService.GetBusyState(nameof(EssbaseLogInViewModel));
            // Validates once at construction so that CanConfirm reflects the initial values before
            // the user edits anything.
            ValidateAllAsync();
        }

        public EssbaseConnectionDetails ConnectionDetails { get; }

        public string UserName
        {
            get { return _userName; }
            set { SetAndValidateValue(ref _userName, value, nameof(UserName)); }
        }

        public string Password
        {
            get { return _password; }
            set { SetAndValidateValue(ref _password, value, nameof(Password)); }
        }

        public BusyState BusyState { get; }

        protected override async Task DoConfirmAsync()
        {
            // The busy token covers only setting the login and opening the connection; it is
            // released before the result is checked.
            using (var busyStateToken = _busyService.GetBusyStateToken(
                nameof(EssbaseLogInViewModel), Essbase.Properties.Resources.EssbaseLoginViewModelConnectingBusyMessage))
            {
                _connection.SetLoginInfo(UserName, Password);
                // The open runs on the thread pool, and the busy state from the token is passed to
                // the connection.
                await Task.Run(() => _connection.OpenConnectionToServer(_connection.URL, Password, Essbase.Data.MetadataLoadingType.ReloadFingerPrintMatched, busyStateToken.State));
            }
            if (IsConnectionSuccessful())
            {
                SaveUserName();
                await base.DoConfirmAsync();
            }
            else
            {
                _connection.TryShowLastOpenConnectionError();
            }
        }

        protected override bool CanConfirm()
        {
            return !HasErrors;
        }
        
        private void SaveUserName()
        {
            Settings.Default.EssbaseUserName = UserName;
            Settings.Default.Save();
        }

        protected override IValidator GetValidator()
        {
            return new EssbaseLogInViewModelValidator();
        }

        #region Helper Methods
        private bool IsConnectionSuccessful()
        {
            // A fingerprint-mismatch-only metadata status counts as a successful login even when
            // Status is not Pass.
            return _connection.Status == DataAdaptorStatus.Pass
                      || _connection.ConnectionMetadataStatus == EssbaseConnectionStatus.FingerPrintMismatchOnly;
        }
        #endregion

        public class EssbaseConnectionDetails
        {
            public EssbaseConnectionDetails(EssbaseDataConnection connection)
            {
                Name = connection.MessageDisplayName;
                URL = connection.URL;
                Server = connection.Server;
                // The server is shown only when it is not blank and differs from the default
                // server name.
                ShouldShowServer = !string.IsNullOrWhiteSpace(Server) && Server != Essbase.Data.EssbaseDataConstants.DefaultServerName;
            }

            public string Name { get; }

            public string URL { get; }

            public string Server { get; }

            public bool ShouldShowServer { get; }
        }
    }
}
