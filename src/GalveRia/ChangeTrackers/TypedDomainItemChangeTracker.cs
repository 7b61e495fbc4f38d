/*
 * Registers MemberName, MemberValue and DisplayName of TypedDomainItemViewModel as string
 * properties watched by the base change tracker.
 */
namespace GalveRia.ChangeTrackers
{
    using System.Linq.Expressions;

    using Common.ViewModelInfrastructure;

    using CustomSecondaryTags;

    public class TypedDomainItemChangeTracker : PropertyChangeTrackerBase<TypedDomainItemViewModel>
    {
        public TypedDomainItemChangeTracker()
        {
            TrackProperty<string>(item => item.MemberName);
            TrackProperty<string>(item => item.MemberValue);
            TrackProperty<string>(item => item.DisplayName);
        }
    }
}
