using Data;

namespace Services.Contracts.License
{
    /// <summary>
    ///     Interface ILicenseDataStore
    /// </summary>
    public interface ILicenseDataStore
    {
        /// <summary>
        ///     Gets or sets the license data.
        /// </summary>
        /// <value>The license data.</value>
        string LicenseData { get; set; }

        /// <summary>
        ///     Gets or sets the license code.
        /// </summary>
        /// <value>The license code.</value>
        string LicenseCode { get; set; }

        /// <summary>
        ///     Determines whether this instance has license data.
        /// </summary>
        /// <returns><c>true</c> if this instance has license data; otherwise, <c>false</c>.</returns>
        bool HasLicenseData();

        /// <summary>
        ///     Determines whether this instance has a license code.
        /// </summary>
        /// <returns><c>true</c> if this instance has license code; otherwise, <c>false</c>.</returns>
        bool HasLicenseCode();
    }
}
