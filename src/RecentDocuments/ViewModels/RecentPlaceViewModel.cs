/*
 * A recent folder: the location from the base class plus a non-blank display name, opened as the
 * folder path itself.
 */
using EnsureThat;
using JetBrains.Annotations;

namespace RecentDocuments.ViewModels
{
    internal class RecentPlaceViewModel : RecentLocationViewModelBase
    {
        public RecentPlaceViewModel([NotNull] string name,
            [NotNull] string location)
        : base(location)
        {
            Ensure.That(name, nameof(name))
                .IsNotNullOrWhiteSpace();

            Name = name;
        }

        public string Name { get; }
    }
}
