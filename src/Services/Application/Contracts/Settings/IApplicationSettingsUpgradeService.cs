/*
 * Contract for upgrading stored user settings when an upgrade is needed.
 */
namespace Services.Application.Contracts.Settings
{
    public interface IApplicationSettingsUpgradeService
    {
        void UpgradeUserSettingsIfNeeded();
    }
}
