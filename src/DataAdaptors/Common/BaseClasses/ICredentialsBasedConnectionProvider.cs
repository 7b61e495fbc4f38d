using Data;

namespace DataAdaptors.Common.BaseClasses
{
    /// <summary>
    /// Instance of this interface is provider for data connections of the specified version and type
    /// </summary>
    public interface ICredentialsBasedConnectionProvider : IConnectionProvider
    {
        /// <summary>
        /// Clears internal credentials used for connetions.
        /// </summary>
        void ClearCachedCredentials();
    }
}
