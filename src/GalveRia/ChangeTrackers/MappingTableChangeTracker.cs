/*
 * Registers the table's Rows collection with the base tracker as a tracked property of
 * MappingTableViewModel.
 */
namespace GalveRia.ChangeTrackers
{
    using System.Collections.ObjectModel;
    using System.Linq.Expressions;

    using Common.ViewModelInfrastructure;

    using Data;

    using MappingPane;

    public class MappingTableChangeTracker : PropertyChangeTrackerBase<MappingTableViewModel>
    {
        public MappingTableChangeTracker()
        {
            TrackProperty<ObservableCollection<DataRowViewModel>>(table => table.Rows);
        }
    }
}
