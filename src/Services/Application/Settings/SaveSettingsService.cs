/*
 * Saves one or all registered settings objects, bracketing the work with SaveSettingsStartedEvent
 * and then either SaveSettingsFinishedEvent or SaveSettingsCancelledEvent, so handlers such as
 * SaveSettingsSaga let the underlying Save calls through. On failure it raises Cancelled and
 * rethrows the exception.
 */
using System.Configuration;
using Common.Events;
using EnsureThat;
using Services.Application.Contracts.Settings;
using Services.Application.Settings.Events;

namespace Services.Application.Settings
{
    internal sealed class SaveSettingsService : ISaveSettingsService
    {
        private readonly IApplicationSettingsContainer _applicationSettingsContainer;

        public SaveSettingsService(IApplicationSettingsContainer applicationSettingsContainer)
        {
            Ensure.That(applicationSettingsContainer, nameof(applicationSettingsContainer)).IsNotNull();

            _applicationSettingsContainer = applicationSettingsContainer;
        }

        /// <summary>
        /// Finished is raised only after a successful save. On failure, Cancelled is raised and the
        /// original exception is rethrown with its stack trace.
        /// </summary>
        public void SaveChanges(SettingsBase settings)
        {
            DomainEvents.Raise(new SaveSettingsStartedEvent());
            try
            {
                settings.Save();
            }
            catch
            {
                DomainEvents.Raise(new SaveSettingsCancelledEvent());
                throw;
            }

            DomainEvents.Raise(new SaveSettingsFinishedEvent());
        }

        public void SaveChanges()
        {
            DomainEvents.Raise(new SaveSettingsStartedEvent());

            // Saving stops at the first failing object: earlier objects stay saved, later ones are
            // not attempted, and a single Cancelled event takes the place of Finished.
            foreach (ApplicationSettingsBase settings in _applicationSettingsContainer.SettingsCollection)
            {
                try
                {
                    settings.Save();
                }
                catch
                {
                    DomainEvents.Raise(new SaveSettingsCancelledEvent());
                    throw;
                }
            }
            DomainEvents.Raise(new SaveSettingsFinishedEvent());
        }
    }
}
