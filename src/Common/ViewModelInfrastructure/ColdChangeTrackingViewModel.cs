namespace Common.ViewModelInfrastructure
{
   /// <summary>
   ///    This is a cold variant of the change tracking view model.
   ///    I.e. change tracking events subscribe only on the very first start of the change tracking.
   /// </summary>
   public abstract class ColdChangeTrackingViewModel : ChangeTrackingViewModel
   {
      #region Fields

      /// <summary>
      /// Guards against subscribing the tracker twice, which would double every handler.
      /// </summary>
      private bool _isTrackerSubscribed;

      #endregion

      #region Constructors and Destructors

      protected ColdChangeTrackingViewModel(IPropertyChangeTracker propertyChangeTracker)
         : base(propertyChangeTracker)
      {
      }

      #endregion

      #region Public Methods and Operators

      /// <summary>
      /// Subscription happens lazily here, so property changes before the first start are never
      /// observed.
      /// </summary>
      public override void StartChangeTracking()
      {
         EnsureTrackerSubscribed();
         base.StartChangeTracking();
      }

      #endregion

      #region Methods

      protected void EnsureTrackerSubscribed()
      {
         if (_isTrackerSubscribed)
         {
            return;
         }

         SubscribeTracker();
         _isTrackerSubscribed = true;
      }

      #endregion
   }
}
