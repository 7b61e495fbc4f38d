/*
 * Holds the state of a login attempt as a view model: user name, password, whether the credentials
 * are valid and whether logging in was cancelled. Every setter raises a property-change
 * notification. Clone produces an independent copy of all four values.
 */
using Common.ViewModelInfrastructure;
using System;

namespace Common
{
    public class UserLoginInfo : ViewModel, ICloneable
    {
        #region Private members

        private string _userName;
        private string _password;
        private bool _areCredentialsValid;
        private bool _isCancelledLoggingProcess;

        #endregion

        #region Constructors

        /// <summary>
        /// Sets values through the properties, so notifications fire; the strings start empty
        /// rather than null.
        /// </summary>
        public UserLoginInfo()
        {
            AreCredentialsValid = false;
            UserName = string.Empty;
            Password = string.Empty;
            IsCancelledLoggingProcess = false;
        }

        #endregion

        #region Properties

        public string UserName
        {
            get
            {
                return _userName;
            }
            // Notifies on every assignment, even when the value is unchanged; the same holds for
            // the other setters.
            set
            {
                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public bool AreCredentialsValid
        {
            get
            {
                return _areCredentialsValid;
            }
            set
            {
                _areCredentialsValid = value;
                OnPropertyChanged(nameof(AreCredentialsValid));
            }
        }

        public bool IsCancelledLoggingProcess
        {
            get
            {
                return _isCancelledLoggingProcess;
            }
            set
            {
                _isCancelledLoggingProcess = value;
                OnPropertyChanged(nameof(IsCancelledLoggingProcess));
            }
        }

        #endregion

        #region ICloneable implementation

        /// <summary>
        /// The explicit interface method forwards to the typed Clone, so callers through ICloneable
        /// and direct callers get the same copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Builds a new instance through the property setters; strings are immutable, so sharing
        /// them between the copies is harmless.
        /// </summary>
        public UserLoginInfo Clone()
        {
            return new UserLoginInfo
            {
                AreCredentialsValid = AreCredentialsValid,
                UserName = UserName,
                Password = Password,
                IsCancelledLoggingProcess = IsCancelledLoggingProcess
            };
        }

        #endregion
    }
}
