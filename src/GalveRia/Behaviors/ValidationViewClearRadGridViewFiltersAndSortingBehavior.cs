/*
 * Resets the RadGridView's filters and sorting each time a RadGridViewRefreshValidationsEvent is
 * published through the Prism event aggregator while the behavior is attached.
 */
namespace GalveRia.Behaviors
{
    using System.Windows.Interactivity;
    using Common.Events;
    using EnsureThat;
    using CommonServiceLocator;
    using Prism.Events;
    using Telerik.Windows.Controls;

    public sealed class ValidationViewClearRadGridViewFiltersAndSortingBehavior : Behavior<RadGridView>
    {
        private readonly IEventAggregator _eventAggregator;

        public ValidationViewClearRadGridViewFiltersAndSortingBehavior()
        {
            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            // Construction fails at once if the locator yields no aggregator.
            Ensure.That(_eventAggregator, nameof(_eventAggregator)).IsNotNull();
        }

        protected override void OnAttached()
        {
            _eventAggregator.GetEvent<RadGridViewRefreshValidationsEvent>()
                .Subscribe(ClearFilterAndSortingDescriptors);
        }

        protected override void OnDetaching()
        {
            _eventAggregator.GetEvent<RadGridViewRefreshValidationsEvent>()
                .Unsubscribe(ClearFilterAndSortingDescriptors);
        }

        private void ClearFilterAndSortingDescriptors()
        {
            // Notifications are suspended while each column's filters are cleared, so the clears
            // are not announced one column at a time.
            AssociatedObject.FilterDescriptors.SuspendNotifications();

            foreach (var column in AssociatedObject.Columns) column.ClearFilters();

            AssociatedObject.FilterDescriptors.ResumeNotifications();

            // The descriptor collections are then emptied, which removes any sort order and any
            // filter descriptors left after the column clears.
            AssociatedObject.SortDescriptors.Clear();
            AssociatedObject.FilterDescriptors.Clear();
        }
    }
}
