/*
 * Declares the licensing contract: initialization, loading license data and code with local and
 * user flags, validation, display details and messages, and access checks by license level,
 * authority ID or data provider type.
 */
using Data;
using System;

namespace Services.Interfaces
{
    public interface ILicensingService
    {
        void VerifyLicense();

        void ShowLicenseDialog();

        void Initialize();

        void LoadLicense(string licenseData, string licenseCode, bool isLocallyGenerated, bool isUserLicense);

        LicenseDisplayDetails GetDisplayDetails();

        LicenseValidationResult ValidateLicense();

        string GetLicensingMessage();

        bool CheckAccess(LicenseType requiredLevel);

        bool CheckAccessAndNotifyOnFailure(LicenseType requiredLevel);

        bool CheckAccess(string authorityId);

        bool CheckAccess(Type dataProviderType);

        string GenerateLicenseCode();

        string GetLicensingLoadMessage();

        bool IsAPerpertualLicense();
    }
}
