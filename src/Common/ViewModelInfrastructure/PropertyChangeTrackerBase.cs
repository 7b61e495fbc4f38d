/*
 * Records which properties of T are tracked and whether their children are too, and answers
 * ChangeTracker's lookups by property name.
 */
namespace Common.ViewModelInfrastructure
{
   using System;
   using System.Collections.Generic;
   using System.Linq.Expressions;

   public abstract class PropertyChangeTrackerBase<T> : IPropertyChangeTracker<T>
   {
      #region Fields

      /// <summary>
      /// Maps a property name to its child-tracking flag; a missing name means the property is not
      /// tracked.
      /// </summary>
      private readonly IDictionary<string, bool> _observablePropertyNames = new Dictionary<string, bool>();

      #endregion

      #region Public Properties

      public PropertyTrackingState GetPropertyTrackingState(string propertyName)
      {
         bool trackChildProperies;
         var propertyStateFound = _observablePropertyNames.TryGetValue(propertyName, out trackChildProperies);
         if (!propertyStateFound)
         {
            return PropertyTrackingState.NotTracked;
         }

         // For example, TrackProperty(x => x.Items, false) makes a lookup of that name return
         // TrackedAndChildrenPropertiesNotTracked, while any unregistered name returns NotTracked.
         return trackChildProperies
                   ? PropertyTrackingState.TrackedAndChildrenPropertiesTracked
                   : PropertyTrackingState.TrackedAndChildrenPropertiesNotTracked;
      }

      public bool TrackAllProperties { get; protected set; }

      #endregion

      #region Methods

      protected void TrackProperty<TProperty>(Expression<Func<T, TProperty>> propertyExpression, bool trackChildProperies = true)
      {
         var propertyName = PropertyNameHelper.GetPropertyName(propertyExpression);

         // The indexer overwrites, so registering a property again replaces its earlier
         // child-tracking flag.
         _observablePropertyNames[propertyName] = trackChildProperies;
      }

      #endregion
   }
}
