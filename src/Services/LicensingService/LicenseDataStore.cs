/*
 * Keeps the licence data and licence code in the application's user settings. Each setter writes
 * the value and saves the settings straight away. The Has methods treat null, empty and
 * whitespace-only values as absent.
 */
using Common.Properties;
using Services.Contracts.License;

namespace Services.LicensingService
{
    internal sealed class LicenseDataStore : ILicenseDataStore
    {
        #region Properties

        public string LicenseData
        {
            get
            {
                return Settings.Default.LicenseData;
            }
            set
            {
                Settings.Default.LicenseData = value;
                // Save runs on every assignment, so the value lasts beyond a restart; setting both
                // properties saves twice.
                Settings.Default.Save();
            }
        }

        public string LicenseCode
        {
            get
            {
                return Settings.Default.LicenseCode;
            }
            set
            {
                Settings.Default.LicenseCode = value;
                Settings.Default.Save();
            }
        }

        #endregion

        #region Methods

        public bool HasLicenseData()
        {
            // For example, "   " returns false, the same as null.
            return !string.IsNullOrWhiteSpace(LicenseData);
        }

        public bool HasLicenseCode()
        {
            return !string.IsNullOrWhiteSpace(LicenseCode);
        }

        #endregion
    }
}
