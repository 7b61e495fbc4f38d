/*
 * Marks one owner view model changed when tracked properties or tracked collections change while
 * tracking is on. SubscribeTo hooks the owner's PropertyChanged through a weak event and hooks
 * CollectionChanged on tracked collection properties. The collection handlers attach added items
 * to the owner as children and detach removed ones. The IPropertyChangeTracker decides what
 * counts. Start and Stop only flip the flag that SetIsChanged checks, and SubscribeTo must run
 * first.
 */
namespace Common.ViewModelInfrastructure
{
   using System;
   using System.Collections.Specialized;
   using System.ComponentModel;
   using System.Windows;

   using EnsureThat;

   internal class ChangeTracker : IChangeTracker
   {
      #region Fields

      private readonly IPropertyChangeTracker _propertyChangeTracker;

      /// <summary>
      /// Set by SubscribeTo. Every child attach, detach and MarkAsChanged goes to it, so the other
      /// methods need SubscribeTo first.
      /// </summary>
      private IChangeTrackerOwner _observedViewModel;

      #endregion

      #region Constructors and Destructors

      internal ChangeTracker(IPropertyChangeTracker propertyChangeTracker)
      {
         Ensure.That(propertyChangeTracker, "propertyChangeTracker").IsNotNull();
         _propertyChangeTracker = propertyChangeTracker;
      }

      #endregion

      #region Public Properties

      public bool IsChangeTrackingInProgress { get; private set; }

      #endregion

      #region Public Methods and Operators

      public void SubscribeTo(IChangeTrackerOwner viewModel)
      {
         WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(viewModel, "PropertyChanged", ViewModelPropertyChanged);
         _observedViewModel = viewModel;
         TrySubscribeCollectionChangedForInitializedCollections(_observedViewModel);
      }

      public void StartChangeTracking()
      {
         IsChangeTrackingInProgress = true;
      }

      public void StopChangeTracking()
      {
         IsChangeTrackingInProgress = false;
      }

      #endregion

      #region Methods

      private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // A property change counts when every property is tracked, or when the property is
         // registered with child tracking. A property registered with trackChildProperties false
         // does not mark the owner here.
         if (_propertyChangeTracker.TrackAllProperties ||
             _propertyChangeTracker.GetPropertyTrackingState(e.PropertyName) == PropertyTrackingState.TrackedAndChildrenPropertiesTracked)
         {
            // Hooks the property's new value, so a collection assigned after subscription is also
            // observed.
            ChangedPropertyTrySubscribeCollectionChanged(sender, e.PropertyName);
            SetIsChanged();
         }
      }

      private void TrySubscribeCollectionChangedForInitializedCollections(object viewModel)
      {
         foreach (var property in viewModel.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
         {
            TrySubscribeCollectionChanged(viewModel, property);
         }
      }

      private void ChangedPropertyTrySubscribeCollectionChanged(object viewModel, string propertyName)
      {
         var property = viewModel.GetType().GetProperty(propertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
         TrySubscribeCollectionChanged(viewModel, property);
      }

      private void TrySubscribeCollectionChanged(object sender, System.Reflection.PropertyInfo property)
      {
         if (property == null) return;

         PropertyTrackingState propertyTrackingState = _propertyChangeTracker.GetPropertyTrackingState(property.Name);

         // Checks the declared property type, so the property is skipped unless that type itself
         // implements INotifyCollectionChanged.
         bool notificationIsNotSupported = !typeof (INotifyCollectionChanged).IsAssignableFrom(property.PropertyType);
         if (notificationIsNotSupported || propertyTrackingState == PropertyTrackingState.NotTracked)
         {
            return;
         }

         var collection = property.GetValue(sender) as INotifyCollectionChanged;
         if (collection == null)
         {
            return;
         }

         // The child-tracking choice is fixed when the handler is added, and each call adds
         // another handler.
         collection.CollectionChanged +=
            (s, e) =>
               CollectionChanged(e, propertyTrackingState == PropertyTrackingState.TrackedAndChildrenPropertiesTracked);
      }

      private void CollectionChanged(NotifyCollectionChangedEventArgs e, bool trackChildProperties)
      {
         // Replace runs both branches: new items are attached and old ones detached. Move reaches
         // only the final marking step.
         if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
         {
            AttachNewItemsTrackers(e, trackChildProperties);
         }

         if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
         {
            DetachDeletedItemsTrackers(e);
         }

         if (e.Action == NotifyCollectionChangedAction.Reset)
         {
            // Reset carries no old items, so every child of the owner is detached, including
            // children added from other collections.
            DetachChildAlltemTrackers();
         }

         // Only collections tracked with children mark the owner changed. For the others, items
         // are still attached and detached.
         if (trackChildProperties)
         {
            SetIsChanged();
         }
      }

      private void DetachChildAlltemTrackers()
      {
         _observedViewModel.DetachAllChildren();
      }

      private void DetachDeletedItemsTrackers(NotifyCollectionChangedEventArgs e)
      {
         foreach (var item in e.OldItems)
         {
            DetachChildTracker(item as IChangeTrackingViewModel);
         }
      }

      private void AttachNewItemsTrackers(NotifyCollectionChangedEventArgs e, bool trackChildProperties)
      {
         foreach (var item in e.NewItems)
         {
            // Items that are not IChangeTrackingViewModel arrive as null, which AttachChild
            // ignores.
            AttachChildTracker(item as IChangeTrackingViewModel, trackChildProperties);
         }
      }

      private void AttachChildTracker(IChangeTrackingViewModel child, bool trackChildProperies)
      {
         _observedViewModel.AttachChild(child, trackChildProperies);
      }

      private void DetachChildTracker(IChangeTrackingViewModel child)
      {
         _observedViewModel.DetachChild(child);
      }

      private void SetIsChanged()
      {
         // Outside tracking a change is dropped. The flag is lowered around MarkAsChanged because
         // setting IsChanged raises PropertyChanged on the owner, which comes back into
         // ViewModelPropertyChanged. With the flag down, that nested call does nothing instead of
         // recursing.
         if (IsChangeTrackingInProgress)
         {
            IsChangeTrackingInProgress = false;
            _observedViewModel.MarkAsChanged();
            IsChangeTrackingInProgress = true;
         }
      }

      #endregion
   }
}
