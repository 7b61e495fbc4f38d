/*
 * Registers ContinueFromPreviousSection and StartAt of page-number settings for change tracking,
 * both with the flag set to true.
 */
using Common.ViewModelInfrastructure;

namespace DocumentSegments.ViewModels.ChangeTrackers
{
    internal sealed class PageNumberSettingsChangeTracker : PropertyChangeTrackerBase<PageNumberSettingsViewModel>
    {
        public PageNumberSettingsChangeTracker()
        {
            TrackProperty(settings => settings.ContinueFromPreviousSection, true);
            TrackProperty(settings => settings.StartAt, true);
        }
    }
}
