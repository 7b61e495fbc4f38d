/*
 * Change-tracked page numbering settings: continue from the previous section or start at a value,
 * plus Reset.
 */
using Common.ViewModelInfrastructure;

namespace DocumentSegments.ViewModels
{
    internal interface IPageNumberSettingsViewModel: IChangeTrackingViewModel
    {
        bool ContinueFromPreviousSection { get; set; }

        int StartAt { get; set; }

        void Reset();
    }
}
