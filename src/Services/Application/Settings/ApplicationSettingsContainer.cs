/*
 * Keeps the registered application settings objects in insertion order and announces each
 * registration as a SettingsRegisteredEvent through DomainEvents; SaveSettingsSaga implements a
 * handler for that event. Other services read SettingsCollection to upgrade or save every
 * registered object.
 */
using System.Collections.Generic;
using System.Configuration;
using Common.Events;
using EnsureThat;
using Services.Application.Contracts.Settings;
using Services.Application.Settings.Events;

namespace Services.Application.Settings
{
    internal sealed class ApplicationSettingsContainer : IApplicationSettingsContainer
    {
        private readonly ICollection<ApplicationSettingsBase> _settingsCollection = new List<ApplicationSettingsBase>();

        public IEnumerable<ApplicationSettingsBase> SettingsCollection => _settingsCollection;

        /// <summary>
        /// There is no duplicate check, so registering the same instance twice lists it twice and
        /// raises the event twice. The object is added before the event, so handlers already find
        /// it in the collection.
        /// </summary>
        public void Register(ApplicationSettingsBase settings)
        {
            Ensure.That(settings, nameof(settings)).IsNotNull();

            AddSettingsToCollection(settings);
            RaiseSettingsRegistered(settings);
        }

        private static void RaiseSettingsRegistered(ApplicationSettingsBase settings)
        {
            DomainEvents.Raise(new SettingsRegisteredEvent(settings));
        }

        private void AddSettingsToCollection(ApplicationSettingsBase settings)
        {
            _settingsCollection.Add(settings);
        }
    }
}
