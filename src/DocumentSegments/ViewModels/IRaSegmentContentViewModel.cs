using Common.ViewModelInfrastructure;

namespace DocumentSegments.ViewModels
{
    /// <summary>
    /// Tracks the changes of a segment's content.
    /// </summary>
    public interface IRaSegmentContentViewModel : IChangeTrackingViewModel
    {
    }
}
