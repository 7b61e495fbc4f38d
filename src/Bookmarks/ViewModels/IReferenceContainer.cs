/*
 * Exposes reference view models as an ObservableCollection, which raises change notifications for
 * bound views.
 */
using System.Collections.ObjectModel;

namespace Bookmarks.ViewModels
{
    internal interface IReferenceContainer
    {
        ObservableCollection<ReferenceViewModel> References { get; }
    }
}
