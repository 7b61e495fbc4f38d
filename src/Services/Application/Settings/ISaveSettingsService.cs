/*
 * Contract for saving settings changes, either for a given SettingsBase instance or without naming
 * one.
 */
namespace Services.Application.Settings
{
    using System.Configuration;
    using Events;
    using JetBrains.Annotations;
    using Prism.Events;

    [UsedImplicitly]
    internal interface ISaveSettingsService
    {

        void SaveChanges(SettingsBase settings);
        void SaveChanges();
    }
}
