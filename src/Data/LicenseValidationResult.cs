/*
 * NotSet is 0 and the default, Licensed is 1, and the other four results follow as 2 to 5.
 */
namespace Data
{
    public enum LicenseValidationResult : byte
    {
        NotSet,
        Licensed,
        NotLicensed,
        LicenseCodeMismatch,
        LicenseFileExpired,
        LicensePeriodExpired
    }
}
