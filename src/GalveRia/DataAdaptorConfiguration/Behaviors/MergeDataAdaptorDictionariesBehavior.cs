/*
 * Keeps the attached element's merged resource dictionaries in line with those held by the
 * service-located IDataAdaptorResourceDictionariesContainer. The merge runs on the element's
 * Loaded event and again each time a DataAdaptorResourceDictionariesLoadedEvent is published. Each
 * run clears the merged dictionaries before adding the container's set, so repeated runs replace
 * rather than pile up.
 */
using System.Windows;
using System.Windows.Interactivity;
using Common.Events;
using Common.Extensions;
using CommonServiceLocator;
using GalveRia.DataAdaptorConfiguration.Events;

namespace GalveRia.DataAdaptorConfiguration.Behaviors
{
    internal sealed class MergeDataAdaptorDictionariesBehavior : Behavior<FrameworkElement>
    {
        public MergeDataAdaptorDictionariesBehavior()
        {
            DomainEvents.Register<DataAdaptorResourceDictionariesLoadedEvent>(OnDataAdaptorDictionariesLoaded);
        }

        protected override void OnAttached()
        {
            WeakEventManager<FrameworkElement, RoutedEventArgs>.AddHandler(AssociatedObject, nameof(AssociatedObject.Loaded), OnLoaded);
        }

        private void OnDataAdaptorDictionariesLoaded(DataAdaptorResourceDictionariesLoadedEvent @event) => MergeDataAdaptorDictionaries();

        private void OnLoaded(object sender, RoutedEventArgs __) => MergeDataAdaptorDictionaries();

        private void MergeDataAdaptorDictionaries()
        {
            // The domain event is registered in the constructor, so it can arrive before
            // OnAttached, when there is no element to merge into.
            if (AssociatedObject == null)
                return;
            var resourceDictionariesContainer = ServiceLocator.Current.GetInstance<IDataAdaptorResourceDictionariesContainer>();
            AssociatedObject.Resources.MergedDictionaries.Clear();
            AssociatedObject.Resources.MergedDictionaries.AddRange(resourceDictionariesContainer.ResourceDictionaries);
        }
    }
}
