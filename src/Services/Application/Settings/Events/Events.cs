/*
 * Empty marker domain events for a settings save starting, finishing or being cancelled, plus one
 * event that carries an ApplicationSettingsBase instance.
 */
namespace Services.Application.Settings.Events
{
    using System.Configuration;
    using EnsureThat;
    using JetBrains.Annotations;
    using Common.Events;

    [UsedImplicitly]
    internal sealed class SaveSettingsCancelledEvent : IDomainEvent
    {
    }

    [UsedImplicitly]
    internal sealed class SaveSettingsStartedEvent : IDomainEvent
    {
    }

    [UsedImplicitly]
    internal sealed class SaveSettingsFinishedEvent : IDomainEvent
    {
    }

    [UsedImplicitly]
    internal sealed class SettingsRegisteredEvent : IDomainEvent
    {
        public SettingsRegisteredEvent(ApplicationSettingsBase settings)
        {
            // A null settings object is rejected here, so code reading Settings from this event
            // can rely on it being set.
            Ensure.That(settings, nameof(settings)).IsNotNull();
            Settings = settings;
        }

        public ApplicationSettingsBase Settings
        {
            get;
        }
    }
}
