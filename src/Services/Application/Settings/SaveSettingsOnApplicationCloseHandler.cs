/*
 * Reacts to an ApplicationClosingEvent by calling the no-argument SaveChanges on the save service
 * passed to its constructor, so settings are written as the application closes.
 */
using Common.Events;
using EnsureThat;
using Services.Application.Contracts.Settings;
using Services.Contracts.Events;

namespace Services.Application.Settings
{
    internal sealed class SaveSettingsOnApplicationCloseHandler : IHandles<ApplicationClosingEvent>
    {
        private readonly ISaveSettingsService _saveSettingsService;

        public SaveSettingsOnApplicationCloseHandler(ISaveSettingsService saveSettingsService)
        {
            // A null service fails here, when the handler is built, rather than later inside
            // Handle while the application is closing.
            Ensure.That(saveSettingsService, nameof(saveSettingsService)).IsNotNull();

            _saveSettingsService = saveSettingsService;
        }

        /// <summary>
        /// Saving on close goes through the injected service chain.
        /// </summary>
        public void Handle(ApplicationClosingEvent @event)
        {
            _saveSettingsService.SaveChanges();
        }
    }
}
