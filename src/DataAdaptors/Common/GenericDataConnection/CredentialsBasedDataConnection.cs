/*
 * Adds a per-connection set of login details to GenericDataConnection, with ways to set, copy and
 * clear them.
 */
using Common;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common.Contracts;
using Omu.ValueInjecter;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Versioning;

namespace DataAdaptors.Common.GenericDataConnection
{
    public abstract class CredentialsBasedDataConnection : GenericDataConnection
    {
        public UserLoginInfo LoginInfo { get; } = new UserLoginInfo();

        public CredentialsBasedDataConnection(
            System.Guid id,
            ICurrentDocumentService currentDocumentService,
            ITimeStampGenerator timeStampGenerator,
            IGenericDataConnectionFactory genericDataConnectionFactory,
            IPropertyChangeTracker<GenericDataConnection> propertyChangeTracker)
            : base(id, currentDocumentService, timeStampGenerator, genericDataConnectionFactory, propertyChangeTracker)
        {
        }

        public void SetLoginInfo(string userName, string password)
        {
            // Assigning new credentials marks them not valid until other code sets the flag again.
            LoginInfo.AreCredentialsValid = false;
            LoginInfo.UserName = userName;
            LoginInfo.Password = password;
        }

        public void SetLoginInfo(UserLoginInfo userLoginInfo)
        {
            // ValueInjecter copies every same-named property, so the validity and cancellation
            // flags are taken from the source instead of being reset.
            LoginInfo.InjectFrom(userLoginInfo);
        }

        public void ClearCachedPassword()
        {
            LoginInfo.AreCredentialsValid = false;
            LoginInfo.UserName = string.Empty;
            LoginInfo.Password = string.Empty;
        }

        public void ClearLoggingCancelInfo()
        {
            // Acts only after a cancelled login: it drops the password and the cancelled flag but
            // keeps the user name.
            if (LoginInfo != null && LoginInfo.IsCancelledLoggingProcess)
            {
                LoginInfo.Password = string.Empty;
                LoginInfo.IsCancelledLoggingProcess = false;
            }
        }
    }
}
