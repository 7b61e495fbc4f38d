/*
 * Base for view models that keep an IsChanged flag, own a list of child view models and pass
 * AcceptChanges, StartChangeTracking and StopChangeTracking on to every child. A ChangeTracker is
 * built only when a property-change tracker is supplied. Without one, tracking calls reach only
 * the children and IsChangeTrackingInProgress stays false. Subclasses call SubscribeTracker to
 * hook the tracker to this instance. A child attached with property tracking can turn the parent's
 * IsChanged on, never off.
 */
namespace Common.ViewModelInfrastructure
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;

   using EnsureThat;

   public abstract class ChangeTrackingViewModel : ViewModel, IChangeTrackingViewModel, IChangeTrackerOwner
   {
      #region Fields

      private readonly IChangeTracker _tracker;

      private bool _isChanged;
      private readonly ICollection<IChangeTrackingViewModel> _attachedChildren = new List<IChangeTrackingViewModel>();

      #endregion

      #region Constructors and Destructors

      protected ChangeTrackingViewModel(IPropertyChangeTracker propertyChangeTracker)
      {
         if (propertyChangeTracker != null)
         {
            _tracker = new ChangeTracker(propertyChangeTracker);
         }
      }

      #endregion

      #region Public Properties

      public bool IsChanged
      {
         get
         {
            return _isChanged;
         }

         // Every assignment raises PropertyChanged and OnIsChangedStatusChanged, even when the
         // value is unchanged. The setter is internal, so outside code changes the flag through
         // MarkAsChanged and AcceptChanges.
         internal set
         {
            _isChanged = value;
            OnPropertyChanged(nameof(IsChanged));
            OnIsChangedStatusChanged();
         }
      }

      #endregion

      #region Public Methods and Operators

      public void AcceptChanges()
      {
         // Clears this flag first, then each child's. The children's false values do not flow
         // back, because OnChildChanged reacts only to true.
         IsChanged = false;
         foreach (var child in _attachedChildren)
         {
            child.AcceptChanges();
         }
      }

      public virtual void StartChangeTracking()
      {
         _tracker?.StartChangeTracking();

         foreach (var child in _attachedChildren)
         {
            child.StartChangeTracking();
         }
      }

      public virtual void StopChangeTracking()
      {
         _tracker?.StopChangeTracking();

         foreach (var child in _attachedChildren)
         {
            child.StopChangeTracking();
         }
      }

      /// <summary>
      ///    Keep track of <paramref name="child" /> "IsChanged" state.
      ///    The "IsChanged" state could by independentely tracked depending on the <paramref name="trackChildProperties" />.
      /// </summary>
      /// <param name="child">The object which changes should be kept track of.</param>
      /// <param name="trackChildProperties">
      ///    If true track child changes independently.
      ///    if true track change by the child "IsChanged" property changes.
      /// </param>
      public void AttachChild(IChangeTrackingViewModel child, bool trackChildProperties = true)
      {
         // Null children are ignored; attaching the same child twice stores it twice in the list.
         if (child == null)
         {
            return;
         }

         // Without property tracking the child still receives Start, Stop and AcceptChanges, but
         // its IsChanged does not reach this parent.
         if (trackChildProperties)
         {
            PropertyChangedEventManager.AddHandler(child, OnChildChanged, "IsChanged");
         }

         _attachedChildren.Add(child);
      }

      public void DetachChild(IChangeTrackingViewModel child)
      {
         PropertyChangedEventManager.RemoveHandler(child, OnChildChanged, "IsChanged");
         // List.Remove drops only the first occurrence of the child.
         _attachedChildren.Remove(child);
      }

      public void DetachAllChildren()
      {
         foreach (var child in _attachedChildren)
         {
            PropertyChangedEventManager.RemoveHandler(child, OnChildChanged, "IsChanged");
         }
         _attachedChildren.Clear();
      }

      public void MarkAsChanged()
      {
         IsChanged = true;
      }

      #endregion

      #region Methods

      protected bool IsChangeTrackingInProgress
      {
         get
         {
            return _tracker?.IsChangeTrackingInProgress ?? false;
         }
      }

      protected void SubscribeTracker()
      {
         _tracker?.SubscribeTo(this);
      }

      protected void PerformTrackedAction<T>(Action<T> trackedAction)
         where T : class, IChangeTrackingViewModel
      {
         // If tracking is already on, the action runs inside the current session. Otherwise
         // tracking, for this object and its children, is on only while the action runs. The
         // instance is passed as T, so the action gets null when it is not a T.
         if (_tracker?.IsChangeTrackingInProgress ?? false)
         {
            trackedAction((this as T)!);
            return;
         }

         StartChangeTracking();
         trackedAction((this as T)!);
         StopChangeTracking();
      }

      protected virtual void OnIsChangedStatusChanged() { }

      private void OnChildChanged(object sender, PropertyChangedEventArgs e)
      {
         var child = sender as IChangeTracking;

         // Only a child turning changed propagates, and it does so even while this parent is not
         // tracking.
         if (e.PropertyName == "IsChanged" && child != null && child.IsChanged)
         {
            IsChanged = true;
         }
      }

      #endregion
   }
}
