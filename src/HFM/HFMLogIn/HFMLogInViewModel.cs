namespace HFM.HFMLogIn {
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Common.Commands;
    using Common.ViewModelInfrastructure;
    using global::Data;

    using EnsureThat;

    using FluentValidation;

    using GalaSoft.MvvmLight.CommandWpf;

    using Kent.Boogaart.HelperTrinity.Extensions;

    using Properties;

    using Services.Application.Contracts;

    /// <summary>
    /// ViewModel for <see cref="HFMLogInDialog" />.
    /// </summary>
    /// <seealso cref="Common.ViewModelInfrastructure.ValidatableViewModel" />
    public class HFMLogInViewModel : ValidatableViewModel {
        private const string BusyStateKey = "HFMLogInViewModel";
        private readonly IBusyService _busyService;
        private bool _justTriedConnecting;
        private string _userName;
        private string _password;
        private string _domain;
        private ConnectionDetails _connectionDetails;
        private bool _doesSupportDomain;

        /// <summary>
        /// Occurs when a window should request to be closed.
        /// </summary>
        public event EventHandler<RequestCloseEventArgs> RequestClose;

        /// <summary>
        /// Initializes a new instance of the <see cref="HFMLogInViewModel"/> class.
        /// </summary>
        /// <param name="busyService">The busy service.</param>
        public HFMLogInViewModel(IBusyService busyService) {
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            this._busyService = busyService;
            // The key is shared with the busy token in DoConnectAsync, so the UI bound to
            // BusyState shows that token's message.
            this.BusyState = busyService.GetBusyState(BusyStateKey);

            // CanConnect blocks the command until both user name and password are non-blank.
            this.ConnectCommand = new AsyncRelayCommand(this.DoConnectAsync, this.CanConnect);
            this.CancelCommand = new RelayCommand(this.DoCancel);
        }

        /// <summary>
        /// Gets the busy state.
        /// </summary>
        public BusyState BusyState { get; }

        /// <summary>
        /// Gets or sets the connection of this ViewModel.
        /// </summary>
        /// <value>
        /// The connection.
        /// </value>
        public DataConnections.HFMConnectionBase Connection { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is connection valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is connection valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsConnectionValid { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this view model just tried connecting.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this view model just tried connecting; otherwise, <c>false</c>.
        /// </value>
        public bool JustTriedConnecting {
            get {
                return this._justTriedConnecting;
            }

            private set {
                if (!this.SetValue(ref this._justTriedConnecting, value)) {
                    return;
                }

                // Revalidates every field when the flag changes, so the connection error appears
                // or clears on both fields at once.
                this.ValidateAllAsync();
            }
        }

        /// <summary>
        /// Gets or sets the connection details.
        /// </summary>
        /// <value>
        /// The details.
        /// </value>
        public ConnectionDetails ConnectionDetails {
            get {
                return this._connectionDetails;
            }

            set {
                this.SetValue(ref this._connectionDetails, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName {
            get {
                return this._userName;
            }

            set {
                if (!this.SetAndValidateValue(ref this._userName, value)) {
                    return;
                }

                // Any credential edit clears the last attempt's result, so a stale error stops
                // showing as soon as the user types.
                this.JustTriedConnecting = false;
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password {
            get {
                return this._password;
            }

            set {
                if (!this.SetAndValidateValue(ref this._password, value)) {
                    return;
                }

                this.JustTriedConnecting = false;
            }
        }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>
        /// The domain.
        /// </value>
        public string Domain {
            get {
                return this._domain;
            }

            set {
                if (!this.SetValue(ref this._domain, value)) {
                    return;
                }

                // Domain has no validation rule of its own, but changing it still clears the
                // previous connection error.
                this.JustTriedConnecting = false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the HFM instance this view model tries to connect to supports domains.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the HFM instance this view model tries to connect to  supports domains; otherwise, <c>false</c>.
        /// </value>
        public bool DoesSupportDomain {
            get {
                return this._doesSupportDomain;
            }

            set {
                this.SetValue(ref this._doesSupportDomain, value);
            }
        }

        /// <summary>
        /// Gets the connect command.
        /// </summary>
        /// <value>
        /// The connect command.
        /// </value>
        public ICommand ConnectCommand { get; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public ICommand CancelCommand { get; }

        private bool CanConnect() {
            return !string.IsNullOrWhiteSpace(this.UserName) &&
                   !string.IsNullOrWhiteSpace(this.Password);
        }

        private async Task DoConnectAsync() {
            // Disposing the token ends the busy display even if login throws.
            using (BusyStateToken token = this._busyService.GetBusyStateToken(BusyStateKey)) {
                token.State.Message = Resources.HFMLogInViewModelBusyMessage;
                // Domain, user name and password must be on the connection before TryLoginAsync
                // opens it.
                this.Connection.Domain = this.Domain;
                this.SetupLoginInfo();
                // IsConnectionValid must be set before JustTriedConnecting, because setting the
                // flag runs validation, which reads IsConnectionValid.
                this.IsConnectionValid = await this.TryLoginAsync();
                this.JustTriedConnecting = true;
                // The user name is saved whether or not login succeeded.
                this.SaveUserName();
            }

            // Closing happens after the using block, so the busy state is released before the
            // dialog goes away; on failure it stays open showing the error.
            if (this.IsConnectionValid) {
                this.RaiseRequestClose(true);
            }
        }

        /// <summary>
        /// Cancels the dialog.
        /// </summary>
        public void DoCancel() {
            // Drops any password the connection cached, so a cancelled dialog leaves no password
            // behind.
            this.Connection.ClearCachedPassword();
            this.RaiseRequestClose(false);
        }

        protected override IValidator GetValidator() {
            return new HfmLogInViewModelValidator();
        }

        private void SetupLoginInfo() {
            // Cleared first so the login that follows uses only the password just typed.
            this.Connection.ClearCachedPassword();
            // Edits a clone and hands it back through SetLoginInfo instead of changing the current
            // LoginInfo in place.
            var newLoginInfo = this.Connection.LoginInfo.Clone();
            newLoginInfo.UserName = this.UserName;
            newLoginInfo.Password = this.Password;
            this.Connection.SetLoginInfo(newLoginInfo);
        }

        private async Task<bool> TryLoginAsync() {
            // we do not want to block the UI-thread
            return await Task.Run(() => {
                // Opens the clusters when the connection needs credentials for them, otherwise the
                // application.
                return this.Connection.NeedCredentialsForCluster ?
                    this.Connection.OpenClusters(this.Password) :
                    this.Connection.OpenApplication(this.Password, true);

            });
        }

        private void SaveUserName() {
            // Save writes the value to the user's settings store, so it is kept for the next
            // session.
            Settings.Default.HFMUserName = this.UserName;
            Settings.Default.Save();
        }

        private void RaiseRequestClose(bool? arg) {
            // Raise copes with having no subscribers, so closing does nothing unless a dialog has
            // called Initialise.
            this.RequestClose.Raise(this, new RequestCloseEventArgs { Value = arg });
        }
    }
}
