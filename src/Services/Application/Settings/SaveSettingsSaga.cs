/*
 * Routes every Save on registered settings through ISaveSettingsService. The saga hooks
 * SettingsSaving on each settings object announced by SettingsRegisteredEvent. A save started
 * outside a save operation is cancelled and repeated through the service, whose Started event lets
 * the repeated Save pass. Started sets the in-progress flag, and Finished or Cancelled clears it.
 */
using System.Configuration;
using System.ComponentModel;
using Common.Events;
using EnsureThat;
using Services.Application.Contracts.Settings;
using Services.Application.Settings.Events;

namespace Services.Application.Settings
{
    internal sealed class SaveSettingsSaga : IHandles<SettingsRegisteredEvent>,
        IHandles<SaveSettingsStartedEvent>,
        IHandles<SaveSettingsFinishedEvent>,
        IHandles<SaveSettingsCancelledEvent>
    {
        private readonly ISaveSettingsService _saveSettingsService;
        /// <summary>
        /// This is a single flag, not a count, so the first Finished or Cancelled event clears it.
        /// </summary>
        private bool _isSettingsSavingInProgress;

        public SaveSettingsSaga(ISaveSettingsService saveSettingsService)
        {
            Ensure.That(saveSettingsService, nameof(saveSettingsService)).IsNotNull();

            _saveSettingsService = saveSettingsService;
        }

        /// <summary>
        /// Registering the same settings object twice attaches the handler twice.
        /// </summary>
        public void Handle(SettingsRegisteredEvent @event)
        {
            AttachSettingsSavingHandler(@event.Settings);
        }

        public void Handle(SaveSettingsStartedEvent @event)
        {
            _isSettingsSavingInProgress = true;
        }

        public void Handle(SaveSettingsFinishedEvent @event)
        {
            _isSettingsSavingInProgress = false;
        }

        public void Handle(SaveSettingsCancelledEvent @event)
        {
            _isSettingsSavingInProgress = false;
        }

        private void AttachSettingsSavingHandler(ApplicationSettingsBase settings)
        {
            settings.SettingsSaving += OnSettingsSaving;
        }

        private void OnSettingsSaving(object sender, CancelEventArgs e)
        {
            if (_isSettingsSavingInProgress)
            {
                return;
            }

            // Cancelling stops the direct save, and the service then saves the sender. For
            // example, settings.Save() is cancelled here, SaveChanges(settings) raises Started,
            // the repeated Save passes, and Finished follows.
            e.Cancel = true;

            _saveSettingsService.SaveChanges((SettingsBase)sender);
        }
    }
}
