/*
 * Collects registered ApplicationSettingsBase instances and exposes them as one enumerable
 * collection.
 */
using System.Collections.Generic;
using System.Configuration;


namespace Services.Application.Contracts.Settings
{
    public interface IApplicationSettingsContainer
    {
        IEnumerable<ApplicationSettingsBase> SettingsCollection { get; }

        void Register(ApplicationSettingsBase settings);
    }
}
