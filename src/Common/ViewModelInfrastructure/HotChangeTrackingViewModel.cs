namespace Common.ViewModelInfrastructure
{
   /// <summary>
   ///    This is a hot variant of the change tracking view model.
   ///    I.e. change tracking events subscribe on the object initialization.
   /// </summary>
   public abstract class HotChangeTrackingViewModel : ColdChangeTrackingViewModel
   {
      #region Constructors and Destructors

      /// <summary>
      /// Passing false leaves subscription to the first StartChangeTracking, as in the cold
      /// variant.
      /// </summary>
      protected HotChangeTrackingViewModel(IPropertyChangeTracker propertyChangeTracker, bool shouldStartChangeTracking = true)
         : base(propertyChangeTracker)
      {
         if (!shouldStartChangeTracking)
         {
            return;
         }

         // Subscribing here through the cold base sets its flag, so tracking later starts without
         // re-subscribing.
         EnsureTrackerSubscribed();
      }

      #endregion
   }
}
